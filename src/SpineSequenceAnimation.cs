/*
 * Each enable restarts a coroutine that plays the configured Spine animations on track 0 in order.
 */
using System.Collections;
using UnityEngine;

public class SpineSequenceAnimation : MonoBehaviour
{
    [System.Serializable]
    public class Config
    {
        public string animationName;
        public bool loop;
        public float timePoint;
    }

    public GameObject target;
    public Config[] configs;

    private Coroutine task;
    private Spine.Unity.IAnimationStateComponent component;

    private void OnEnable()
    {
        if(component == null)
        {
            component = target.GetComponent<Spine.Unity.IAnimationStateComponent>();
        }

        // A sequence still running from an earlier enable is stopped first.
        if (task != null)
        {
            StopCoroutine(task);
        }
        task = StartCoroutine(DoSequenceAction());
    }

    IEnumerator DoSequenceAction()
    {
        foreach(var item in configs)
        {
            // timePoint counts real-time seconds from the previous entry, so 0.5 and 1 play at 0.5
            // and 1.5 seconds, unaffected by time scale.
            yield return new WaitForSecondsRealtime(item.timePoint);
            component.AnimationState.SetAnimation(0, item.animationName, item.loop);
        }
    }
}
