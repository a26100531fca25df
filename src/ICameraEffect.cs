using UnityEngine;

/// <summary>
/// A camera effect that CameraEffectController starts by name on the camera pivot.
/// </summary>
public interface ICameraEffect
{
    bool IsEffectActive { get; }

    void OnAddEffect(Transform cameraPivot);

    void OnRemoveEffect();
}
