/*
 * Turns a bomb item into one that starts hidden under a mask. The first attack only uncovers it.
 * Later attacks run the normal bomb behaviour from BombLevelItem.
 */
using UnityEngine;

/// <summary>
/// While hidden, the item is only revealed: it does not explode, and state moves from Hide to
/// Default. The next attack then reaches base.OnAttacked.
/// </summary>
public class AcornBombElement : BombLevelItem
{
    public GameObject brokenFx;
    public GameObject mask;

    void Start()
    {
        state = LevelItemState.Hide;
        renderRoot.SetActive(false);
        mask.SetActive(true);
    }

    public override bool ValidState()
    {
        // Hidden items still pass ValidState, so level code that checks it keeps treating them as
        // live targets.
        return base.ValidState() || state == LevelItemState.Hide;
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        if (state == LevelItemState.Hide)
        {
            if (brokenFx)
            {
                ParticlePool.Instance.CreateFx(brokenFx, transform.position, transform.rotation, true);
            }
            mask.SetActive(false);
            renderRoot.SetActive(true);
            state = LevelItemState.Default;
            PlayerController.Instance.Attack();
        }
        else
        {
            base.OnAttacked(owner, bombAttack);
        }
    }
}
