using UnityEngine;

/// <summary>
/// Anything that drives the Animator of the character model shown; CharacterModelBinder hands the
/// new Animator over each time the model changes.
/// </summary>
public interface IAnimatorController
{
    void SetAnimator(Animator animator);
}
