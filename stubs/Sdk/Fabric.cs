// Stand-in of the Fabric runtime with Crashlytics for running the game headless; not the SDK. It prints what it is sent.
using UnityEngine;

namespace Fabric.Runtime
{
    public class Fabric
    {
        public static void Initialize()
        {
            EngineHost.Print("[Crashlytics] Fabric Initialize");
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
    }
}
