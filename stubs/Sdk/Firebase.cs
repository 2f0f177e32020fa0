// Stand-in of the Firebase SDK (app and Remote Config) for running the game headless; not the SDK.
// Remote Config reads its server values from the JSON file FirebaseRemoteConfig.ConfigFile: a flat object of key -> string/number/bool.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableDisabled, UnavailableInvalid, UnavailableMissing, UnavailablePermission, UnavailableUpdaterequired, UnavailableUpdating, UnavailableOther }

    public sealed class FirebaseApp
    {
        /// <summary>
        /// The result is always Available and ready at once, while the real SDK checks Google Play
        /// services on the device and can report one of the unavailable statuses.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            EngineHost.Print("[Firebase] CheckAndFixDependenciesAsync: " + DependencyStatus.Available);
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public sealed class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue => text ?? "";
        public long LongValue => long.TryParse(StringValue.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : (long)DoubleValue;
        public double DoubleValue => double.TryParse(StringValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

        public bool BooleanValue
        {
            get
            {
                switch (StringValue.Trim().ToLowerInvariant())
                {
                    case "true": case "1": case "yes": case "on":
                        return true;
                    default:
                        return false;
                }
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        public static string ConfigFile;
        static Dictionary<string, string> defaults;
        static Dictionary<string, string> fetched;
        static Dictionary<string, string> active;
        static ConfigInfo info;

        public static ConfigInfo Info => info ??= new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults = new Dictionary<string, string>();
            if (values != null)
            {
                foreach (var pair in values)
                {
                    defaults[pair.Key] = Text(pair.Value);
                }
            }
            EngineHost.Print("[Firebase] RemoteConfig SetDefaults: " + defaults.Count + " keys");
        }

        /// <summary>
        /// The cache expiration is only printed: every call rereads ConfigFile, while the real SDK
        /// skips the server until cached values are older than this span.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            var values = Read(ConfigFile);
            if (values == null)
            {
                Info.LastFetchStatus = LastFetchStatus.Failure;
                EngineHost.Print("[Firebase] RemoteConfig FetchAsync (cache " + cacheExpiration + ") from " + (ConfigFile ?? "no file") + ": Failure");
            }
            else
            {
                fetched = values;
                Info.LastFetchStatus = LastFetchStatus.Success;
                EngineHost.Print("[Firebase] RemoteConfig FetchAsync (cache " + cacheExpiration + ") from " + ConfigFile + ": Success, " + values.Count + " values");
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null)
            {
                EngineHost.Print("[Firebase] RemoteConfig ActivateFetched: nothing new to activate");
                return false;
            }
            active = fetched;
            fetched = null;
            EngineHost.Print("[Firebase] RemoteConfig ActivateFetched: " + active.Count + " values active");
            return true;
        }

        public static IEnumerable<string> Keys
        {
            get
            {
                var keys = new List<string>();
                if (defaults != null) keys.AddRange(defaults.Keys);
                if (active != null)
                {
                    foreach (var key in active.Keys)
                    {
                        if (defaults == null || !defaults.ContainsKey(key)) keys.Add(key);
                    }
                }
                return keys;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            string text;
            if (key != null && active != null && active.TryGetValue(key, out text)) return new ConfigValue(text);
            if (key != null && defaults != null && defaults.TryGetValue(key, out text)) return new ConfigValue(text);
            return new ConfigValue("");
        }

        static Dictionary<string, string> Read(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            try
            {
                using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object) return null;
                    var values = new Dictionary<string, string>();
                    foreach (var property in doc.RootElement.EnumerateObject())
                    {
                        var v = property.Value;
                        values[property.Name] = v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.True ? "true" : v.ValueKind == JsonValueKind.False ? "false" : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
                    }
                    return values;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is ArgumentException || e is NotSupportedException)
            {
                return null;
            }
        }

        static string Text(object value)
        {
            if (value == null) return "";
            if (value is bool b) return b ? "true" : "false";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
