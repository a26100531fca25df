using System;
using System.Collections;
using UnityEngine;

namespace Gravity
{
    /// <summary>
    /// Runs timed tasks as coroutines of the scene's TimeService: a scheduled action runs once its
    /// delay has passed in real time, unless its task is stopped first.
    /// </summary>
    public class TimeService : MonoBehaviour
    {
        private static TimeService instance;

        public static TimeService Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(TimeService)) as TimeService;

                    if (!instance)
                        Debug.Log("Can not find TimeService instance");
                }

                return instance;
            }
        }

        void Awake()
        {
            instance = this;
        }

        void OnDisable()
        {
            instance = null;
        }

        public IEnumerator CreateScheduledAction(Action action, TimeSpan delay)
        {
            yield return new WaitForSecondsRealtime((float)delay.TotalSeconds);
            action();
        }

        public void StartTask(IEnumerator task)
        {
            StartCoroutine(task);
        }

        public void StopTask(IEnumerator task)
        {
            StopCoroutine(task);
        }
    }
}
