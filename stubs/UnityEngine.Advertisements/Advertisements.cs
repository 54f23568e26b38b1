// Stand-in for Unity Ads: initializing makes ads ready; showing one counts it, prints "[Ad] shown" and reports it finished once it has been on screen for Length seconds.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        /// <summary>Host-facing: how many ads have been shown since the last Reset.</summary>
        public static int ShownCount { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady() { return isInitialized; }

        public static void Show(ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;
            if (!isInitialized)
            {
                callback?.Invoke(ShowResult.Failed);
                return;
            }
            ShownCount++;
            if (EngineHost.LogToConsole) Console.WriteLine("[Ad] shown");
            AdScreen screen = new GameObject("[Ad]").AddComponent<AdScreen>();
            screen.end = Time.unscaledTime + Length;
            screen.callback = callback;
        }

        /// <summary>Host-facing: how long an ad stays on screen, in unscaled seconds.</summary>
        public static float Length = 3f;

        /// <summary>The ad on screen: it reports finished once it has lasted Length.</summary>
        class AdScreen : MonoBehaviour
        {
            internal float end;
            internal Action<ShowResult> callback;

            void Awake() { DontDestroyOnLoad(gameObject); }

            void Update()
            {
                if (Time.unscaledTime < end) return;
                Destroy(gameObject);
                callback?.Invoke(ShowResult.Finished);
            }
        }

        /// <summary>Host-facing: back to not initialized, no ad shown.</summary>
        public static void Reset()
        {
            isInitialized = false;
            ShownCount = 0;
        }
    }
}
