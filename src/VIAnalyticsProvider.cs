/*
 * Analytics provider that turns event objects into a name plus string arguments and passes them to
 * the WBServiceProvider singleton; SendStandardEvent does nothing.
 */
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

    public void SendEvent(object e)
    {
        if (EnableDebug)
        {
            Debug.LogFormat("SendUnityEvent. event={0}", e.ToJson());
        }

        var eventType = e.GetType();
        Dictionary<string, string> args = null;
        string eventName = null;

        // Enum and string events are sent by their text with null arguments; any other object is
        // named by its type and sends each public instance field as a name/value string pair.
        if (eventType.IsEnum || eventType == typeof(string))
        {
            eventName = e.ToString();
        }
        else
        {
            eventName = eventType.Name;
            args = new Dictionary<string, string>();
            var fields = eventType.GetFields(BindingFlags.Instance | BindingFlags.Public);

            foreach (var field in fields)
            {
                var fieldType = field.FieldType;
                var name = field.Name;
                // Convert.ToString already yields an enum's member name, so the enum branch below
                // leaves the value unchanged.
                var value = System.Convert.ToString(field.GetValue(e));

                if (fieldType.IsEnum)
                {
                    value = value.ToString();
                }

                args.Add(name, value);
            }
        }

        serviceProvider.SendEvent(eventName, args);
    }

    public void SendStandardEvent(object e)
    {

    }
}
