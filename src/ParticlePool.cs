/*
 * Gives the scene one entry point to effect instances held in a single ObjectPool. Prefabs passed
 * to RegisterPrefab get fixed-size pools that never grow, while CreateFxDynamic registers unknown
 * prefabs on demand as growing pools. The CreateFx variants fetch an instance, place or parent it
 * and play it if asked; they return null for a null prefab or an exhausted pool. RecycleFx gives
 * an instance back to the pool it came from.
 */
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    //特效对象池
    public ObjectPool fxPool;
    //启用调试日志，主要是创建和销毁时产生日志
    public bool enableDebug;
    //实例
    private static ParticlePool instance;

    public static ParticlePool Instance {
        get {
            if (!instance) {
                // Used when the static field is unset, e.g. before Awake or after OnDestroy; the
                // result can still be null.
                instance = FindObjectOfType(typeof(ParticlePool)) as ParticlePool;
                if (!instance) {
                    Debug.Log("Can not find ParticlePool instance");
                }
            }
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

    //注册特效的预制体
    public void RegisterPrefab(GameObject prefab,int number) {
        // number serves as both preload count and cap, with no growth. With 4, a fifth request
        // while all four are in use reclaims the oldest one.
        fxPool.RegisterPrefab(prefab, number, false, number);
    }
    
    //判断预制体是否有注册
    public bool CheckHasPrefab(GameObject prefab) {
        return fxPool.CheckPrefabInPool(prefab);
    }
    
    //清除使用指定prefab创建的特效实例
    public void ClearPrefabInstance(GameObject prefab){
        fxPool.ReleaseInstance(prefab);
    }

    // 创建特效，prefab为预制体，position和rotation为世界的位置布局
    public GameObject CreateFxDynamic(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        // Auto-registered pools preload one instance and grow, but cap free instances at
        // autoRegisterCount (3 by default), so a fourth one returned free is destroyed.
        if (!fxPool.CheckPrefabInPool(prefab))
        {
            //如果没有注册就注册一个可以自动增长的池
            fxPool.RegisterPrefab(prefab,1,true,fxPool.autoRegisterCount);
        }
        
        // Calls CreateFx with play left false, so the caller decides when to play.
        return CreateFx(prefab, position, rotation);
    }

    // 创建特效并设置世界位置和旋转
    public GameObject CreateFxWithoutDynamicGroup(GameObject prefab, Vector3 position, Quaternion rotation) {
        if (enableDebug && prefab != null) {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        if (prefab == null) {
            return null;
        }
        // A prefab that was never registered still gets a fresh, untracked instance here.
        GameObject instance = fxPool.GetFreeObject(prefab);
        if (instance == null) {
            return null;
        }
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        return instance;
    }

    // 创建特效，play为true时播放
    public GameObject CreateFx(GameObject prefab, Vector3 position, Quaternion rotation,bool play=false) {
        if (enableDebug && prefab != null) {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        if (prefab == null) {
            return null;
        }
        GameObject instance = fxPool.GetFreeObject(prefab);
        if (instance == null) {
            return null;
        }

        // ObjectPool already activated the instance. It plays here only when play is true.
        instance.transform.SetPositionAndRotation(position,rotation);
        if(play){
            ParticleHelper.PlayFx(instance);
        }
        return instance;
    }

    // 创建特效并播放 prefab.parent = parent
    public GameObject CreateFx(Transform parent, GameObject prefab) {
        if (enableDebug && prefab != null) {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        if (prefab == null) {
            return null;
        }
        GameObject instance = fxPool.GetFreeObject(prefab);
        if (instance == null) {
            return null;
        }
        
        // SetParent keeps world values, so the local position and rotation are reset next to put
        // the effect at the parent's origin.
        instance.transform.SetParent(parent);
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        ParticleHelper.PlayFx(instance);
        return instance;
    }

    //用于技能预览
    public GameObject SkillPreviewCreateFx(GameObject prefab, Vector3 position, Quaternion rotation,int layer) {
        if (enableDebug) {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        GameObject instance = fxPool.GetFreeObject(prefab);
        if (instance == null) {
            return null;
        }

        // Only GameObjects that carry a Renderer move to layer; other children keep their own.
        var renderers = instance.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers) {
            r.gameObject.layer = layer;
        }

        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        // Calls any Init method on the root's components, and with DontRequireReceiver nothing
        // fails if there is none.
        instance.SendMessage("Init",SendMessageOptions.DontRequireReceiver);
        return instance;
    }

    //创建特效
    public GameObject CreateFx(GameObject prefab) {
        if (enableDebug && prefab != null) {
            Debug.Log("CreateFx " + prefab.name, prefab);
        }

        if (prefab == null) {
            return null;
        }

        GameObject instance = fxPool.GetFreeObject(prefab);
        if (instance == null) {
            return null;
        }
        instance.SetActive(true);
        return instance;
    }

    //回收特效
    public void RecycleFx(GameObject instance) {
        if (enableDebug) {
            Debug.Log("RecycleFx " + instance.name, instance);
        }
        // An instance the pool does not track is destroyed rather than parked.
        fxPool.SetFreeObject(instance);
    }
}
