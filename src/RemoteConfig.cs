using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    [HideInInspector]
    public bool isSeviceReady = false;

    private List<string> allKeys = new List<string>();
    private TimeSpan DataFetchTimeSpan = new TimeSpan(2, 0, 0);

    private void OnEnable()
    {
        FirebaseController.OnFirebaseInitialized += OnFirebaseInitializedEvent;
    }

    private void OnDisable()
    {
        FirebaseController.OnFirebaseInitialized -= OnFirebaseInitializedEvent;
    }

    private void OnFirebaseInitializedEvent()
    {
        InitializeRemoteConfig();
    }

    // Initialize Earliar remotely set values in case the fetch fails
    private void InitializeRemoteConfig()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();

        // These are the values that are used if we haven't fetched data from the server
        // yet, or if we ask for values that the server doesn't have:

        FirebaseRemoteConfig.SetDefaults(defaults);

        FetchDataAsync();
    }


    // Start a fetch request.
    // FetchAsync only fetches new data if the current data is older than the provided
    // timespan.  Otherwise it assumes the data is "recent enough", and does nothing.
    // By default the timespan is 12 hours, and for production apps, this is a good timeframe.
    // For this example, we use 2 hours so that data fetched immediately after a publish action are again fetched from the service.
    public Task FetchDataAsync()
    {
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(DataFetchTimeSpan);
        return fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        ConfigInfo info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                {
                    FirebaseRemoteConfig.ActivateFetched();

                    FetchAllKeys();

                    isSeviceReady = true;

                    Singleton<FirebaseController>.Instance.OnFirebaseRemoteConfigServiceReadyStatus();
                    break;
                }
            case LastFetchStatus.Failure:
                {
                    break;
                }
            case LastFetchStatus.Pending:
                {
                    break;
                }
        }
    }

    private void FetchAllKeys()
    {
        IEnumerable<string> keys = FirebaseRemoteConfig.Keys;
        List<string> fetchedKeys = new List<string>(allKeys);
        foreach (string key in keys)
        {
            fetchedKeys.Add(key);
        }
        allKeys = fetchedKeys;
    }


    public string GetString(string key, string defaultValue)
    {
        if (allKeys.Contains(key))
            return FirebaseRemoteConfig.GetValue(key).StringValue;
        else
            return defaultValue;
    }

    public long GetLong(string key, long defaultValue)
    {
        if (allKeys.Contains(key))
            return FirebaseRemoteConfig.GetValue(key).LongValue;
        else
            return defaultValue;
    }

    public bool GetBoolean(string key, bool defaultValue)
    {
        if (allKeys.Contains(key))
            return FirebaseRemoteConfig.GetValue(key).BooleanValue;
        else
            return defaultValue;
    }

    public double GetDouble(string key, double defaultValue)
    {
        if (allKeys.Contains(key))
            return FirebaseRemoteConfig.GetValue(key).DoubleValue;
        else
            return defaultValue;
    }
}
