/*
 * Holds references to every main-menu panel, so other menu scripts can show and hide them through
 * one static instance, and sets the panels' starting visibility. It also initializes the ads
 * service. When the player has just returned from a game, it rolls a one-in-four chance to show a
 * video ad. The ad is attempted only after a web request completes within about two seconds
 * without error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    public GameObject menuUI;
    public GameObject statisticsUI;
    public GameObject backgroundUI;
    public GameObject gameModeUI;
    public GameObject creditsUI;
    public GameObject settingsUI;
    public GameObject shopUI;
    public GameObject coinsUI;
    public GameObject marketUI;
    public GameObject dailyRewardsUI;
    public GameObject dailyRewardsCanvas;

    void Awake()
    {
        Instance = this;

        Advertisement.Initialize("YOUR_GAME_ID");
    }

    void Start()
    {
        backgroundUI.SetActive(true);
        menuUI.SetActive(true);

        statisticsUI.SetActive(false);
        gameModeUI.SetActive(false);
        creditsUI.SetActive(false);
        marketUI.SetActive(false);
        shopUI.SetActive(false);

        settingsUI.SetActive(true);
        coinsUI.SetActive(true);

        if (GlobalManager.Instance.GetFromGame())
        {
            // Integer Random.Range excludes its upper bound, so this yields 1 to 4 and the ad
            // branch runs one time in four.
            int random = Random.Range(1, 5);

            Debug.Log("random: " + random);
            
            if (random == 1)
            {
                // The from-game flag is cleared only when the ad branch is taken; on other rolls
                // it stays set.
                GlobalManager.Instance.SetFromGame(false);
                WatchRewardedAd();
            }
        }
    }

    public void PlayOnClick()
    {
        AudioManager.Instance.Play("Click");
    }

    public void WatchRewardedAd()
    {
        StartCoroutine("DownloadFileWithTimeout");
    }

    void StartWatchingAd()
    {
        // If no ad is ready, nothing is shown and no callback runs.
        if (Advertisement.IsReady())
        {
            var options = new ShowOptions { resultCallback = HandleAdResult };
            Advertisement.Show("video", options);
        }
    }
    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    /// <summary>
    /// The request works as a reachability check: the timer grows by frame time, so the limit is
    /// about two seconds. A timeout or error disposes the request and skips the ad.
    /// </summary>
    IEnumerator DownloadFileWithTimeout()
    {
        WWW www = new WWW("http://google.com");
        
        float timer = 0.0f;
        float timeOut = 2.0f;
        bool failed = false;
        
        while (!www.isDone)
        {
            if (timer > timeOut) {
                failed = true;
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }

        if (failed || !string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }

        www.Dispose();
        StartWatchingAd();
    }
}
