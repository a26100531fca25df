/*
 * Holds one level's settings as an editor asset, using engine objects and enums, and converts them
 * to the Laya data classes. CreateLayaData swaps each object for its name and each enum for its
 * int. It also gathers the image paths the level needs from its background, from every sprite
 * renderer under the level root and from the item prefabs, listing each path once. The nested
 * ConfigItem and MultipleLayerConfig convert themselves the same way, and PrefabConfig describes
 * one filled slot at play time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Level/LevelConfig")]
public class LevelConfig : ScriptableObject
{
    public GameObject levelRoot;
    public ConfigItem[] configItems;
    public GameObject wormPrefab;
    public int maxWormCount;
    public InsectState insectState;
    public bool fogLevel;
    public string tutorialSkin;
    public float rotateSpeed = 20;
    public float playerSpeed = -40;
    public float insectSpeedScale = 2.5f;

    /// <summary>
    /// Exported as its int value by CreateLayaData, so None, Fly and Bee become 0, 1 and 2;
    /// reordering the members changes the exported numbers.
    /// </summary>
    public enum InsectState
    {
        None,
        Fly,
        Bee,
    }

    /// <summary>
    /// One filled slot of a ring, built at run time by MultipleCircleLevel; selectedIndex is the
    /// slot position and randomScale the size multiplier.
    /// </summary>
    public class PrefabConfig
    {
        public LevelItemCategory category;
        public GameObject prefab;
        public int selectedIndex;
        public float randomScale;

        public LayaPrefabConfig CreateLayaData()
        {
            return new LayaPrefabConfig()
            {
                category = (int)category,
                prefab = prefab.name,
                selectedIndex = selectedIndex,
                randomScale = randomScale
            };
        }
    }

    [Serializable]
    public class ConfigItem
    {
        public LevelItemCategory category;
        public GameObject prefab;
        public int count;

        /// <summary>
        /// prefab must be set because its name is read; category goes out as its enum int.
        /// </summary>
        public LayaConfigItem CreateLayaData()
        {
            return new LayaConfigItem()
            {
                category = (int)category,
                prefab = prefab.name,
                count = count
            };
        }
    }

    [Serializable]
    public class MultipleLayerConfig
    {
        public ConfigItem[] configItems;

        /// <summary>
        /// Converts each item in order, so exported indices match the inspector order; configItems
        /// must not be null.
        /// </summary>
        public LayaMultipleLayerConfig CreateLayaData()
        {
            LayaMultipleLayerConfig result = new LayaMultipleLayerConfig();
            result.configItems = new LayaConfigItem[configItems.Length];
            int index = 0;
            foreach (var item in configItems)
            {
                var data = item.CreateLayaData();
                result.configItems[index] = data;
                index++;
            }
            return result;
        }
    }

    /// <summary>
    /// Besides copying settings, builds the asset list in this order: the background .jpg, then
    /// every sprite under the level root, then the sprites of each config item's prefab. A path is
    /// added only if List.Contains does not already find it, so two renderers sharing one sprite
    /// add a single SceneAssets path.
    /// </summary>
    public virtual LayaLevelConfig CreateLayaData()
    {
        LayaLevelConfig layaData = new LayaLevelConfig();
        layaData.levelRoot = this.levelRoot.name;
        layaData.configItems = new LayaConfigItem[configItems.Length];

        List<string> assets = new List<string>();
        // levelRoot must carry a BaseLevel; a level with no background is logged by name and
        // exported without one.
        BaseLevel baseLevel = levelRoot.GetComponent<BaseLevel>();
        if(baseLevel.background == null)
        {
            Debug.Log(levelRoot.name);
        }
        else
        {
            assets.Add("SceneAssets/Background/" + baseLevel.background.name + ".jpg");
        }
        // Passing true also collects renderers on inactive children, so hidden sprites are
        // exported too.
        var sRenderers = levelRoot.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (var sr in sRenderers)
        {
            // A renderer with no sprite adds no asset.
            if (sr.sprite == null)
            {
                continue;
            }
            string path = "SceneAssets/" + sr.sprite.name + ".png";
            if (assets.Contains(path))
            {
                continue;
            }
            else
            {
                assets.Add(path);//this item's type can't be repeat
            }
        }

        for (int i = 0; i < configItems.Length; i++)
        {
            layaData.configItems[i] = configItems[i].CreateLayaData();
            var prefabRenderers = configItems[i].prefab.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var sr in prefabRenderers)
            {
                if (sr.sprite == null)
                {
                    continue;
                }
                string path = "SceneAssets/" + sr.sprite.name + ".png";
                if (assets.Contains(path))
                {
                    continue;//this item's type can't be repeat
                }
                else
                {
                    assets.Add(path);
                }
            }
        }
        layaData.rotateSpeed = this.rotateSpeed;
        layaData.playerSpeed = this.playerSpeed;
        // wormPrefab is optional; without one, the literal string undefined is written.
        layaData.wormPrefab = wormPrefab != null ? this.wormPrefab.name : "undefined";
        layaData.maxWormCount = this.maxWormCount;
        layaData.insectState = (int)insectState;
        layaData.insectSpeedScale = this.insectSpeedScale;
        layaData.fogLevel = this.fogLevel;
        layaData.assets = assets.ToArray();
        return layaData;
    }
}
