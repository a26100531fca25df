/*
 * Keeps the audio keys as string constants, each tagged with AudioNameAttribute so that reflection
 * over the fields can read its AudioUsage. All seventeen constants are marked AudioUsage.Common.
 */
using UnityEngine;

public class AudioName
{
    /// <summary>
    /// Lookups use the value, not the field name: BGM is upper case, while the other values are
    /// lower case, so Fruitblasted is "fruitblasted".
    /// </summary>
    [AudioName(AudioUsage.Common)]
    public const string BGM = "BGM";
    [AudioName(AudioUsage.Common)]
    public const string Bomb = "bomb";
    [AudioName(AudioUsage.Common)]
    public const string Bombkey = "bombkey";
    [AudioName(AudioUsage.Common)]
    public const string Eatbee = "eatbee";
    [AudioName(AudioUsage.Common)]
    public const string Fly = "fly";
    [AudioName(AudioUsage.Common)]
    public const string Frozen = "frozen";
    [AudioName(AudioUsage.Common)]
    public const string Fruitblasted = "fruitblasted";
    [AudioName(AudioUsage.Common)]
    public const string Gunshoot = "gunshoot";
    [AudioName(AudioUsage.Common)]
    public const string Kernel = "kernel";
    [AudioName(AudioUsage.Common)]
    public const string Laser = "laser";
    [AudioName(AudioUsage.Common)]
    public const string Pressbutton = "pressbutton";
    [AudioName(AudioUsage.Common)]
    public const string Rainbow = "rainbow";
    [AudioName(AudioUsage.Common)]
    public const string Stars = "stars";
    [AudioName(AudioUsage.Common)]
    public const string Target = "target";
    [AudioName(AudioUsage.Common)]
    public const string Thunder = "thunder";
    [AudioName(AudioUsage.Common)]
    public const string Thunderstorm = "thunderstorm";
    [AudioName(AudioUsage.Common)]
    public const string Worm = "worm";
}
