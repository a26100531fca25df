using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by numeric ID.
/// </summary>
public class Localization
{
    private static readonly Localization instance = new Localization();

    public static Localization Instance
    {
        get
        {
            return instance;
        }
    }

    private Dictionary<int, string> texts = new Dictionary<int, string>();

    /// <summary>
    /// An unknown ID logs a warning and gives the ID itself as text.
    /// </summary>
    public string Get(int id)
    {
        string text;
        if (!texts.TryGetValue(id, out text))
        {
            Debug.LogWarningFormat("Invalid text ID {0}", id);
            text = id.ToString();
        }
        return text;
    }
}
