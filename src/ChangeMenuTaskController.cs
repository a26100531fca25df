/*
 * Pushes a configured sequence of menu states on a timeline, one step per ChangeMenuTask. Awake
 * turns each step's duration into a cumulative end time. Each ExecuteAction call runs the next
 * step, first waiting until the previous step's end time has passed, then marks the calling task
 * done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChangeMenuTaskController : MonoBehaviour
{
    [Serializable]
    public class Action
    {
        public float duration;
        public string menuStateName;

        /// <summary>
        /// Calculated value,不可手动设定.
        /// </summary>
        internal float time;
    }

    public List<Action> actions;

    public bool enableDebug;

	// Use this for initialization
	void Awake ()
	{
        float t = 0;
		foreach (var action in this.actions)
		{
		    t += action.duration;
		    action.time = t;
		}
	}

    /// <summary>
    /// Stays false until the first ExecuteAction, so the timer only counts from the first step.
    /// </summary>
    private bool updateTimer;
    private Action lastAction;
    private ChangeMenuTask currentTask;
    private int stepIndex = 0;
    private Timer timer;
	
    // Update is called once per frame
	void Update ()
	{
		if (this.updateTimer)
		{
		    this.timer.Update();
		}
	}

    public void ExecuteAction(ChangeMenuTask task)
    {
        this.updateTimer = true;
        this.currentTask = task;
        this.currentTask.done = false;
        // Once every step has run, later calls are marked done at once and push nothing.
        if (this.stepIndex >= this.actions.Count)
        {
            if (this.enableDebug)
            {
                Debug.LogFormat("All done");
            }

            this.currentTask.done = true;

            return;
        }

        StartCoroutine(ExecuteAction());
    }

    private IEnumerator ExecuteAction()
    {
        // For example, if the previous step ends at 3 and 2.2 has elapsed, the wait is 0.8
        // seconds. The first step never waits.
        if (this.lastAction != null && !this.timer.Exceed(this.lastAction.time))
        {
            // 等待上一步的动作结束.
            float t = this.lastAction.time - this.timer.Elapsed;
            if (this.enableDebug)
            {
                Debug.LogFormat("Wait for last action for {0}s", t);
            }
            yield return new WaitForSeconds(t);
        }

        if (this.enableDebug)
        {
            Debug.LogFormat("Execute action step {0}, t={1}", this.stepIndex, this.timer.Elapsed);
        }
        
        // 执行新的动作.
        Action currentAction = this.actions[this.stepIndex];
        ScreenManagerEx.Instance.PushState(currentAction.menuStateName);

        // 进入下一步.
        this.lastAction = currentAction;
        this.stepIndex++;


        this.currentTask.done = true;
        this.currentTask = null;

    }
}
