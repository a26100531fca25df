/*
 * Field-only PropertyAttribute carrying an AudioUsage; the parameterless constructor leaves usage
 * at the enum's default.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Field)]
public class AudioNameAttribute : PropertyAttribute
{
    public AudioUsage usage;

    public AudioNameAttribute(AudioUsage p_usage)
    {
        this.usage = p_usage;
    }

    public AudioNameAttribute()
    {

    }
}
