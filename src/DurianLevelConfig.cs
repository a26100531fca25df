/*
 * Durian-level config asset, creatable from the Level menu, adding no fields.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level/DurianLevelConfig")]
public class DurianLevelConfig : LevelConfig
{

}
