using System;
using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Logs through UnityEngine.Debug, so Application.logMessageReceived sees every message.
    /// </summary>
    public static class MagicDebug
    {
        public static void DebugLogError(string message)
        {
            Debug.LogError(message);
        }

        public static void DebugLogException(Exception exception)
        {
            Debug.LogException(exception);
        }

        /// <summary>
        /// Logs the message as an error when the given condition is true: callers pass the faulty
        /// case, e.g. Assert(time &lt; 0, "negative time").
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (condition)
            {
                Debug.LogError(message);
            }
        }
    }
}
