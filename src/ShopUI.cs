/*
 * Drives the shop screen: it closes with an animation, forwards diamond purchases to Purchaser,
 * grants coins for a finished rewarded ad, and resets the coin balance after confirmation. Closing
 * sets animationEnded, plays the Close trigger and re-enables the menu after 0.6 seconds, while
 * Update waits for the animator to reach ExitState before hiding the shop. The ad path runs
 * WatchRewardedAd, then a connectivity coroutine, then StartWatchingAd and HandleAdResult, and
 * both its success and failure endings restore the watch-ad button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class ShopUI : MonoBehaviour
{
    //Singleton
    public static ShopUI Instance;
    const int COINS_REWARDED = 10;

    Animator animator;
    bool animationEnded;

    [SerializeField]
    private GameObject confirmWindowPanel;
    [SerializeField]
    private Text coinsText;

    [SerializeField] private GameObject searchingConnectionText;
    [SerializeField] private GameObject watchAd;
    [SerializeField] private GameObject watchAdButton;

    private void Awake() {
        Instance = this;
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    private void Start() {
        animator = MenuManager.Instance.shopUI.GetComponent<Animator>();
        confirmWindowPanel.SetActive(false);
    }

    private void Update()
    {
        //Back button when the exit animation has ended.
        if (animationEnded)
        {
            // Only layer 0 is checked; once its exit state is reached the shop is hidden and
            // CloseShopUI clears the flag.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("ExitState"))
            {
                CloseShopUI();
            }
        }
    }

    public void Back() {
        // The flag blocks a second close while the exit animation is still running.
        if (animationEnded) { return; }

        animator.SetTrigger("Close");
        animationEnded = true;
        // Started by name, so the coroutine method must keep the name CloseShopUICoroutine.
        StartCoroutine("CloseShopUICoroutine");
        AudioManager.Instance.Play("Meteorite");
    }

    IEnumerator CloseShopUICoroutine()
    {
        yield return new WaitForSeconds(0.6f);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void CloseShopUI() {
        animationEnded = false;
        MenuManager.Instance.shopUI.SetActive(false);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void Buy100Diamonds() {
        Purchaser.Instance.Buy100Diamonds();
        // Shows the balance as it stands right after the purchase request; the coins themselves
        // are added by Purchaser.ProcessPurchase.
        UpdateCoins();
    }

    public void Buy500Diamonds() {
        Purchaser.Instance.Buy500Diamonds();
        UpdateCoins();
    }

    public void Buy1000Diamonds() {
        Purchaser.Instance.Buy1000Diamonds();
        UpdateCoins();
    }

    public void WatchRewardedAd() {
        // Started by name; the request must finish without error within about two seconds before
        // an ad is requested.
        StartCoroutine("DownloadFileWithTimeout");
        watchAd.SetActive(false);
        searchingConnectionText.SetActive(true);
        //NOT clickable during searching for connection
        watchAdButton.GetComponent<Button>().interactable = false;
    }

    private void StartWatchingAd() {
        // If no ad is ready, the UI is restored the same way as for a lost connection.
        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", new ShowOptions
            {
                resultCallback = HandleAdResult
            });
        }
        else
        {
            NoInternetConnection();
        }
    }

    private void HandleAdResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                AdCompleted();
                break;
            // A skipped ad grants no coins; it only restores the watch-ad UI.
            case ShowResult.Skipped:
                NoInternetConnection();
                break;
            case ShowResult.Failed:
                NoInternetConnection();
                break;

        }
    }

    IEnumerator DownloadFileWithTimeout()
    {
        #region Internet_Check
        WWW www = new WWW("http://google.com");

        float timer = 0;
        // Arbitrary amount of seconds to wait for before giving up
        float timeOut = 2f;

        bool failed = false;

        while (!www.isDone)
        {
            // The timeout is tested before this frame's delta is added, so the wait can run one
            // frame past two seconds; a finished request ends the loop sooner.
            if (timer > timeOut)
            {
                failed = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // If we've failed or the file has an error, stop here
        if (failed || !string.IsNullOrEmpty(www.error))
        {
            // The request is disposed on both paths before the coroutine moves on.
            www.Dispose();
            NoInternetConnection();
            yield break;
        }
        www.Dispose();
        StartWatchingAd();
        #endregion
    }

    private void AdCompleted() {
        // Each finished ad adds COINS_REWARDED, 10 coins.
        GlobalManager.Instance.AddCoins(COINS_REWARDED);
        UpdateCoins();
        searchingConnectionText.SetActive(false);
        watchAd.SetActive(true);
        watchAdButton.GetComponent<Button>().interactable = true;
    }

    private void NoInternetConnection() {
        searchingConnectionText.SetActive(false);
        watchAd.SetActive(true);
        watchAdButton.GetComponent<Button>().interactable = true;
    }

    public void ResetButton() {
        confirmWindowPanel.SetActive(true);
        animator.SetTrigger("OpenConfirm");
    }

    /// <summary>
    /// True clears the coin balance first; either value closes the confirm panel.
    /// </summary>
    public void ResetData(bool _boolean) {
        if (_boolean) {
            ResetDataConfirmed();
        }
        animator.SetTrigger("CloseConfirm");
        confirmWindowPanel.SetActive(false);
    }

    private void ResetDataConfirmed() {
        GlobalManager.Instance.ResetCoins();
        UpdateCoins();
    }

    /// <summary>
    /// Refreshes the balance and resets the ad texts; the button's interactable state is left as it
    /// is.
    /// </summary>
    public void SetupShop() {
        UpdateCoins();
        searchingConnectionText.SetActive(false);
        watchAd.SetActive(true);
    }

    private void UpdateCoins() {
        coinsText.text = GlobalManager.Instance.GetCoins().ToString();
    }

}
