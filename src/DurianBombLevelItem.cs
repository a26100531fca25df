public class DurianBombLevelItem : LevelElement
{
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
        // Unlike BombLevelItem, this triggers no blast; it only lowers the bomb count and plays
        // its effect.
        owner.bombItemCount--;

        if (deadFx)
        {
            ParticlePool.Instance.CreateFx(deadFx, transform.position, transform.rotation);
        }
    }
}
