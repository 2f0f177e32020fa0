// Stand-in of the Facebook SDK for Unity for running the game headless; not the SDK. Init completes on a later frame.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public static class FB
    {
        static bool initialized;

        public static bool IsInitialized => initialized;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            EngineHost.Print("[Facebook] Init");
            EngineHost.Later(() =>
            {
                initialized = true;
                EngineHost.Print("[Facebook] initialized");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            EngineHost.Print("[Facebook] ActivateApp" + (initialized ? "" : " (not initialized)"));
        }
    }
}
