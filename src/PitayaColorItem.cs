/*
 * A rainbow piece for a MultipleCircleLevel owner: it repeats the base rainbow start and countdown
 * but makes the enable and disable calls through that level type.
 */
using UnityEngine;
using PropType = InGameLevelController.PropType;

public class PitayaColorItem : LevelElement
{
    protected override void OnAttackColorItem()
    {
        GameAudioManager.Instance.PlaySingleAudio("rainbow");

        renderRoot.SetActive(false);
        state = LevelItemState.Empty;

        PlayerController.Instance.Attack();

        itemTimeNext = (Time.time + colorEffectInterval);
        startCountColor = true;

        // The owner must be a MultipleCircleLevel, because with any other owner the cast gives
        // null.
        InGameLevelController.Instance.AddPropEffect(PropType.Color);
        (owner as MultipleCircleLevel).OnColorEffectEnable();
    }

    protected override void ColorItemWork()
    {
        if (!startCountColor)
            return;

        InGameLevelController.Instance.ChangeBackGroundImage(colorBg);

        timeCounter = Time.time;

        if (timeCounter < itemTimeNext)
        {
            InGameLevelController.Instance.ItemProgress = (itemTimeNext - timeCounter) / colorEffectInterval;
        }
        else
        {
            // Ending matches the base: the owner disable call comes first, then the Color prop
            // effect is removed.
            startCountColor = false;
            (owner as MultipleCircleLevel).OnColorEffectDisable();
            OnColorItemEnd();
        }
    }
}
