using Gravity;
using Gravity.Platform.Android;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class VIAnalyticsProvider : IAnalyticsProvider
{
    private bool enableDebug;

    private WBServiceProvider serviceProvider;

    public VIAnalyticsProvider()
    {
        serviceProvider = WBServiceProvider.Instance;
    }

    public bool EnableDebug { get; set; }

    public void SendEvent(object obj)
    {
        if (EnableDebug)
        {
            Debug.LogFormat("SendUnityEvent. event={0}", obj.ToJson());
        }

        var objType = obj.GetType();
        Dictionary<string, string> args = null;
        string eventName = null;

        // An enum or string becomes the event name and sends no arguments.
        if (objType.IsEnum || objType == typeof(string))
        {
            eventName = obj.ToString();
        }
        else
        {
            // Other objects send their type name with each public instance field as a name/value
            // string. Properties and non-public fields are left out.
            eventName = objType.Name;
            args = new Dictionary<string, string>();
            var fields = objType.GetFields((BindingFlags.Instance | BindingFlags.Public));

            foreach (var field in fields)
            {
                var fieldType = field.FieldType;
                var name = field.Name;
                var value = System.Convert.ToString(field.GetValue(obj));

                if (fieldType.IsEnum)
                {
                    value = value.ToString();
                }

                args.Add(name, value);
            }
        }

        serviceProvider.SendEvent(eventName, args);
    }

    /// <summary>
    /// Standard events are dropped by this provider.
    /// </summary>
    public void SendStandardEvent(object obj)
    {

    }
}
