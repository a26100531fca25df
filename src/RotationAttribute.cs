using UnityEngine;

/// <summary>
/// Shows a Quaternion field as Euler angles in the inspector.
/// </summary>
public class RotationAttribute : PropertyAttribute
{
}
