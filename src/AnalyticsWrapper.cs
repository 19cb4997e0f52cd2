/*
 * Sends Unity Analytics custom events and keeps a per-event parameter buffer across calls, so each
 * send carries the latest value for every parameter name seen so far for that event, up to 10
 * names. Init runs on load: it creates the buffer map and subscribes to scene changes, which feed
 * LevelName and FormatEventWithPrefix. Each send result goes through CheckEventResult, which logs
 * non-Ok outcomes through MagicDebug. The rate-limit and unsupported-platform errors are logged
 * only once, using static flags that are never reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Magic.Helpers;

/// <summary>
/// One named event parameter, with its value boxed as object, passed to SendEvent.
/// </summary>
public class AnalyticsData
{
    public string name;
    public object value;

    public AnalyticsData(string eventName, object eventValue)
    {
        name = eventName;
        value = eventValue;
    }

}
public static class AnalyticsWrapper
{
    const int MaxCustomEventParam = 10;
    /// <summary>
    /// Maps an event name to its parameter dictionary. Entries are never cleared, so a parameter
    /// sent once stays in every later send of that event with data.
    /// </summary>
    static Dictionary<string, Dictionary<string, object>> buffers;

    /// <summary>
    /// Stays null until the first activeSceneChanged after Init.
    /// </summary>
    static string currentScene;
    /// <summary>
    /// Set on the first TooManyRequests result so later ones are not logged again.
    /// </summary>
    static bool maxEventReached;
    /// <summary>
    /// Set on the first UnsupportedPlatform result so later ones are not logged again.
    /// </summary>
    static bool invalidPlatform;

    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        buffers = new Dictionary<string, Dictionary<string, object>>();
        UnityEngine.SceneManagement.SceneManager.activeSceneChanged += OnSceneChanged;
    }

    static void OnSceneChanged(Scene oldScene, Scene newScene)
    {
        currentScene = newScene.name;
    }

    public static string LevelName
    {
        get
        {
            return currentScene;
        }
    }

    public static void SendEvent(string eventName, params AnalyticsData[] data)
    {
        Dictionary<string, object> buffer = null;

        // With no data, buffer stays null and CustomEvent gets no parameters, even if earlier
        // calls filled a buffer for this event.
        if (data != null && data.Length > 0)
        {
            if (!buffers.TryGetValue(eventName, out buffer))
            {
                buffer = new Dictionary<string, object>();
                buffers.Add(eventName, buffer);
            }

            // At most the first 10 parameters of a call are written, and the buffer never holds
            // more than 10 names; extras are dropped silently.
            for (int i = 0; i < data.Length && i < MaxCustomEventParam; i++)
            {
                // A name already in the buffer can be overwritten even when the buffer holds 10
                // names, because only new names are refused.
                if (buffer.Count < MaxCustomEventParam || buffer.ContainsKey(data[i].name))
                    buffer[data[i].name] = data[i].value;
            }
        }

        CheckEventResult(Analytics.CustomEvent(eventName, buffer), eventName);
    }

    /// <summary>
    /// Builds "&lt;scene&gt;.&lt;event&gt;". For example, in scene "Forest", "jump" becomes
    /// "Forest.jump". Before any scene change it gives "Unknown.jump".
    /// </summary>
    public static string FormatEventWithPrefix(string eventName)
    {
        string level = LevelName;

        if (String.IsNullOrEmpty(level))
            level = "Unknown";

        return level + "." + eventName;
    }

    static void CheckEventResult(AnalyticsResult result, string name)
    {
        switch (result)
        {
            case AnalyticsResult.NotInitialized:
                MagicDebug.DebugLogError("SDK not initialized.");
                break;
            case AnalyticsResult.AnalyticsDisabled:
                MagicDebug.DebugLogError("analytics disabled.");
                break;
            case AnalyticsResult.TooManyItems:
                MagicDebug.DebugLogError("Too many events types.");
                break;
            case AnalyticsResult.SizeLimitReached:
                MagicDebug.DebugLogError("Event data for '" + name + "' too big.");
                break;
            case AnalyticsResult.TooManyRequests:
                if (!maxEventReached)
                {
                    maxEventReached = true;
                    MagicDebug.DebugLogError("Too many events sent.");
                }
                break;
            case AnalyticsResult.InvalidData:
                MagicDebug.DebugLogError("Wrong data for event '" + name + "'.");
                break;
            case AnalyticsResult.UnsupportedPlatform:
                if (!invalidPlatform)
                {
                    invalidPlatform = true;
                    MagicDebug.DebugLogError("Platform '" + Application.platform.ToString() + "'is not supported");
                }
                break;
            case AnalyticsResult.Ok:
                break;
            // Any AnalyticsResult value not listed above throws.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
