using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites looked up by name, such as the currency icons that text shows through EmojiEffect.
/// </summary>
public class SpriteTable : ScriptableObject
{
    public List<Sprite> spriteList = new List<Sprite>();

    /// <summary>
    /// Null when no sprite has that name.
    /// </summary>
    public Sprite GetSprite(string spriteName)
    {
        return spriteList.Find(sprite => sprite.name == spriteName);
    }
}
