/*
 * Ends a particle effect after duration seconds, counted in scaled time or real time. It then
 * either hides the effect or gives it back through Pool, and without a Pool it destroys it.
 * ObjectPool starts the timer through InitInstance when it hands the instance out, while in
 * hide-only mode OnEnable starts it. Kill ends the effect at once.
 */
using UnityEngine;
using System.Collections;
using Blade;

//特效自动回收脚本，有以下2种模式
/// 1.onlyDisable=False 特效播放完之后会通过所属对象池回收，没有对象池时直接销毁
/// 2.onlyDisable=True 特效播放完之后会自动隐藏
/// onlyDisable=True 时 OnEnable 会自动开始计时
public class ParticleDestroyer : MonoBehaviour,IDynamicGroupElement,IPooledObject {

    // 持续的时间
    public float duration;
    //仅Disable，不回收到对象池
    [Tooltip("JUST DISABLE GAME OBJECT")]
    public bool onlyDisable;
    public bool realTime;
    
    internal Transform parentNode;
    //协程
    private Coroutine currentCoroutine;
    
    public IObjectPool Pool { get; set; }

    void OnEnable() {
        if (!onlyDisable) {
            return;
        }

        InitInstance();
    }
    
    IEnumerator RecycleParticle() {
        if(realTime){
            // WaitForSecondsRealtime ignores Time.timeScale, so the effect ends even while the
            // game is paused.
            yield return new WaitForSecondsRealtime(duration);
        }else{
            yield return new WaitForSeconds(duration);
        }
        DestroyInstance();
        currentCoroutine = null;
    }
    
    //回收特效
    private void DestroyInstance(){
        if (onlyDisable) {
            if (parentNode) {
                // Puts the effect back under its parent node before hiding it.
                transform.SetParent(parentNode);
            }
            gameObject.SetActive(false);
        }
        else {
            if (Pool != null) {
                Pool.SetFreeObject(gameObject);
            }
            else {
                GameObject.Destroy(gameObject);
            }
        }
    }

    public void Kill(){
        if(currentCoroutine != null) {
            // The pending timer is stopped first so it cannot end the effect a second time later.
            StopCoroutine(currentCoroutine);
            currentCoroutine = null;
        }

        DestroyInstance();
    }

    public void InitInstance(){
        // A restart cancels the old timer, so a reused instance is never ended by a timer from its
        // earlier use.
        if (currentCoroutine != null) {
            StopCoroutine(currentCoroutine);
            currentCoroutine = null;
        }
        currentCoroutine = StartCoroutine(this.RecycleParticle());
    }
}
