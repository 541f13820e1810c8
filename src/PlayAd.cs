/*
 * Initializes the ads service on start and, on request, shows a rewarded video when one is ready,
 * logging the outcome in HandleAdResult.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class PlayAd : MonoBehaviour
{
    void Start()
    {
        Advertisement.Initialize("YOUR_GAME_ID");
    }

    public void ShowAd()
    {
        // If no ad is ready, only a log line is written and the callback never runs.
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleAdResult;

            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("No");
        }
    }
    
    void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Revive");
                break;
            case ShowResult.Skipped:
                Debug.Log("Skipped");
                break;
            case ShowResult.Failed:
                Debug.Log("Failed");
                break;
        }
    }
}
