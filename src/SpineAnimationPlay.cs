/*
 * Plays the named Spine animation once, without looping, on track 0 whenever enabled.
 */
using UnityEngine;
using Spine.Unity;

public class SpineAnimationPlay : MonoBehaviour
{
    public SkeletonGraphic animation;
    public string animationName;

    private void OnEnable()
    {
        animation.AnimationState.SetAnimation(0, animationName, false);
    }
}
