/*
 * A circle level whose rotation reverses each time rotateMaxTime seconds pass; the player holder
 * and the insect holder, which is driven by the configured rotateSpeed, never reverse.
 */
using UnityEngine;

public class PingPongRotatorLevel : CircleLevel
{
    public float rotateMaxTime;
    float currentRotateSpeed;
    float rotateTime;
    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);
        currentRotateSpeed = config.rotateSpeed;
    }
    public override void OnUpdate()
    {
        float angle = currentRotateSpeed * Time.deltaTime;
        rotateTime += Time.deltaTime;
        this.transform.localRotation *= Quaternion.Euler(0, 0, angle);
        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);
        UpdateWormTimer();
        // The check runs after this frame's turn, so the frame that crosses the limit still turns
        // the old way.
        if (rotateTime > rotateMaxTime)
        {
            currentRotateSpeed = -currentRotateSpeed;
            rotateTime = 0;
        }
        InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * config.rotateSpeed * Time.deltaTime);
    }
}
