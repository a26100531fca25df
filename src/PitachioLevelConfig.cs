/*
 * A level config asset type that adds nothing to LevelConfig.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level/PitachioLevelConfig")]
public class PitachioLevelConfig : LevelConfig
{
}
