/*
 * Makes a level element that starts hidden under a mask. The first attack uncovers it and plays a
 * reveal sound and effect. After that it behaves as a plain LevelElement. Worms cannot attach
 * while it is hidden.
 */
using UnityEngine;

public class AcornElement : LevelElement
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
        // Hide counts as valid, so hidden acorns are still picked up by checks that filter on
        // ValidState.
        return base.ValidState() || state == LevelItemState.Hide;
    }

    public override bool AttachWorm(GameObject worm)
    {
        // A hidden acorn refuses worms: AttachWorm returns false without calling the base method.
        if (state == LevelItemState.Hide)
        {
            return false;
        }

        return base.AttachWorm(worm);
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        // The first hit only uncovers the acorn and switches it to Default. Only a hit that finds
        // it already uncovered goes to base.OnAttacked.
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
            GameAudioManager.Instance.PlaySingleAudio("fruitblasted");
        }
        else
        {
            base.OnAttacked(owner, bombAttack);
        }
    }

    public override void DoExplode()
    {
        base.DoExplode();
        // The mask is turned off after the base explosion, so an acorn that explodes while still
        // hidden does not leave its mask showing.
        mask.SetActive(false);
    }
}
