using UnityEngine;

public static class MathUtility
{
    /// <summary>
    /// True when a and b differ by less than epsilon.
    /// </summary>
    public static bool Approximately(float a, float b, float epsilon)
    {
        return Mathf.Abs(a - b) < epsilon;
    }
}
