/*
 * Makes a bomb element that, on its first attack, blanks itself and asks the owner level to check
 * the items around it. It scales its blast radius when a shrinking level resizes it, and shows or
 * hides a line for that level. A ShrinkLevel owner is told to re-lay out its items after each
 * blast.
 */
using UnityEngine;

public class BombLevelItem : LevelElement, IShrinkElement, IResizableElement
{
    /// <summary>
    /// Blast reach in world units. The owner receives it squared.
    /// </summary>
    public float explosionRadius;
    public LineRenderer line;

    public void ApplyScale(float scale)
    {
        // Multiplies the current radius, so calling it more than once compounds. Example: 2 scaled
        // by 0.5 twice is 0.5.
        explosionRadius *= scale;
    }

    public void ActiveShrinkLine()
    {
        line.gameObject.SetActive(true);
    }

    public void ApplyLinePosition(Vector3 endPosition)
    {
        // Moves only the line's second point; the first point is left as set on the line.
        line.SetPosition(1, endPosition);
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        // An already spent bomb only replays the empty effect and does not explode again.
        if (state == LevelItemState.Empty)
        {
            ParticleHelper.PlayFx(emptyFx);
            return;
        }

        // The item is marked Empty before the explosion check, so any further attack on it takes
        // the early return above.
        state = LevelItemState.Empty;
        PlayerController.Instance.Attack();
        renderRoot.SetActive(false);
        line.gameObject.SetActive(false);

        if (deadFx)
        {
            ParticlePool.Instance.CreateFx(deadFx, transform.position, transform.rotation);
        }
        Vector3 itemPosition = transform.position;
        // Flattening z keeps the distance test in the plane the items lie in.
        itemPosition.z = 0;
        // Passing the square lets the owner compare against squared distances. Example: radius 1.5
        // becomes 2.25.
        float explosionRadiusSqr = explosionRadius * explosionRadius;

        if (owner is MultipleCircleLevel)
        {
            (owner as MultipleCircleLevel).DoExplosionCheck(itemPosition, explosionRadiusSqr);
        }
        else
        {
            owner.DoExplosionCheck(itemPosition, explosionRadiusSqr);
        }

        GameAudioManager.Instance.PlaySingleAudio("bomb");
        CameraEffectController.Instance.AddCameraEffect("SmallShake");

        // The shrink level is told only after the blast has emptied items, so its recount sees
        // them as gone.
        if (owner is ShrinkLevel)
        {
            (owner as ShrinkLevel).OnLevelElementChanged();
        }
    }

    public override void DoExplode()
    {
        base.DoExplode();
        // Hides the shrink line along with the base explosion.
        line.gameObject.SetActive(false);
    }
}
