using UnityEngine;

public class RotatorLevel : CircleLevel
{
    public float layerDepth;
    public float rotationSpeedStep;
    public float timeToStop;
    public float topSpeed;
    float currentRotationSpeed;

    int goodItemOnStart;

    public override void Initialize(LevelConfig pConfig, Transform player)
    {
        base.Initialize(pConfig, player);
        goodItemOnStart = this.goodItemCount;
        currentRotationSpeed = config.rotateSpeed;
        PlayerController.Instance.ApplyModelOffset(playerOffset);

    }

    /// <summary>
    /// Collecting a good item adds rotationSpeedStep, capped at topSpeed. The extra speed decays at
    /// rotationSpeedStep / timeToStop per second, down to rotateSpeed, so each step fades in
    /// timeToStop seconds; with step 30 and timeToStop 2 it drops 15 per second.
    /// </summary>
    public override void OnUpdate()
    {
        if (currentRotationSpeed > config.rotateSpeed)
        {
            currentRotationSpeed = Mathf.Max(currentRotationSpeed - Time.deltaTime * (rotationSpeedStep/ timeToStop), config.rotateSpeed);
        }
        
        transform.localRotation *= Quaternion.Euler(0, 0, currentRotationSpeed * Time.deltaTime);
        playerHolder.localRotation *= Quaternion.Euler(0, 0, config.playerSpeed * Time.deltaTime);
        // Uses the base rotateSpeed, so boosts don't speed up the enemy.
        InGameLevelController.Instance.insectHolder.localRotation *= Quaternion.Euler(0, 0, config.insectSpeedScale * config.rotateSpeed * Time.deltaTime);
        UpdateWormTimer();
    }

    public override void DecreaseGoodItemCount(bool explode, LevelElement item)
    {
        base.DecreaseGoodItemCount(explode, item);
        // Only collected items add speed; exploded ones don't.
        if(!explode)
        {
            currentRotationSpeed = Mathf.Min(currentRotationSpeed + rotationSpeedStep, topSpeed);
        }
    }
}
