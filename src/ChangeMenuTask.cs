/*
 * A startup task that hands itself to its ChangeMenuTaskController, which sets done once its next
 * menu step has been pushed.
 */
using System;
using UnityEngine;

public class ChangeMenuTask : MonoBehaviour, ITask
{
    public ChangeMenuTaskController owner;
    internal bool done;
    private float progress;

    public float Progress
    {
        get { return this.progress; }
    }

    public bool IsDone
    {
        get { return this.done; }
    }

    public void StartTask()
    {
        this.owner.ExecuteAction(this);
    }
}
