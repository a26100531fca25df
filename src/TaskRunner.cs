using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the start's tasks (each an ITask) one after another: a task starts when the one before it
/// is done.
/// </summary>
public class TaskRunner : MonoBehaviour
{
    public List<MonoBehaviour> tasks;

    private int current;

    /// <summary>The task that runs now; null when all are done.</summary>
    public ITask CurrentTask
    {
        get { return this.current < this.tasks.Count ? (ITask)this.tasks[this.current] : null; }
    }

    public float Progress
    {
        get { return this.CurrentTask == null ? 1f : (this.current + this.CurrentTask.Progress) / this.tasks.Count; }
    }

    IEnumerator Start()
    {
        for (this.current = 0; this.current < this.tasks.Count; this.current++)
        {
            var task = (ITask)this.tasks[this.current];
            task.StartTask();
            while (!task.IsDone)
            {
                yield return null;
            }
        }
    }
}
