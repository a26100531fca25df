/*
 * Adds an overall levelScale and per-layer settings; scaleConfig and layerConfigs pair by index,
 * so scaleConfig needs an entry for each layer.
 */
using System;
using LitJson;
using UnityEngine;

[CreateAssetMenu(menuName = "Level/MultipleLayerConfig")]
public class MultipleLayerConfig : LevelConfig
{
    public float levelScale = 1;
    public LayerConfig[] scaleConfig;
    public LevelConfig.MultipleLayerConfig[] layerConfigs;

    [Serializable]
    public class LayerConfig
    {
        public float splitBgScale;
        public float radius;
        public float itemScale;
    }
}
