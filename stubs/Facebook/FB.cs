// Stand-in for the Facebook SDK's app events (Facebook.Unity): events are printed and kept, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        static readonly List<(string name, Dictionary<string, object> parameters)> logged = new List<(string, Dictionary<string, object>)>();

        static FB()
        {
            Engine.Resetting += () =>
            {
                IsInitialized = false;
                logged.Clear();
            };
        }

        public static bool IsInitialized { get; private set; }

        // Host side: every event logged so far, in order.
        public static IReadOnlyList<(string name, Dictionary<string, object> parameters)> LoggedEvents => logged;

        public static void Init(Action onInitComplete)
        {
            Engine.Post(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        /// <summary>
        /// Does nothing here, unlike the SDK, which logs an app activation.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// Parameters come second here; the SDK puts an optional valueToSum before them.
        /// </summary>
        public static void LogAppEvent(string logEvent, Dictionary<string, object> parameters = null)
        {
            parameters = parameters ?? new Dictionary<string, object>();
            logged.Add((logEvent, parameters));

            Debug.Log("[analytics] " + logEvent + string.Concat(parameters.Select(p => $" {p.Key}={p.Value}")));
        }

        public static class Mobile
        {
            public static void SetAutoLogAppEventsEnabled(bool autoLogAppEventsEnabled)
            {
            }
        }
    }
}
