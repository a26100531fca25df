/// <summary>
/// Plain data classes that mirror the level config for export, with engine objects replaced by
/// their names and enums by ints. LevelConfig and its nested classes fill LayaLevelConfig,
/// LayaConfigItem, LayaPrefabConfig and LayaMultipleLayerConfig through their CreateLayaData
/// methods. LayaPolyConfig adds side layers and timings.
/// </summary>
public class LayaLevelConfig
{
    public string levelRoot;
    public LayaConfigItem[] configItems;
    public string wormPrefab;
    public int maxWormCount;
    public int insectState;
    public bool fogLevel;
    public float rotateSpeed = 20;
    public float playerSpeed = -40;
    public float insectSpeedScale = 2.5f;
    public string[] assets;
}

public class LayaPrefabConfig
{
    public int category;
    public string prefab;
    public int selectedIndex;
    public float randomScale;
}

public class LayaConfigItem
{
    public int category;
    public string prefab;
    public int count;
}

public class LayaPolyConfig : LayaLevelConfig
{
    public LayaMultipleLayerConfig[] sideConfig;
    public int sideCount;
    public float insectLinearDuration;
    public float insectTurnDuration;
}

public class LayaMultipleLayerConfig
{
    public LayaConfigItem[] configItems;
}
