// The start: the host settings, booting the scenes on the engine stand-in, and the typed events
// that play them. The tests boot and play through the same code.
using System;
using System.Globalization;
using Firebase.RemoteConfig;
using UnityEngine;

public class Settings
{
    /// <summary>
    /// Path of the PlayerPrefs file, which Boot gives to EngineHost.PrefsFile; Parse sets it to
    /// player.save when neither the flag nor GAME_SAVE is given.
    /// </summary>
    public string SaveFile;
    /// <summary>
    /// Width and Height keep these defaults only when no screen setting is given; Parse always
    /// assigns SaveFile, Offline, ConsentApplies, RemoteConfigFile, Seed and Scene.
    /// </summary>
    public int Width = 1080;
    public int Height = 1920;
    public bool Offline;
    public bool ConsentApplies;
    public string RemoteConfigFile;
    public string Version = "1.0";
    public int Seed = 1;
    /// <summary>
    /// Index of the scene Boot starts: 0, 1 or 2, as Scenes.Register numbers them.
    /// </summary>
    public int Scene;

    // Each setting comes from the command line (--save FILE) or the environment (GAME_SAVE).
    public static Settings Parse(string[] args)
    {
        Settings s = new Settings();
        s.SaveFile = Read(args, "save") ?? "player.save";
        string screen = Read(args, "screen");
        if (screen != null)
        {
            // "720x1280" gives "720" and "1280"; a value without an x leaves one part, so size[1]
            // throws IndexOutOfRangeException.
            string[] size = screen.Split('x');
            s.Width = int.Parse(size[0]);
            s.Height = int.Parse(size[1]);
        }
        // A bare flag reads as "1", so --offline alone turns this on, while any other value leaves
        // it off.
        s.Offline = Read(args, "offline") == "1";
        s.ConsentApplies = Read(args, "consent") == "1";
        s.RemoteConfigFile = Read(args, "remote-config");
        s.Version = Read(args, "version") ?? s.Version;
        s.Seed = int.Parse(Read(args, "seed") ?? "1");
        s.Scene = int.Parse(Read(args, "scene") ?? "0");
        return s;
    }

    static string Read(string[] args, string name)
    {
        // Array.IndexOf finds the first "--name". The argument after it is the value unless it is
        // missing or starts with "--", and then the flag counts as "1".
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0)
        {
            return i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[i + 1] : "1";
        }
        // The environment is read only when the flag is absent: "remote-config" becomes
        // GAME_REMOTE_CONFIG, and an unset variable gives null.
        return Environment.GetEnvironmentVariable("GAME_" + name.ToUpperInvariant().Replace('-', '_'));
    }
}

public static class Game
{
    public static void Boot(Settings s)
    {
        // The host is reset first, and each setting is copied into the engine and SDK statics
        // before Start runs. Scenes are registered just before Start builds scene s.Scene.
        EngineHost.Reset(typeof(GameManager).Assembly, typeof(MaxSdk).Assembly);
        EngineHost.PrefsFile = s.SaveFile;
        Screen.width = s.Width;
        Screen.height = s.Height;
        // Offline maps to NotReachable; otherwise the network reads as reachable over LAN.
        Application.internetReachability = s.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.version = s.Version;
        MaxSdk.ConsentApplies = s.ConsentApplies;
        FirebaseRemoteConfig.ConfigFile = s.RemoteConfigFile;
        UnityEngine.Random.InitState(s.Seed);
        Scenes.Register();
        EngineHost.Start(s.Scene);
    }

    // One typed event: wait S, hold S, click NAME, drag NAME DX, key NAME, pause S, screen.
    public static void Do(string line)
    {
        // Splits into at most two parts, the event word and the rest, and trims the rest so stray
        // spaces don't reach the parsers. Blank lines and lines starting with # do nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                EngineHost.Run(Seconds(arg));
                break;
            case "hold":
                // "hold 1.5" presses on the object named GameCanvas, runs 1.5 seconds, then
                // releases it.
                EngineHost.PointerDown("GameCanvas");
                EngineHost.Run(Seconds(arg));
                EngineHost.PointerUp("GameCanvas");
                break;
            case "click":
                EngineHost.Click(arg);
                break;
            case "drag":
                // The last space separates name from offset, so "drag Car Button 0.5" drags "Car
                // Button" by 0.5. With no space, Substring(0, -1) throws
                // ArgumentOutOfRangeException.
                int space = arg.LastIndexOf(' ');
                EngineHost.Drag(arg.Substring(0, space), Seconds(arg.Substring(space + 1)));
                break;
            case "key":
                // Enum.Parse matches KeyCode names case-sensitively, as in "key Escape". An
                // unknown name throws ArgumentException, and 0.02 seconds run after the key.
                EngineHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                EngineHost.Run(0.02f);
                break;
            case "pause":
                EngineHost.Pause(Seconds(arg));
                break;
            case "screen":
                EngineHost.Print(EngineHost.DumpScreen());
                break;
            default:
                throw new InvalidOperationException("unknown event: " + line);
        }
    }

    static float Seconds(string value)
    {
        // The invariant culture makes "0.5" parse the same under every locale.
        return float.Parse(value, CultureInfo.InvariantCulture);
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        Game.Boot(Settings.Parse(args));
        string line;
        // Quit is checked before each read, and the loop also ends when input runs out.
        while (!EngineHost.Quit && (line = Console.ReadLine()) != null)
        {
            // Each line is echoed with "> " before it runs, so the output shows every event next
            // to what it printed.
            EngineHost.Print("> " + line);
            try
            {
                Game.Do(line);
            }
            catch (InvalidOperationException e)
            {
                EngineHost.Print("error: " + e.Message);
            }
        }
        PlayerPrefs.Save();
        return 0;
    }
}
