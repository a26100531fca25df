/*
 * A level asset for polygon levels, created from the editor menu, that holds one item layout per
 * side, the side count and the insect's straight and turn durations. CreateLayaData copies these
 * and the shared level settings into a LayaPolyConfig and gathers the sprite paths the level uses
 * into its asset list.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level/PolygonLevelConfig")]
public class PolygonLevelConfig : LevelConfig
{
    public MultipleLayerConfig[] sideConfig;

    public int sideCount;

    public float insectLinearDuration;
    public float insectTurnDuration;

    /// <summary>
    /// Exports to the LayaAir format with an asset list. The background comes first as .jpg (none
    /// when the level has none), then each sprite as .png under SceneAssets by sprite name, each
    /// path once in first-seen order. Inactive children are included.
    /// </summary>
    public override LayaLevelConfig CreateLayaData()
    {
        var config = new LayaPolyConfig();

        // Only the root's name is exported, not the object itself.
        config.levelRoot = levelRoot.name;

        config.configItems = new LayaConfigItem[configItems.Length];

        var resourceList = new System.Collections.Generic.List<string>();

        var baseLevel = levelRoot.GetComponent<BaseLevel>();

        if(baseLevel.background == null)
        {
            Debug.Log(levelRoot.name);
        }
        else
        {
            resourceList.Add("SceneAssets/Background/" + baseLevel.background.name + ".jpg");
        }

        // The level root's sprites are gathered before those of the base configItems and the
        // per-side items, which sets their order in the asset list.
        var bgRenderers = levelRoot.GetComponentsInChildren<SpriteRenderer>(true);
        foreach(var renderer in bgRenderers)
        {
            // Sprites with the same name map to one entry; a renderer with no sprite adds none.
            if (renderer.sprite == null)
                continue;
            string src = "SceneAssets/" + renderer.sprite.name + ".png";
            if (resourceList.Contains(src))
                continue;
            resourceList.Add(src);
        }

        for (int i = 0; i < configItems.Length; i++)
        {
            config.configItems[i] = configItems[i].CreateLayaData();

            var renderers = configItems[i].prefab.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var renderer in renderers)
            {
                if (renderer.sprite == null)
                    continue;
                string src = "SceneAssets/" + renderer.sprite.name + ".png";
                if (resourceList.Contains(src))
                    continue;
                resourceList.Add(src);
            }
        }
        config.rotateSpeed = this.rotateSpeed;
        config.playerSpeed = this.playerSpeed;
        // A level without a worm prefab exports the string "undefined".
        config.wormPrefab = wormPrefab != null ? wormPrefab.name : "undefined";
        config.maxWormCount = this.maxWormCount;
        // insectState is exported as its integer enum value.
        config.insectState = (int)this.insectState;
        config.insectSpeedScale = this.insectSpeedScale;
        config.fogLevel = this.fogLevel;
        config.insectLinearDuration = this.insectLinearDuration;
        config.sideCount = this.sideCount;
        config.insectTurnDuration = this.insectTurnDuration;

        int id = 0;
        // The exported array length comes from sideCount, while the loop fills one entry for each
        // sideConfig element in order.
        config.sideConfig = new LayaMultipleLayerConfig[sideCount];
        foreach (var sconfig in sideConfig)
        {
            config.sideConfig[id] = new LayaMultipleLayerConfig();
            config.sideConfig[id].configItems = new LayaConfigItem[sconfig.configItems.Length];

            for (int i = 0; i < sconfig.configItems.Length; i++)
            {
                config.sideConfig[id].configItems[i] = sconfig.configItems[i].CreateLayaData();

                var renderers = sconfig.configItems[i].prefab.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (var renderer in renderers)
                {
                    if (renderer.sprite == null)
                        continue;
                    string src = "SceneAssets/" + renderer.sprite.name + ".png";
                    if (resourceList.Contains(src))
                        continue;
                    resourceList.Add(src);
                }
            }
            id++;
        }

        config.assets = resourceList.ToArray();

        return config;
    }
}
