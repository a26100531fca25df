/*
 * Shakes the camera by moving its transform randomly in x and y around the position captured when
 * the effect starts. After duration seconds of unscaled time it puts the camera back and
 * deactivates itself. Its GameObject's active state is the effect's on/off switch, so LateUpdate
 * only runs between OnAddEffect and OnRemoveEffect.
 */
using System;
using UnityEngine;

/// <summary>
/// 震屏效果（默认负责相机的组件）
/// </summary>
public class CameraShakeEffect : MonoBehaviour,ICameraEffect
{
    public bool IsEffectActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 是否需要衰竭震屏效果
    /// </summary>
    public bool needAttenuation;
    /// <summary>
    /// 震屏幅度
    /// </summary>
    public float factor;
    /// <summary>
    /// 震屏的持续时间
    /// </summary>
    public float duration;

    /// <summary>
    /// 相机的Transform组件引用
    /// </summary>
    private Transform cameraTransform;

    /// <summary>
    /// 摄像机震动偏移
    /// </summary>
    private Vector2 shakeOffset;

    /// <summary>
    /// 相机初始位置
    /// </summary>
    private Vector3 originalPosition;

    /// <summary>
    /// 计时器
    /// </summary>
    private float timer;

    void LateUpdate ()
    {
        //游戏暂停的情况下不进行震屏
        if (MathUtility.Approximately(Time.timeScale, 0, 0.001f))
        {
            return;
        }

        //震屏初始化振幅
        float initFactor = factor;

        if (needAttenuation)
        {
            //震屏效果线性衰竭
            initFactor = Mathf.Lerp(factor, 0, timer / duration);
        }

        //震屏进行中，计时器增加
        timer += Time.unscaledDeltaTime;

        //随机产生一个震屏的偏移量
        shakeOffset = UnityEngine.Random.insideUnitSphere * initFactor;

        //应用偏移量
        cameraTransform.localPosition = new Vector3(originalPosition.x + shakeOffset.x, originalPosition.y + shakeOffset.y,
            originalPosition.z);

        //震屏结束
        if (timer > duration)
        {
            OnRemoveEffect();
        }
    }

    /// <summary>
    /// 添加效果
    /// </summary>
    public void OnAddEffect(Transform cameraPivot)
    {
        cameraTransform = cameraPivot;
        originalPosition = cameraTransform.localPosition;

        this.timer = 0;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 移除效果
    /// </summary>
    public void OnRemoveEffect()
    {
        cameraTransform.localPosition = originalPosition;
        gameObject.SetActive(false);
    }

}
