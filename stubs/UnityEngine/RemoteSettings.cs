// Stand-in for Unity's RemoteSettings (remote config): no server here, so every value is the given default.
using System;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        // Raised once, after the first frame's Start calls, as a fetch that brought nothing new.
        public static event Action<bool, bool, int> Completed;

        // No server, so never raised.
        public static event Action Updated
        {
            add { }
            remove { }
        }

        public static string GetString(string key, string defaultValue = "") => defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => defaultValue;

        internal static void RaiseCompleted() => Completed?.Invoke(false, false, 0);

        internal static void Clear()
        {
            Completed = null;
        }
    }
}
