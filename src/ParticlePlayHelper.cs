/*
 * Plays a ParticleSystem through ParticleHelper at a chosen moment: on enable, delayTime seconds
 * after enable, or when PlayFx is called. In ButtonEvent mode, PlayFx does nothing while the
 * button is not interactable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ParticlePlayHelper : MonoBehaviour
{
    public enum PlayPoint{
        //Enable时播放
        Enable = 0,
        //Enable后延迟一小段时间播放
        Delay = 1,
        //手动播放
        Event = 2,
        //按钮播放
        ButtonEvent = 3
    }
    
    //播放时机
    public ParticlePlayHelper.PlayPoint playPoint;
    //粒子特效
    public ParticleSystem fx;
    //延迟多久播放
    public float delayTime;
    //按钮，按钮不可交互时不播放特效
    public Button button;

    void OnEnable(){
        //Enable就播放
        if(playPoint == ParticlePlayHelper.PlayPoint.Enable){
            ParticleHelper.PlayFx(fx);
        }else if(playPoint == ParticlePlayHelper.PlayPoint.Delay){
            //延迟播放
            StopAllCoroutines();
            // Earlier delays are stopped just before this, so a quick re-enable restarts the wait
            // instead of playing twice.
            StartCoroutine(DelayPlayFx());
        }
    }
    
    IEnumerator DelayPlayFx(){
        // Scaled time, so the delay stretches or stops with Time.timeScale.
        yield return new WaitForSeconds(delayTime);
        ParticleHelper.PlayFx(fx);
    }
    
    public void PlayFx(){
        //判断按钮是否关闭
        if(playPoint == ParticlePlayHelper.PlayPoint.ButtonEvent && button && !button.interactable){
            return;
        }

        ParticleHelper.PlayFx(fx);
    }
}
