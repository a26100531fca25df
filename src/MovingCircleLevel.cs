/*
 * A circle level that turns the level and player holder each frame and also slides the level,
 * player holder and insect holder together along separate sine waves in x and y. Initialize resets
 * the clock, so the motion starts at the centre.
 */
using UnityEngine;

public class MovingCircleLevel : CircleLevel
{
    public float horizontalAmplitude;
    public float horizontalPeriod;
    public float verticalAmplitude;
    public float verticalPeriod;
    float timeSinceStart;

    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);
        timeSinceStart = 0;
    }

    public override void OnUpdate()
    {
        var target = overrideRotateRoot != null ? overrideRotateRoot : transform;
        // Turns overrideRotateRoot when it is set, and otherwise the level itself, by rotateSpeed
        // degrees per second.
        target.localRotation *= Quaternion.Euler(0, 0, config.rotateSpeed * Time.deltaTime);
        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);

        // Sin(PI * t / period) repeats every 2 * period, so period is the half cycle; with 2
        // seconds, x returns to 0 at 2 and 4 seconds. An axis with no period does not move.
        timeSinceStart += Time.deltaTime;
        Vector3 pos = Vector3.zero;
        if (horizontalPeriod != 0)
            pos.x = Mathf.Sin(Mathf.PI * (timeSinceStart / horizontalPeriod))*horizontalAmplitude;
        if (verticalPeriod != 0)
            pos.y = Mathf.Sin(Mathf.PI * (timeSinceStart / verticalPeriod))*verticalAmplitude;
        this.transform.localPosition = pos;
        playerHolder.localPosition = pos;
        // The insect holder turns at insectSpeedScale times the level speed: 2.5 * 20 gives 50
        // degrees per second.
        InGameLevelController.Instance.insectHolder.localPosition = pos;
        InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * config.rotateSpeed * Time.deltaTime);
        UpdateWormTimer();
        UpdateShake();
    }
}
