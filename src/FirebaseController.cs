/*
 * Singleton that checks Firebase dependencies, optionally after a half-second delay. If they are
 * available, it marks itself initialized, caches the required remote config component in a static
 * field and raises a static event. A separate public method lets other code raise the
 * remote-config-ready event.
 */
using System;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;

[RequireComponent(typeof(RemoteConfig))]
public class FirebaseController : Singleton<FirebaseController>
{
    [HideInInspector]
    public bool isFirebaseInitialized;
    [HideInInspector]
    public bool isInitializedCalled;

    public static event Action OnFirebaseInitialized;
    public static event Action OnFirebaseRemoteConfigServiceReady;
    public static RemoteConfig remoteConfig;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    // Start is called before the first frame update
    void Start()
    {
        isInitializedCalled = true;
    }

    public void EnableFireBaseOnDelay()
    {
        // Invoke calls the method by name, so renaming InitializeFirebase silently breaks the
        // delayed start.
        Invoke("InitializeFirebase", 0.5f);
    }

    public void InitializeFirebase()
    {
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                isFirebaseInitialized = true;
                // Remote config stays null until the dependency check reports Available.
                remoteConfig = GetComponent<RemoteConfig>();
                OnFirebaseInitialized?.Invoke();
            }
            else
            {
                Debug.Log("Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    public void OnFirebaseRemoteConfigServiceReadyStatus()
    {
        OnFirebaseRemoteConfigServiceReady?.Invoke();
    }
}
