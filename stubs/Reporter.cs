// Stand-in for the Reporter in-game log viewer plug-in: it keeps the count of each kind of log
// message, and OnGUIDraw puts the viewer's summary line in `text` (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    private readonly Dictionary<LogType, int> counts = new Dictionary<LogType, int>();

    /// <summary>What the viewer showed at its last draw.</summary>
    public string text { get; private set; }

    void OnEnable()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        int count;
        counts.TryGetValue(type, out count);
        counts[type] = count + 1;
    }

    public void OnGUIDraw()
    {
        int logs, warnings, errors, exceptions;
        counts.TryGetValue(LogType.Log, out logs);
        counts.TryGetValue(LogType.Warning, out warnings);
        counts.TryGetValue(LogType.Error, out errors);
        counts.TryGetValue(LogType.Exception, out exceptions);
        text = string.Format("logs {0}, warnings {1}, errors {2}", logs, warnings, errors + exceptions);
    }
}
