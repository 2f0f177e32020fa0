// Test helpers: each test boots the start's scenes on a fresh save and plays typed events.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    // A fresh save (memory only), seed 1, online, consent not applying, starting at scene 0.
    protected static void Boot(bool offline = false, bool consent = false, string remoteConfig = null, int scene = 0)
    {
        Game.Boot(new Settings { Offline = offline, ConsentApplies = consent, RemoteConfigFile = remoteConfig, Scene = scene });
    }

    // Boots and waits until the game scene is past its splash; prefs set before the game scene loads.
    protected static void ToGame(params (string key, int value)[] prefs)
    {
        Boot();
        foreach (var (key, value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Do("wait 7.5");
    }

    protected static void Do(params string[] events)
    {
        foreach (string e in events)
        {
            Game.Do(e);
        }
    }

    protected static bool Printed(string text)
    {
        return EngineHost.Output.Any(line => line.Contains(text));
    }

    protected static bool Shown(string name)
    {
        return EngineHost.Find(name) != null;
    }

    protected static T Get<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }
}
