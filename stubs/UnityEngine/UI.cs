// Stand-in for the Unity UI (UnityEngine.UI, UnityEngine.EventSystems.UIBehaviour) and
// UnityEngine.Events: rect transforms, graphics whose meshes are rebuilt at the end of a frame and
// handed to mesh effects, text laid out glyph by glyph, content size fitters with the layout
// rebuilder, and the scroll rect. Nothing is drawn; sizes and vertex positions are computed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine
{
    /// <summary>UI transform: anchoredPosition is the local position (anchors at the parent's centre).</summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field in this stub, so changing it marks nothing dirty. In Unity, a change of
        /// rect size makes the graphics on the object rebuild their meshes.
        /// </summary>
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
    }

    /// <summary>Quads of four corners (top left, top right, bottom right, bottom left).</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> corners = new List<Vector3>();

        internal void AddQuad(float left, float bottom, float right, float top)
        {
            corners.Add(new Vector3(left, top, 0f));
            corners.Add(new Vector3(right, top, 0f));
            corners.Add(new Vector3(right, bottom, 0f));
            corners.Add(new Vector3(left, bottom, 0f));
        }

        /// <summary>Two triangles per quad: corners 0, 1, 2 and 2, 3, 0.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            for (int quad = 0; quad < corners.Count; quad += 4)
            {
                foreach (var corner in new[] { 0, 1, 2, 2, 3, 0 })
                    stream.Add(new UIVertex { position = corners[quad + corner] });
            }
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper vh);
    }

    /// <summary>A graphic rebuilds its mesh at the end of a frame after SetVerticesDirty, then its mesh effects modify it.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;
        private bool verticesDirty;

        public bool raycastTarget = true;

        public Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        protected override void OnEnable()
        {
            SetVerticesDirty();
        }

        public void SetVerticesDirty()
        {
            verticesDirty = true;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var size = rectTransform.sizeDelta;
            vh.AddQuad(-size.x / 2f, -size.y / 2f, size.x / 2f, size.y / 2f);
        }

        private void LateUpdate()
        {
            if (!verticesDirty)
                return;
            verticesDirty = false;
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var modifier in GetComponents<IMeshModifier>())
            {
                if (((Behaviour)modifier).isActiveAndEnabled)
                    modifier.ModifyMesh(vh);
            }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite imageSprite;

        /// <summary>
        /// A plain field in this stub, and the mesh of an image is only the rect quad, with no use
        /// of the sprite or this flag. Unity's preserveAspect setter marks the vertices dirty and
        /// shapes the mesh by the sprite's aspect.
        /// </summary>
        public bool preserveAspect;

        public Sprite sprite
        {
            get { return imageSprite; }
            set { imageSprite = value; SetVerticesDirty(); }
        }
    }

    /// <summary>
    /// One line of text, each character a glyph quad half the font size wide. Rich-text tags give
    /// empty quads, except a quad tag, whose first character is a square of its size.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private string textValue = "";
        private int size = 14;

        public string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; SetVerticesDirty(); }
        }

        public int fontSize
        {
            get { return size; }
            set { size = value; SetVerticesDirty(); }
        }

        public float preferredWidth
        {
            get { return Layout(new VertexHelper()); }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Layout(vh);
        }

        private float Layout(VertexHelper vh)
        {
            float pen = 0f, half = size / 2f;
            int tagEnd = -1;
            for (int i = 0; i < textValue.Length; i++)
            {
                if (i > tagEnd && textValue[i] == '<' && textValue.IndexOf('>', i) > i)
                {
                    tagEnd = textValue.IndexOf('>', i);
                    if (string.CompareOrdinal(textValue, i, "<quad", 0, 5) == 0)
                    {
                        float quad = QuadSize(textValue.Substring(i, tagEnd - i));
                        vh.AddQuad(pen, -quad / 2f, pen + quad, quad / 2f);
                        pen += quad;
                        continue;
                    }
                }
                if (i <= tagEnd)
                {
                    vh.AddQuad(pen, 0f, pen, 0f);
                    continue;
                }
                vh.AddQuad(pen, -half, pen + half, half);
                pen += half;
            }
            return pen;
        }

        private float QuadSize(string tag)
        {
            var start = tag.IndexOf("size=", StringComparison.Ordinal);
            if (start < 0)
                return size;
            var digits = new string(tag.Substring(start + 5).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            return float.Parse(digits, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool isInteractable = true;

        /// <summary>
        /// The setter only stores the flag. Unity's setter also updates the selectable's transition
        /// state and deselects the object when it becomes non-interactable.
        /// </summary>
        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }
    }

    public class Button : Selectable
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        /// <summary>
        /// Nothing is marked dirty on disable in this stub, unlike Unity's BaseMeshEffect, which
        /// dirties its graphic on disable as well.
        /// </summary>
        protected override void OnEnable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public static class DefaultControls
    {
        public struct Resources
        {
        }

        /// <summary>
        /// sizeDelta stays zero here, whereas Unity's CreateImage gives the new image a 100 by 100
        /// size.
        /// </summary>
        public static GameObject CreateImage(Resources resources)
        {
            var root = new GameObject("Image", typeof(RectTransform));
            root.AddComponent<Image>();
            return root;
        }
    }

    /// <summary>Marked layouts are rebuilt at the end of the frame: their enabled fitters run horizontal, then vertical.</summary>
    public static class LayoutRebuilder
    {
        private static readonly List<RectTransform> marked = new List<RectTransform>();

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (!marked.Contains(rect))
                marked.Add(rect);
        }

        internal static void Rebuild()
        {
            var rects = marked.ToArray();
            marked.Clear();
            foreach (var rect in rects.Where(r => r))
            {
                var fitters = rect.GetComponents<ContentSizeFitter>().Where(f => f.isActiveAndEnabled).ToArray();
                foreach (var fitter in fitters)
                    fitter.SetLayoutHorizontal();
                foreach (var fitter in fitters)
                    fitter.SetLayoutVertical();
            }
        }
    }

    /// <summary>
    /// Sizes its rect's width to the preferred width: a text's own width, else the widest of its
    /// active children. There is no vertical fit.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        /// <summary>
        /// A plain field in this stub, so changing it schedules no rebuild. Unity's horizontalFit
        /// setter marks the layout dirty.
        /// </summary>
        public FitMode horizontalFit = FitMode.Unconstrained;

        private RectTransform Rect
        {
            get { return (RectTransform)transform; }
        }

        protected override void OnEnable()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            if (IsActive())
                LayoutRebuilder.MarkLayoutForRebuild(Rect);
        }

        public virtual void SetLayoutHorizontal()
        {
            var size = Rect.sizeDelta;
            if (horizontalFit != FitMode.Unconstrained)
                Rect.sizeDelta = new Vector2(Preferred(), size.y);
        }

        public virtual void SetLayoutVertical()
        {
        }

        /// <summary>
        /// Unity reads the preferred width from the layout elements on the object itself, so
        /// children count there only through a layout group. This stub instead takes the widest
        /// active child's sizeDelta when there is no text.
        /// </summary>
        private float Preferred()
        {
            var text = GetComponent<Text>();
            if (text != null)
                return text.preferredWidth;
            float largest = 0f;
            foreach (Transform child in transform)
            {
                var rect = child as RectTransform;
                if (rect != null && child.gameObject.activeSelf)
                    largest = Math.Max(largest, rect.sizeDelta.x);
            }
            return largest;
        }

        private void LateUpdate()
        {
            LayoutRebuilder.Rebuild();
        }
    }

    /// <summary>Scrolls its content vertically over its own height; setting the position moves the content and tells the listeners.</summary>
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;

        private readonly ScrollRectEvent valueChanged = new ScrollRectEvent();
        private float vertical = 1f;

        public ScrollRectEvent onValueChanged
        {
            get { return valueChanged; }
        }

        public float verticalNormalizedPosition
        {
            get { return vertical; }
            // This setter calls the listeners at once, on every set. Unity's ScrollRect calls them
            // in its LateUpdate, after the view has moved, and its getter reads the value back
            // from the content position rather than returning a stored value.
            set
            {
                vertical = Mathf.Clamp01(value);
                var hidden = Math.Max(0f, content.sizeDelta.y - ((RectTransform)transform).sizeDelta.y);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1f - vertical) * hidden);
                valueChanged.Invoke(new Vector2(0f, vertical));
            }
        }
    }
}
