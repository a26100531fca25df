/*
 * Plays ATK on layer 1 of the character Animator and on a Spine graphic, then queues a looping
 * Idle; SetAnimator swaps the Animator.
 */
using Spine.Unity;
using UnityEngine;

public class GachaController : MonoBehaviour, IAnimatorController
{
    public Animator characterAnimator;

    public SkeletonGraphic skeleton;

    public void OnClick()
    {
        characterAnimator.Play("ATK", 1, 0.0f);
        skeleton.AnimationState.SetAnimation(0, "ATK", false);
        skeleton.AnimationState.AddAnimation(0, "Idle", true, 0.0f);
    }

    public void SetAnimator(Animator animator)
    {
        characterAnimator = animator;
    }
}
