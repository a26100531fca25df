using UnityEngine;

/// <summary>
/// Per-prefab settings read by CharacterModelBinder.
/// </summary>
public class CustomConfig : MonoBehaviour
{
    public Transform shadowAnchor;
    public GameObject weapon;
    public ParticleSystem shootFx;

    [AudioName]
    public string attackAudio;

    public VertexParticle shadowEffect;

    /// <summary>
    /// Filled in at runtime by CharacterModelBinder.
    /// </summary>
    internal Material originalMaterial;

    /// <summary>
    /// The weapon's own material, filled in at runtime by CharacterModelBinder.
    /// </summary>
    internal Material originalWeaponMaterial;
}
