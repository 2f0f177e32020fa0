/*
 * Keeps one leaderboard manager alive across scenes and wraps Google Play Games. If the user is
 * already authenticated, showLeaderBoard reports CurrentLevel minus one and opens the leaderboard
 * UI. Otherwise it activates the Play Games platform and authenticates, and ProcessAuthentication
 * calls showLeaderBoard again on success. ReportScore uses the Android leaderboard id.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderBoardManager : MonoBehaviour
{
    public static LeaderBoardManager Instance;
    bool initializationSuccessFull;

    string iOSLeaderBoardId = "YOUR_IOS_LEADERBOARD_ID";
    string AndroidLeaderboard = "YOUR_ANDROID_LEADERBOARD_ID";

    private void Awake()
    {


        // The first instance to wake becomes Instance, and later copies destroy their own
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            initializationSuccessFull = true;
            showLeaderBoard();
        }
    }

    public void ReportScore(long score)
    {
        if (initializationSuccessFull)
        {
            string leaderboardID = AndroidLeaderboard;
            Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
            // The result callback is empty, so a failed report goes unnoticed.
            Social.ReportScore(score, leaderboardID, (bool success) =>
            {
            });
        }
    }

    public void showLeaderBoard()
    {
        
        if (initializationSuccessFull)
        {
            // CurrentLevel 5 reports 4. A level of 1, or a missing key, gives 0 or less, so no
            // score is sent.
            long reportScore = PlayerPrefs.GetInt("CurrentLevel") - 1;
            if (reportScore > 0)
            {
                ReportScore(reportScore);
            }
            Social.ShowLeaderboardUI();
        }
        else
        {
            // just in case if login failed
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();

            // Authenticate local user
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        
    }
}
