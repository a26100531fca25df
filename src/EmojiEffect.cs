/*
 * Places sprite images over the quad tags in a Text's rich text, so emoji appear inline. When the
 * text mesh is rebuilt, ModifyMesh reads the vertex stream and finds each quad tag wrapped in the
 * colour tag the regex expects. It records each tag's position and size from its vertices, moves
 * the previous images to pendingList, works out a font-size scale and sets dirtyFlag. The next
 * Update returns the parked images to their per-sprite pools and then takes an image for each new
 * tag, placing, sizing and tinting it. All of this runs only in play mode after Start has called
 * Init; OnDestroy pools every image and then destroys the pools.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using Gravity;

[RequireComponent(typeof(Text))]
public class EmojiEffect : BaseMeshEffect
{
    public class TagItem
    {
        public int charIndex;
        public Vector3 position;
        public Vector2 size;
        public Vector3 offset;
        public string spriteName;
        public Image image;
    }
	public SpriteTable spriteTable;
    /// <summary>
    /// Added to each tag's own offset before scaling, so it shifts every emoji the same way.
    /// </summary>
    public Vector2 pivotOffset;
    public bool useFontColor;
    public bool enableDebug;

    private bool initFlag;
    /// <summary>
    /// Set by ModifyMesh and cleared by Update, so image objects are created and moved in Update
    /// rather than inside the mesh callback.
    /// </summary>
    private bool dirtyFlag;
	/// <summary>
	/// Font size captured at Init; scale is the current size divided by this one. For example, 20
	/// at Init and 30 now gives 1.5.
	/// </summary>
	private int refFontSize;
    private float scale;

    private Text target;
    private List<TagItem> tagList;
    private List<UIVertex> vboList;
    private List<Image> pendingList;
    /// <summary>
    /// One queue per sprite; CreateImage creates the queue before the first image of that sprite
    /// exists, so ReleaseImage's lookup by image.sprite finds it.
    /// </summary>
    private Dictionary<Sprite, Queue<Image>> imagePool;

    /// <summary>
    /// The name may hold word characters and hyphens; size, offsetx and offsety are optional but
    /// must come in that order, each after one whitespace character.
    /// </summary>
    private static readonly Regex TagRegex = new Regex(@"<color=""\#00000000""><quad\sname=(?<name>[\w-]+)(\ssize=(?<size>[+-\.\d]+))?(\soffsetx=(?<offsetx>[+-\.\d]+))?(\soffsety=(?<offsety>[+-\.\d]+))?\s/></color>");
    /// <summary>
    /// Adding this length to a match's start gives the index of the quad tag itself, which is used
    /// directly as a character index into the vertex stream.
    /// </summary>
    private static readonly int TagOffset = @"<color=""#00000000"">".Length;
    /// <summary>
    /// VertexHelper's stream is a triangle list with two triangles per character quad, so character
    /// 10 starts at vertex 60.
    /// </summary>
    private const int IndexNumberPerChar = 6;

    protected override void Start()
    {
        // 排除非运行模式
        if (!Application.isPlaying)
        {
            return;
        }
        Init();
    }

    protected override void OnDestroy()
    {
        if (!initFlag)
        {
            return;
        }
        UnInit();
    }

    private void Update()
    {
        // 排除非运行模式
        if (!Application.isPlaying || !initFlag)
        {
            return;
        }
        // 脏数据处理
        if (!dirtyFlag)
        {
            return;
        }
        if (enableDebug)
        {
            Debug.Log("Update");
        }
        // 释放资源
        foreach (var image in pendingList)
        {
            ReleaseImage(image);
        }
        pendingList.Clear();
        // 创建表情UI
        foreach (var tag in tagList)
        {
            // A missing sprite yields null; the tag keeps a null image, and ReleaseImage later
            // ignores it.
            tag.image = CreateImage(tag.spriteName);
            if (tag.image == null)
            {
                continue;
            }

            // 应用缩放值
            var tagOffset = (tag.offset + (Vector3)pivotOffset) * scale;
            tag.image.rectTransform.anchoredPosition = tag.position + tagOffset;
            tag.image.rectTransform.sizeDelta = tag.size;

            // 应用颜色
            if (useFontColor)
            {
                tag.image.color = target.color;
            }
            else
            {
                // Takes only the text's alpha and leaves the sprite's own colours white-tinted.
                Color nativeColor = Color.white;
                nativeColor.a = target.color.a;
                tag.image.color = nativeColor;
            }
        }
        // 脏数据处理完成
        dirtyFlag = false;
    }

    // UI修改时的回调事件
    public override void ModifyMesh(VertexHelper vh)
    {
        // 排除非运行模式
        if (!Application.isPlaying || !initFlag)
        {
            return;
        }
        if (enableDebug)
        {
            Debug.Log("ModifyMesh");
        }

        // 读取VBO
        vboList.Clear();
        vh.GetUIVertexStream(vboList);
        // 更新TAG列表
        UpdateTagList(target.text, vboList.Count);
        // 计算缩放值
        scale = (float)target.fontSize / refFontSize;
        // 标记为脏数据
        dirtyFlag = true;
    }

    private void Init()
    {
        if (enableDebug)
        {
            Debug.Log("Init");
        }
        // 初始化
        initFlag = true;
        target = graphic as Text;
        if (target == null)
        {
            Debug.LogError("Target graphic is not Text");
        }
        refFontSize = target.fontSize;
        scale = 1.0f;
        tagList = new List<TagItem>();
        vboList = new List<UIVertex>();
        pendingList = new List<Image>();
        imagePool = new Dictionary<Sprite, Queue<Image>>();
    }

    private void UnInit()
    {
        if (enableDebug)
        {
            Debug.Log("UnInit");
        }
        // 销毁表情UI对象
        initFlag = false;
        // Images are pooled first so that the pool loop below destroys every image exactly once.
        foreach (var tag in tagList)
        {
            ReleaseImage(tag.image);
        }
        foreach (var image in pendingList)
        {
            ReleaseImage(image);
        }
        tagList.Clear();
        pendingList.Clear();
        // 销毁对象池
        foreach (var pair in imagePool)
        {
            var pool = pair.Value;
            foreach (var image in pool)
            {
                Destroy(image.gameObject);
            }
        }
        imagePool.Clear();
    }

    private void UpdateTagList(string text, int maxCount)
    {
        // 清理TAG列表
        foreach (var tag in tagList)
        {
            // 其他表情的引用可能会继续使用，所以只能进行销毁隐藏
            pendingList.Add(tag.image);
        }
        tagList.Clear();
        // 匹配表情标记
        foreach (Match match in TagRegex.Matches(text))
        {
            var charIndex = match.Index + TagOffset;
            var vboIndex = charIndex * IndexNumberPerChar;
            // Skips a tag whose first vertex lies beyond the stream, so the reads below stay
            // within the generated vertices for that start index.
            if (vboIndex >= maxCount)
            {
                continue;
            }
            // 缓存Sprite名字
            var name = match.Groups["name"].Value;
            var offsetx = 0f;
            var offsety = 0f;
            Group group = match.Groups["offsetx"];
            if (group.Success)
            {
                // Read with a dot for decimals whatever the device's culture. The regex allows
                // several signs or dots in a row; such a run leaves the offset 0.
                float.TryParse(group.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out offsetx);
            }
            group = match.Groups["offsety"];
            if (group.Success)
            {
                float.TryParse(group.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out offsety);
            }
            // 缓存Tag到列表中
            var tag = new TagItem();
            tag.charIndex = charIndex;
            tag.spriteName = name;
            tag.offset = new Vector3(offsetx, offsety);
            tagList.Add(tag);
        }
        // 计算Tag宽高
        foreach (var tag in tagList)
        {
            var vboIndex = tag.charIndex * IndexNumberPerChar;

            // A quad's corners appear in the stream as 0,1,2,2,3,0, so entry 4 is the fourth
            // corner. Width is taken from corner 0 to 1, height from 0 to the fourth, and the
            // centre is the midpoint of diagonal 0–2. Corners (0,0),(20,0),(20,-20),(0,-20) give
            // size 20×20 and centre (10,-10).
            float width = Vector3.Distance(vboList[vboIndex].position, vboList[vboIndex + 1].position);
            float height = Vector3.Distance(vboList[vboIndex].position, vboList[vboIndex + 4].position);
            tag.size = new Vector2(width, height);
            tag.position = (vboList[vboIndex].position + vboList[vboIndex + 2].position) / 2.0f;
        }
    }

    private Image CreateImage(string spriteName)
    {
        var sprite = spriteTable.GetSprite(spriteName);
        if (sprite == null)
        {
            Debug.LogError("Invalid sprite name " + spriteName, gameObject);
            return null;
        }
        // 建立缓存池
        Queue<Image> pool;
        if (!imagePool.TryGetValue(sprite, out pool))
        {
            pool = new Queue<Image>();
            imagePool.Add(sprite, pool);
        }
        // 从缓存池中获取表情
        if (pool.Count > 0)
        {
            // A pooled image keeps the sprite it was created with, so only reactivation is needed.
            var cache = pool.Dequeue();
            cache.gameObject.SetActive(true);
            return cache;
        }
        // 创建新的表情
        var newImage = CreateDefaultImage();
        newImage.sprite = sprite;
        newImage.name = string.Format("Emoji_{0}", sprite.name);
        return newImage;
    }

    private Image CreateDefaultImage()
    {
		// Creates a new Image under this text on the same layer; it ignores raycasts and keeps the
		// sprite's aspect inside the tag's box.
		var root = DefaultControls.CreateImage(new DefaultControls.Resources());
        root.layer = gameObject.layer;
        root.transform.SetParent(transform, false);
        var image = root.GetComponent<Image>();
        image.preserveAspect = true;
        image.raycastTarget = false;
        return image;
    }

    private void ReleaseImage(Image image)
    {
        if (image == null)
        {
            return;
        }
        // 隐藏对象
        Queue<Image> pool = imagePool[image.sprite];
        pool.Enqueue(image);
        image.gameObject.SetActive(false);
    }
}
