/*
 * Keeps a pool of GameObject instances for each prefab. Each PrefabConfig holds a queue of free,
 * inactive instances parked under its own node below freeNode, and a list of instances handed out.
 * prefabDictionary maps a prefab to its config for GetFreeObject, and instanceDictionary maps each
 * pooled instance back to its config for SetFreeObject. Configs come from the serialized list in
 * Awake or from RegisterPrefab at runtime, and both preload at once. Released instances go into
 * releaseQueue, which Update drains with one Destroy per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour, IObjectPool
{

    [Serializable]
    public class PrefabConfig {
        public GameObject prefab;
        public int preloadNumber;
        //是否动态添加，
        public bool willGrow;

        internal Transform parentNode;
        internal Queue<GameObject> freeQueue;
        internal List<GameObject> activeQueue;
        internal ObjectPool owner;
        /// <summary>
        /// Set only by RegisterPrefab and PreloadExtraNumber, so configs from the serialized list
        /// keep zero.
        /// </summary>
        internal int poolCapacity;

        public PrefabConfig()
        {
            preloadNumber = 20;
            willGrow = true;
            // The queues are not serialized, so they are created here for configs from the
            // inspector as well as configs made in code.
            freeQueue = new Queue<GameObject>();
            activeQueue = new List<GameObject>();
        }

        public void Preload()
        {
            // owner and parentNode must be set before this, because each new instance is
            // registered with the owner and parked under parentNode.
            for (int i = 0; i < preloadNumber; i++)
            {
                AddInstance();
            }
        }

        public void PreloadExtraNumber(int number)
        {
            preloadNumber += number;
            // The cap is raised to the new total, e.g. 5 preloaded plus 3 gives preloadNumber 8,
            // poolCapacity 8 and three new instances.
            poolCapacity = preloadNumber;
            for (int i = 0; i < number; i++)
            {
                AddInstance();
            }
        }

        /// <summary>
        /// Only free instances are queued for destruction, and the owner destroys one per frame.
        /// Instances in use stay alive; the owner unmaps them, so they are destroyed when returned.
        /// </summary>
        public void ReleaseAllInstance()
        {
            foreach (var item in freeQueue)
            {
                owner.releaseQueue.Enqueue(item);
            }
            freeQueue.Clear();
            // After this, a later PreloadExtraNumber(3) caps the pool at 3.
            preloadNumber = 0;
        }
        
        private void AddInstance()
        {
            var instance = GameObject.Instantiate(prefab);
            owner.instanceDictionary.Add(instance, this);
            // Parking goes through the cap check, so preloading past the capacity destroys the
            // extra instances at once. RegisterPrefab(p, 5, false, 3), for example, keeps 3 and
            // destroys 2.
            SetPooledObject(instance);
        }
        
        public bool ContainsValidObject(){
            // A non-growing pool with nothing free reports false here, even though GetPooledObject
            // would still reuse an instance in use.
            return freeQueue.Count>0||willGrow;
        }

        //获取实例
        public GameObject GetPooledObject()
        {
            GameObject instance = null;
            bool isActive = false;
            if (freeQueue.Count == 0)
            {
                if (willGrow)
                {
                    AddInstance();
                }
                else
                {
                    // Without growth, the oldest handed-out instance is taken back and restarted.
                    // Null comes back only when the config has no instances at all.
                    if(activeQueue.Count>0){
                        isActive = true;
                        instance = activeQueue[0];
                        activeQueue.Remove(instance);
                    }
                    else{
                        return null;
                    }
                }
            }
            
            if(!isActive)
                instance = freeQueue.Dequeue();
            
            // Moves the instance from the pool node to the scene root; with false, its local
            // values become its world ones.
            instance.transform.SetParent(null, false);
            instance.SetActive(true);
            var pooledObject = instance.GetComponent<IPooledObject>();
            if (pooledObject != null)
            {
                // Runs for both fresh and reclaimed instances, so a ParticleDestroyer, for
                // example, restarts its timer.
                pooledObject.InitInstance();
            }
            // Add appends, which keeps index 0 the oldest instance in use, the one reclaimed
            // above.
            activeQueue.Add(instance);
            return instance;
        }

        //将实例返回对象池
        public void SetPooledObject(GameObject instance)
        {
            // The queue is searched linearly, so a repeated return does not park the same object
            // twice.
            if (freeQueue.Contains(instance))
            {
                return;
            }
            // A poolCapacity of zero means no cap. Past the cap the instance is destroyed instead
            // of parked, and the pool forgets it.
            if (poolCapacity != 0 && freeQueue.Count >= poolCapacity)
            {
                activeQueue.Remove(instance);
                owner.instanceDictionary.Remove(instance);
                GameObject.Destroy(instance);
                return;
            }
            instance.SetActive(false);
            instance.transform.SetParent(parentNode, false);
            instance.transform.localPosition = Vector3.zero;
            var pooledObject = instance.GetComponent<IPooledObject>();
            if (pooledObject != null)
            {
                // Gives the component its way back to this pool, which ParticleDestroyer uses
                // through SetFreeObject.
                pooledObject.Pool = owner;
            }
            activeQueue.Remove(instance);
            freeQueue.Enqueue(instance);
        }

        
    }
    
    //预设的Prefab配置列表
    public List<PrefabConfig> prefabConfigList;
    //预制缓存节点，主要用于存放所有预制体的空节点，这些节点是预制体最终的父节点
    public Transform freeNode;
    //动态创建添加池个数
    public int autoRegisterCount = 3;
    //待销毁的实例队列
    internal Queue<GameObject> releaseQueue = new Queue<GameObject>();
    //实例对应的Prefab配置
    private Dictionary<GameObject, PrefabConfig> instanceDictionary = new Dictionary<GameObject, PrefabConfig>();
    //对应的Prefab类型
    private Dictionary<GameObject, PrefabConfig> prefabDictionary = new Dictionary<GameObject, PrefabConfig>();

    public Dictionary<GameObject,PrefabConfig> PrefabDictionary{
        get {
            return prefabDictionary;
        }
    }
    /// <summary>
    /// Dictionary.Add throws if prefabConfigList lists the same prefab twice.
    /// </summary>
    void Awake() {
        foreach (PrefabConfig config in prefabConfigList)
        {
            config.owner = this;
            prefabDictionary.Add(config.prefab, config);
            // Each prefab gets its own empty child of freeNode, named after the prefab, to hold
            // its free instances.
            GameObject prefabNode = new GameObject(config.prefab.name);
            prefabNode.transform.SetParent(this.freeNode, false);
            prefabNode.transform.localPosition = Vector3.zero;
            config.parentNode = prefabNode.transform;

            config.Preload();
        }
    }

    void Update() {
        UpdateReleaseQueue();
    }

    void UpdateReleaseQueue() {
        // At most one Destroy per frame, so 20 queued instances take 20 frames to go.
        if (releaseQueue.Count == 0)
        {
            return;
        }
        var instance = releaseQueue.Dequeue();
        UnityEngine.Object.Destroy(instance);
    }

    //注册池
    public void RegisterPrefab(GameObject prefab, int preloadNumber, bool willGrow, int capacity) {
        // A prefab already registered keeps its first settings, and the new arguments are ignored.
        if (prefabDictionary.ContainsKey(prefab))
        {
            return;
        }
        // The initializer runs after the constructor, so these values replace the 20/true
        // defaults.
        PrefabConfig config = new PrefabConfig {
            prefab = prefab,
            preloadNumber = preloadNumber,
            willGrow = willGrow,
            owner = this,
            poolCapacity = capacity
        };

        prefabDictionary.Add(config.prefab, config);
        GameObject prefabNode = new GameObject(config.prefab.name);
        prefabNode.transform.SetParent(this.freeNode, false);
        prefabNode.transform.localPosition = Vector3.zero;
        config.parentNode = prefabNode.transform;

        config.Preload();
    }
    
    //判断对应prefab是否注册
    public bool CheckPrefabInPool(GameObject prefab) {
        return prefabDictionary.ContainsKey(prefab);
    }
    
    //判断对应prefab是否还存在可用对象
    public bool CheckPrefabHasValidObject(GameObject prefab){
        if (!CheckPrefabInPool(prefab))
        {
            return false;
        }
        return prefabDictionary[prefab].ContainsValidObject();
    }

    //获取对应prefab的初始对象数
    public int GetPreloadNumber(GameObject prefab) {
        PrefabConfig config;
        if (!prefabDictionary.TryGetValue(prefab, out config)) {
            return 0;
        }
        return config.preloadNumber;
    }

    //获取实例
    public GameObject GetFreeObject(GameObject prefab)
    {
        PrefabConfig config;
        // An unregistered prefab is instantiated outside the pool and not tracked. When it comes
        // back through SetFreeObject it is destroyed.
        if (!prefabDictionary.TryGetValue(prefab, out config)) {
            var instance = Instantiate<GameObject>(prefab);
            instance.SetActive(true);
            var pooledObject = instance.GetComponent<IPooledObject>();
            if (pooledObject != null)
            {
                pooledObject.InitInstance();
            }
            
            return instance;
        }
        // Can return null when a non-growing pool has no instances left.
        return config.GetPooledObject();
    }

    public void SetFreeObject(GameObject instance) {
        PrefabConfig config;
        // Objects the pool does not own are destroyed instead of parked.
        if (!instanceDictionary.TryGetValue(instance, out config)) {
            Destroy(instance);
            return;
        }
        config.SetPooledObject(instance);
    }

    /// <summary>
    /// Unregisters the prefab after queuing its free instances and free node for destruction, so the
    /// next request for it is instantiated outside the pool and instances in use are destroyed when
    /// returned.
    /// </summary>
    public void ReleaseInstance(GameObject prefab) {
        PrefabConfig config;
        if (!prefabDictionary.TryGetValue(prefab, out config)) {
            return;
        }
        // The free queue is read here before ReleaseAllInstance empties it.
        foreach (var item in config.freeQueue)
        {
            instanceDictionary.Remove(item);
        }
        foreach (var item in config.activeQueue)
        {
            instanceDictionary.Remove(item);
        }
        config.ReleaseAllInstance();
        // Instances in use were moved off this node when handed out, so destroying the node leaves
        // them alive.
        releaseQueue.Enqueue(config.parentNode.gameObject);
        prefabDictionary.Remove(prefab);
    }

    /// <summary>
    /// Iterates per instance, so a config is released once per instance it owns. Repeated calls are
    /// harmless since the free queue is emptied on the first. Every prefab is unregistered, so
    /// instances in use are destroyed when returned.
    /// </summary>
    public void ReleaseAllInstance() {
        foreach (var item in instanceDictionary)
        {
            item.Value.ReleaseAllInstance();
        }
        instanceDictionary.Clear();
        prefabDictionary.Clear();
        prefabConfigList.Clear();
    }
}
