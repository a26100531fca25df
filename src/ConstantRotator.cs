/*
 * Pins the object's world rotation to a fixed value every frame, whatever its parents do.
 */
using UnityEngine;

public class ConstantRotator : MonoBehaviour
{
    [Rotation]
    public Quaternion rotation;

    void Update()
    {
        transform.rotation = this.rotation;
    }
}
