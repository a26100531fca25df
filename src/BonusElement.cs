/*
 * Plays a looping sound for as long as the object is enabled and stops it when disabled. It can
 * spawn a death effect whose particle systems are all tinted with one colour.
 */
using UnityEngine;

public class BonusElement : MonoBehaviour
{
    public int rewardNumber;
    public bool isGood;

    public GameObject deadFx;
    public Color fxColor;
    public Transform overrideRotation;

    [AudioName]
    public string audioName;

    void OnEnable()
    {
        GameAudioManager.Instance.PlaySingleLoopAudio(audioName);
    }

    void OnDisable()
    {
        // The null check lets OnDisable run without an audio manager present, skipping the stop.
        if (GameAudioManager.Instance == null)
        {
            return;
        }
        GameAudioManager.Instance.StopSingleLoopAudio(audioName);
    }

    public void PlayDeadFx()
    {
        if (deadFx)
        {
            // overrideRotation, when assigned, sets the effect's rotation in place of this
            // object's own.
            Quaternion rotate = overrideRotation != null ? overrideRotation.rotation : transform.rotation;
            GameObject fx = ParticlePool.Instance.CreateFx(deadFx, transform.position, rotate);
            ParticleSystem[] particles = fx.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                // MainModule is a struct that writes through to its particle system, so setting
                // startColor on the local copy changes the effect.
                var module = particle.main;
                module.startColor = fxColor;
            }
        }
    }
}
