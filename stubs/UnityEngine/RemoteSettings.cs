// Stand-in for Unity Remote Settings: values are the ones the host set, else the caller's default.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static event UpdatedEventHandler Updated;

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>Host-facing: stores a value as if the server had sent it, then raises Updated.</summary>
        public static void Set(string key, int value)
        {
            values[key] = value;
            Updated?.Invoke();
        }

        /// <summary>Host-facing: forgets every value set.</summary>
        public static void Reset() { values.Clear(); }
    }
}
