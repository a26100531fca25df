/*
 * Null-tolerant helpers that start or stop a particle system, given directly or found on a
 * GameObject. Playing activates the object, clears old particles and plays from empty; stopping
 * deactivates, clears and stops.
 */
using UnityEngine;

public static class ParticleHelper
{
    public static void PlayFx(ParticleSystem fx)
    {
        if (fx == null)
        {
            return;
        }
        fx.gameObject.SetActive(true);
        fx.Clear();
        fx.Play();
    }

    public static void PlayFx(GameObject fxObj)
    {
        if (fxObj == null)
        {
            return;
        }
        var fx = fxObj.GetComponent<ParticleSystem>();
        // A GameObject without a ParticleSystem is left untouched, neither activated nor
        // deactivated.
        if (fx == null)
        {
            return;
        }
        fxObj.SetActive(true);
        fx.Clear();
        fx.Play();
    }

    public static void StopFx(ParticleSystem fx)
    {
        if (fx == null)
        {
            return;
        }
        fx.gameObject.SetActive(false);
        fx.Clear();
        fx.Stop();
    }

    public static void StopFx(GameObject fxObj)
    {
        if (fxObj == null)
        {
            return;
        }
        var fx = fxObj.GetComponent<ParticleSystem>();
        if (fx == null)
        {
            return;
        }
        fxObj.SetActive(false);
        fx.Clear();
        fx.Stop();
    }
}
