/*
 * Singleton MonoBehaviour that checks analytics events and forwards them to an analytics provider.
 * SendEvent and SendStandardEvent pass an object straight on after a type check. PostEvent only
 * queues the newest object of each runtime type until SendAll serializes each one, compares it
 * with the JSON cached for that type, and sends only new or changed events. The instance lives on
 * a GameObject kept across scene loads and is created on demand when none exists.
 */
using Gravity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {

    public bool enableDebug;

    public AnalyticsProviderType providerType = AnalyticsProviderType.VIGame;

    private IAnalyticsProvider currentProvider;
    private Dictionary<Type, object> eventDictionary;
    private Dictionary<Type, string> cachedDictionary;

    private static AnalyticsManager instance;
    public static AnalyticsManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = CreateInstance();
            }

            return instance;
        }
    }

    private static AnalyticsManager CreateInstance()
    {
        var go = new GameObject("AnalyticsManager");
        var ret = go.AddComponent<AnalyticsManager>();
        return ret;
    }

    void Awake () 
    {
        // The provider copies enableDebug once here, so changing the field later does not reach
        // it.
        CreateProvider();

        eventDictionary = new Dictionary<Type, object>();
        cachedDictionary = new Dictionary<Type, string>();
        DontDestroyOnLoad(gameObject);
    }

    void OnDisable()
    {
        // Clearing the reference makes the next Instance read build a fresh GameObject.
        instance = null;
    }

    void CreateProvider()
    {
        currentProvider = new VIAnalyticsProvider();
        currentProvider.EnableDebug = enableDebug;
    }

    private bool CheckEventType(Type type)
    {
        // Primitives are also value types, so this test has to come before the IsValueType test;
        // an int, float or bool is rejected, while a struct, enum, string or class passes.
        if (type.IsPrimitive)
        {
            return false;
        }

        if (type.IsEnum || type == typeof(string))
        {
            return true;
        }

        if (type.IsValueType || type.IsClass)
        {
            return true;
        }

        return false;
    }

    public void PostEvent(object e)
    {
        if(e == null)
        {
            Debug.LogWarning("event is null");
            return;
        }

        var type = e.GetType();

        // A later event of the same type overwrites the queued one before SendAll runs.
        eventDictionary[type] = e;
    }

    public void SendStandardEvent(object e)
    {
        if (e == null)
        {
            Debug.LogWarning("event is null");
            return;
        }

        var type = e.GetType();

        if (!CheckEventType(type))
        {
            Debug.LogErrorFormat("Invalid event type {0}", type);
            return;
        }

        currentProvider.SendStandardEvent(e);
    }

    public void SendEvent(object e)
    {
        if (e == null)
        {
            Debug.LogWarning("event is null");
            return;
        }

        var type = e.GetType();

        if (!CheckEventType(type))
        {
            Debug.LogErrorFormat("Invalid event type {0}", type);
            return;
        }

        currentProvider.SendEvent(e);
    }

    public void SendAll()
    {
        foreach (var kv in eventDictionary)
        {
            var type = kv.Key;
            var e = kv.Value;
            var newJson = e.ToJson();

            var needSend = false;
            string oldJson;

            if(!cachedDictionary.TryGetValue(type, out oldJson))
            {
                needSend = true;
            }
            else if(newJson != oldJson)
            {
                needSend = true;
            }
            
            // The cache is updated even when nothing is sent, and it is never cleared, so an
            // identical event posted later is skipped.
            cachedDictionary[type] = newJson;

            if(needSend)
            {
                SendEvent(e);
            }
        }

        eventDictionary.Clear();
    }
}
