/*
 * A shell bomb. A hit hides it and its shrink line, asks the owner to check pieces within the
 * explosion radius, and shakes the camera. It replaces the whole shell hit path, so a bomb has no
 * open or closed check and never fails the game. The radius follows the piece's scale, and the
 * line's second point is set through ApplyLinePosition.
 */
using UnityEngine;


public class PitachioBombItem : PitachioLevelElement, IShrinkElement, IResizableElement {

    public float explosionRadius;

    public LineRenderer line;

    public void ApplyScale(float scale)
    {
        // Example: a radius of 2 at scale 1.5 becomes 3.
        explosionRadius *= scale;
    }

    public void ActiveShrinkLine()
    {
        line.gameObject.SetActive(true);
    }

    public void ApplyLinePosition(Vector3 endPosition)
    {
        // Moves only the line's second point, leaving the first unchanged.
        line.SetPosition(1, endPosition);
    }

    public override void OnAttacked(BaseLevel owner, bool bombAttack)
    {
        if (state == LevelItemState.Empty)
        {

            ParticleHelper.PlayFx(emptyFx);

            return;
        }
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        renderRoot.SetActive(false);
        line.gameObject.SetActive(false);

        if (deadFx)
        {
            ParticlePool.Instance.CreateFx(deadFx, transform.position, transform.rotation);
        }

        Vector3 itemPosition = transform.position;
        // z is set to 0 so the check ignores depth.
        itemPosition.z = 0;

        // The owner receives the squared radius, so a radius of 3 is passed as 9.
        float explosionRadiusSqr = explosionRadius * explosionRadius;

        owner.DoExplosionCheck(itemPosition, explosionRadiusSqr);
        GameAudioManager.Instance.PlaySingleAudio("bomb");
        // camera shackit    

        CameraEffectController.Instance.AddCameraEffect("SmallShake");
    }

    public override void DoExplode()
    {
        base.DoExplode();
        line.gameObject.SetActive(false);

    }
}
