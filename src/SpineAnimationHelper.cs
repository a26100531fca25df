/*
 * Plays one Spine animation on track 0 of the target's animation component, either on enable,
 * delayTime seconds after enable, or when PlayFx is called.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpineAnimationHelper : MonoBehaviour
{
    public enum PlayPoint
    {
        Enable,
        Delay,
        Event,
        ButtonEvent,
    }

    public PlayPoint playPoint;
    public GameObject animation;
    public string animationName;
    public bool loop;
    public float delayTime;
    public Button button;

    private IAnimationStateComponent component;

    private void OnEnable()
    {
        if (component == null)
        {
            // Looked up on the first enable only.
            component = animation.GetComponent<IAnimationStateComponent>();
        }
        if (playPoint == PlayPoint.Enable)
        {
            component.AnimationState.SetAnimation(0, animationName, loop);
        }
        else if (playPoint == PlayPoint.Delay)
        {
            // Stops a delayed play still pending from an earlier enable, along with any other
            // coroutine on this component.
            StopAllCoroutines();
            StartCoroutine(DelayPlayFx());
        }
    }

    private IEnumerator DelayPlayFx()
    {
        yield return new WaitForSeconds(delayTime);
        component.AnimationState.SetAnimation(0, animationName, loop);
    }

    public void PlayFx()
    {
        // In ButtonEvent mode a non-interactable button blocks the play; the other modes always
        // play.
        if (playPoint == PlayPoint.ButtonEvent && button && !button.interactable)
        {
            return;
        }
        component.AnimationState.SetAnimation(0, animationName, loop);
    }
}
