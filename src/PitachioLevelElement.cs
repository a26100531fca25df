/*
 * A pistachio shell that opens and closes on its own random timer. A hit on an open shell is
 * handled like a plain piece, and the shell then shows open if the hit emptied it; a hit while the
 * logic state is closed fails the game. The logic state lags the close animation by 0.8 s.
 * ForeOpen can hold the shell open, which stops the timer, or shut it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PitachioLevelElement : LevelElement
{
    private const float PitachioClosedShellDelay = 0.8f;

    /// <summary>
    /// The random open or closed time, in seconds, drawn between x and y at each switch.
    /// </summary>
    public Vector2 openCloseDuration = new Vector2(3f, 6f);

    public Animator ani;

    private bool isOpen;

    private bool isBad;

    /// <summary>
    /// What hits and sweeps see: true means the shell is open and can be hit.
    /// </summary>
    private bool logicOpenState;

    /// <summary>
    /// While true, the random cycle is frozen.
    /// </summary>
    private bool lockUpdateOpenState;

    private float timer;

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        // A closed shell fails the game whatever its category.
        if (!logicOpenState)
        {
            GameAudioManager.Instance.PlaySingleAudio("kernel");

            owner.badItemList.Remove(this);
            renderRoot.SetActive(false);

            InGameLevelController.Instance.OnGameFail(); InGameLevelController.Instance.PauseLevel = true;
        }
        else
        {
            base.OnAttacked(owner, bombAttack);

            // The shell shows open only when the base hit emptied the piece.
            if (state == LevelItemState.Empty)
            {
                ani.SetInteger("openShell", 1);
            }
        }
    }

    public override bool IsLocked()
    {
        // Closed shells are skipped by target runs and thunder.
        return !logicOpenState;
    }

    public override void DoExplode()
    {
        base.DoExplode();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        UpdateOpenState();
    }

    void Awake()
    {
        ani = GetComponent<Animator>();

        // Example: the default range gives a first open spell of 3 to 6 s.
        timer = UnityEngine.Random.Range(openCloseDuration.x, openCloseDuration.y);

        isOpen = true;
        logicOpenState = true;
    }


    public void ForeOpen(bool open)
    {
        // Opening holds the shell open; closing releases the hold, so the timer cycle resumes.
        lockUpdateOpenState = open;
        logicOpenState = open;

        if (open)
        {
            ani.SetInteger("openShell", 1);

        }
        else
        {
            ani.SetInteger("openShell", -1);

            StartCoroutine(DoPitachioClosedDelay());
        }
    }

    void UpdateOpenState()
    {
        if (lockUpdateOpenState)
            return;
        if (state == LevelItemState.Empty || state == LevelItemState.Explosion)
            return;

        // The timer counts down in scaled time, so the freeze slowdown lengthens each spell.
        timer -= Time.deltaTime;

        if (isOpen)
        {
            if (timer < 0)
            {
                isOpen = false;
                timer = UnityEngine.Random.Range(openCloseDuration.x, openCloseDuration.y);
            }
            ani.SetInteger("openShell", 1);
            logicOpenState = true;
        }
        else
        {
            if (timer < 0)
            {
                isOpen = true;
                timer = UnityEngine.Random.Range(openCloseDuration.x, openCloseDuration.y);
            }
            ani.SetInteger("openShell", -1);

            // Starts a delay coroutine on every closed frame; each one sets the closed logic
            // state if the shell is still closed when it finishes.
            StartCoroutine(DoPitachioClosedDelay());
        }


    }

    IEnumerator DoPitachioClosedDelay()
    {
        yield return new WaitForSeconds(PitachioClosedShellDelay);

        // A shell that has opened again, or is held open, stays open.
        if (!isOpen && !lockUpdateOpenState)
            logicOpenState = false;
    }
}
