using UnityEngine;

/// <summary>
/// Holds one MultipleLayerConfig per ring, from outer to inner.
/// </summary>
[CreateAssetMenu(menuName = "Level/SectorLevelConfig")]
public class SectorLevelConfig : LevelConfig
{
    public MultipleLayerConfig[] layerConfigs;
}
