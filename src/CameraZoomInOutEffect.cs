/*
 * Zooms an orthographic camera toward targetSize, holds, then returns to the size it had at the
 * start, through a ZoomIn, Hold, ZoomOut state machine run in LateUpdate while its GameObject is
 * active. OnAddEffect reads the Camera from the pivot it is given and records startSize.
 * OnRemoveEffect restores that size and deactivates the object, which ends the cycle.
 */
using UnityEngine;

/// <summary>
/// 相机缩放效果
/// </summary>
public class CameraZoomInOutEffect : MonoBehaviour,ICameraEffect {

    public enum ZoomState
    {
        ZoomIn,
        ZoomOut,
        Hold,
    }
    
    public float zoomInDuration;
    public AnimationCurve inCurve;
    public float zoomOutDuration;
    public AnimationCurve outCurve;
    public float holdDuration;
    public float targetSize;

    /// <summary>
    /// When true, timers advance by unscaled time and so ignore Time.timeScale; the pause check in
    /// LateUpdate still halts the zoom when timeScale is near 0.
    /// </summary>
    public bool realTimeUpdate;

    private ZoomState state;
    private Camera targetCamera;
    private float timer;
    private float startSize;

    public bool IsEffectActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public void OnAddEffect(Transform cameraPivot)
    {
        targetCamera = cameraPivot.GetComponent<Camera>();
        this.startSize = targetCamera.orthographicSize;

        this.timer = 0;
        this.state = ZoomState.ZoomIn;
        gameObject.SetActive(true);
    }

    public void OnRemoveEffect()
    {
        targetCamera.orthographicSize = this.startSize;
        gameObject.SetActive(false);
    }

    void LateUpdate ()
    {
        //游戏暂停的情况下不进行缩放
        if (MathUtility.Approximately(Time.timeScale, 0, 0.001f))
        {
            return;
        }

        //相机缩放状态
        switch (state)
        {
            //相机缩小
            case ZoomState.ZoomIn:
                timer += realTimeUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                // Clamp01 stops the curve input at 1, so the last frame lands exactly on
                // targetSize. With startSize 5, targetSize 4 and a linear curve at half the
                // duration, the size is Lerp(5, 4, 0.5) = 4.5.
                targetCamera.orthographicSize = Mathf.Lerp(startSize, targetSize, inCurve.Evaluate(Mathf.Clamp01(timer / zoomInDuration)));
                if (timer > zoomInDuration)
                {
                    state = ZoomState.Hold;
                    // Time past the end of a phase is dropped, not carried into the next phase.
                    timer = 0;
                }
                break;
            //相机停止放大
            case ZoomState.Hold:
                timer += realTimeUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if(timer > holdDuration)
                {
                    state = ZoomState.ZoomOut;
                    timer = 0;
                }
                break;
            //相机恢复放大
            case ZoomState.ZoomOut:
                timer += realTimeUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                targetCamera.orthographicSize = Mathf.Lerp(targetSize, startSize, outCurve.Evaluate(Mathf.Clamp01(timer / zoomOutDuration)));
                if (timer > zoomOutDuration)
                {
                    OnRemoveEffect();
                }
                break;
            default:
                break;
        }
    }

}
