using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each caller sets its own time scale under its key (pause, freeze...); the game runs at the
/// product of them all, so a pause during a freeze stops time and resuming brings the freeze back.
/// </summary>
public class TimeController : MonoBehaviour
{
    private static TimeController instance;

    private readonly Dictionary<string, float> timeScales = new Dictionary<string, float>();

    public static TimeController GetInstance()
    {
        if (!instance)
        {
            instance = new GameObject("TimeController").AddComponent<TimeController>();
        }
        return instance;
    }

    public void SetTimeScale(string key, float scale)
    {
        timeScales[key] = scale;
        var product = 1f;
        foreach (var value in timeScales.Values)
            product *= value;
        Time.timeScale = product;
    }
}
