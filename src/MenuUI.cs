/*
 * Drives the main menu buttons: opening the other panels, the settings pop-out with its audio and
 * language toggles, and the daily rewards icon. Each panel opener does nothing if its panel is
 * already active. Otherwise it prepares that panel's script, closes settings, shows the panel and
 * hides the menu 0.6 seconds later. Settings opens with a three-second countdown that Update runs
 * down. The audio and language buttons work only while settings is open, and each press restarts
 * the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class MenuUI : MonoBehaviour
{
    public static MenuUI Instance;

    [SerializeField]
    private Image audioImage;
    private bool isAudioOn;
    [SerializeField]
    private Image languageImage;

    private bool settingsIsOpened;

    /// <summary>
    /// Seconds left before the open settings pop-out closes itself.
    /// </summary>
    private float timeToCloseSettings = 3.0f;

    [SerializeField]
    private Sprite[] audioOnOff = new Sprite[2];

    [SerializeField]
    private GameObject audioGO;
    [SerializeField]
    private GameObject languageGO;

    [SerializeField]
    private Sprite[] languages = new Sprite[4];

    private bool dailyRewardsAreAvailable;

    [SerializeField]
    private Image dailyRewardsImage;
    [SerializeField]
    private Sprite[] dailyRewardsSprites = new Sprite[2];

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {   
        Translation.Instance.ChangeLanguage();

        SetupAudio(true, GlobalManager.Instance.GetIsAudioActive());

        audioGO.SetActive(false);
        languageGO.SetActive(false);
    }

    void Update()
    {
        // When the countdown reaches zero, Settings toggles the pop-out closed.
        if (settingsIsOpened)
        {
            timeToCloseSettings -= Time.deltaTime;
            if (timeToCloseSettings <= 0.0f)
            {
                Settings();
            }
        }
    }

    public void Play()
    {
        GameModeUI();

        QuitSettings();
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void Settings()
    {
        // If the toggles are still visible while settingsIsOpened is false, the close is still
        // pending in SettingsCoroutine, so a new open is ignored.
        if (audioGO.activeSelf || languageGO.activeSelf)
        {
            if (!settingsIsOpened)
            {
                return;
            }
        }

        AudioManager.Instance.Play("Click");

        // The trigger is OpenSettings or CloseSettings, chosen from the state before the flag
        // flips.
        MenuManager.Instance.settingsUI.GetComponent<Animator>().SetTrigger((settingsIsOpened ? "Close" : "Open") + "Settings");
        settingsIsOpened = !settingsIsOpened;

        if (settingsIsOpened)
        {
            timeToCloseSettings = 3.0f;
            audioGO.SetActive(true);
            languageGO.SetActive(true);

            languageImage.sprite = languages[GlobalManager.Instance.GetLanguageSelected()];
        }
        else
        {
            // The toggles are hidden 0.5 seconds after the close trigger.
            StartCoroutine("SettingsCoroutine");
        }
    }

    void QuitSettings()
    {
        if (settingsIsOpened)
        {
            Settings();
        }
    }

    IEnumerator SettingsCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        audioGO.SetActive(false);
        languageGO.SetActive(false);
    }

    public void Statistics()
    {
        if (MenuManager.Instance.statisticsUI.activeSelf)
        {
            return;
        }

        StatisticsUI.Instance.OpenEndlessScore();

        QuitSettings();
        StartCoroutine("StatisticsCoroutine");
    }

    IEnumerator StatisticsCoroutine()
    {
        AudioManager.Instance.Play("Meteorite");

        MenuManager.Instance.statisticsUI.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        MenuManager.Instance.menuUI.SetActive(false);
    }

    public void GameModeUI()
    {
        if (MenuManager.Instance.gameModeUI.activeSelf)
        {
            return;
        }

        // GameModeUI is fetched from this same GameObject.
        GetComponent<GameModeUI>().SetupGameMode();

        QuitSettings();
        StartCoroutine("GameModeUICoroutine");
    }

    IEnumerator GameModeUICoroutine()
    {
        AudioManager.Instance.Play("Meteorite");

        MenuManager.Instance.gameModeUI.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        MenuManager.Instance.menuUI.SetActive(false);
    }

    public void Credits()
    {
        if (MenuManager.Instance.creditsUI.activeSelf)
        {
            return;
        }

        QuitSettings();
        StartCoroutine("CreditsUICoroutine");
    }

    IEnumerator CreditsUICoroutine()
    {
        AudioManager.Instance.Play("Meteorite");

        MenuManager.Instance.creditsUI.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        MenuManager.Instance.menuUI.SetActive(false);
    }

    public void Shop()
    {
        if (MenuManager.Instance.shopUI.activeSelf)
        {
            return;
        }

        ShopUI.Instance.SetupShop();

        QuitSettings();
        StartCoroutine("ShopUICoroutine");
    }

    IEnumerator ShopUICoroutine()
    {
        AudioManager.Instance.Play("Meteorite");

        MenuManager.Instance.shopUI.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        MenuManager.Instance.menuUI.SetActive(false);
    }

    public void Market()
    {
        if (MenuManager.Instance.marketUI.activeSelf)
        {
            return;
        }

        MarketUI.Instance.SetupMarket();

        QuitSettings();
        StartCoroutine("MarketUICoroutine");
    }

    IEnumerator MarketUICoroutine()
    {
        AudioManager.Instance.Play("Meteorite");

        MenuManager.Instance.marketUI.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        MenuManager.Instance.menuUI.SetActive(false);
    }

    public void DailyRewards()
    {
        MenuManager.Instance.dailyRewardsCanvas.SetActive(true);
    }

    public void SetDailyRewardsAvailable(bool _boolean)
    {
        dailyRewardsAreAvailable = _boolean;

        // Sprite 0 marks rewards as available; the image's first child is shown only when they are
        // not.
        dailyRewardsImage.sprite = dailyRewardsSprites[dailyRewardsAreAvailable ? 0 : 1];

        dailyRewardsImage.transform.GetChild(0).gameObject.SetActive(!dailyRewardsAreAvailable);
    }

    public void AudioOffOn()
    {
        if (!settingsIsOpened)
        {
            return;
        }

        timeToCloseSettings = 3.0f;
        SetupAudio(false, GlobalManager.Instance.GetIsAudioActive());
    }

    /// <summary>
    /// start decides whether the stored state is applied or toggled. At start, isOn true unmutes;
    /// afterwards, isOn true mutes. For example, AudioOffOn with audio active shows sprite 0,
    /// stores false and mutes music.
    /// </summary>
    void SetupAudio(bool start, bool isOn)
    {
        if (isOn && !start || (!isOn && start))
        {
            audioImage.sprite = audioOnOff[0];
            GlobalManager.Instance.SetAudioOnOff(false);
            AudioManager.Instance.MuteAllMusic(true);
        }
        else if (!isOn && !start || (isOn && start))
        {
            audioImage.sprite = audioOnOff[1];
            GlobalManager.Instance.SetAudioOnOff(true);
            AudioManager.Instance.MuteAllMusic(false);
        }
    }

    public void ChangeLanguage()
    {
        if (!settingsIsOpened)
        {
            return;
        }

        timeToCloseSettings = 3.0f;
        // Cycles through as many languages as there are sprites; with four, language 3 wraps to 0.
        GlobalManager.Instance.SetLanguageSelected((GlobalManager.Instance.GetLanguageSelected() + 1) % languages.Length);
        languageImage.sprite = languages[GlobalManager.Instance.GetLanguageSelected()];
        // Translation is refreshed after the new language is stored.
        Translation.Instance.ChangeLanguage();
    }
}
