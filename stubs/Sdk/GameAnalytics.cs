// Stand-in of the GameAnalytics SDK for running the game headless; not the SDK. It prints what it is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
            EngineHost.Print("[GameAnalytics] Initialize");
        }

        public static void EndSession()
        {
            EngineHost.Print("[GameAnalytics] EndSession");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            EngineHost.Print("[GameAnalytics] ProgressionEvent " + progressionStatus + " " + progression01 + " " + progression02);
        }

        public static void NewDesignEvent(string eventName)
        {
            EngineHost.Print("[GameAnalytics] DesignEvent " + eventName);
        }
    }
}
