/*
 * Drives the menu screens end to end through the GameTest helpers. Each test queues button calls
 * and waits with Do. It then reads private fields by name with Field and Live, and checks the
 * panels, the saved data and the log returned by Said. Steps inside a test build on the saved
 * state and scene reached so far, so their order matters. Scene 0 is the menu, 1 is level select
 * and 2 is a game. A bare Said() call comes before an action so that the later check sees only
 * what that action logged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Muted is true only when every source in the AudioManager's private sounds array is muted; an
    /// empty array also counts as muted, since All on no items is true.
    /// </summary>
    private static bool Muted => Field<Sound[]>(AudioManager.Instance, "sounds").All(sound => sound.source.mute);

    /// <summary>
    /// Menu labels come back in list order, so index 0 is the first menu word, which reads "play",
    /// "joaca" or "gioca" in the tests below.
    /// </summary>
    private static string[] MenuWords => Field<List<Text>>(Live<Translation>(), "menuWords").Select(word => word.text).ToArray();

    /// <summary>
    /// A mode counts as locked while the child named "Locked" under that GameModeUI button is
    /// active.
    /// </summary>
    private static bool Locked(string _button) => Field<GameObject>(Live<GameModeUI>(), _button).transform.Find("Locked").gameObject.activeSelf;

    /// <summary>
    /// _line is used as a regular expression, but the patterns passed here have no special
    /// characters, so they match literally.
    /// </summary>
    private static int Count(string _said, string _line) => Regex.Matches(_said, _line).Count;

    [Fact]
    public void StartOpensOnTheSavedThemeLanguageAndAudio()
    {
        // Theme 1 and language 2 are saved before Restart so the reloaded menu must read them
        // back; Said() empties the log first so the "play Theme1" check sees only the restart's
        // output.
        Saved.SetThemeSelected(1);
        Saved.SetLanguageSelected(2);
        Said();
        Restart();

        Assert.Contains("play Theme1", Said());
        Assert.Equal("backgrounds 1", Field<Image>(Live<BackgroundUI>(), "background").sprite.name);
        // The same dark color is checked after buying and using a theme in the market test, so it
        // marks theme 1 as applied.
        Assert.Equal((Color)new Color32(51, 53, 58, 255), Field<List<Image>>(Live<ThemeUI>(), "elements")[0].color);
        Assert.Equal("joaca", MenuWords[0]);

        // Audio is turned off while settings are open, then the test enters campaign select and
        // comes back to scene 0 to show that the mute and the icon survive the scene round trip.
        Do("MenuUI.Settings", "MenuUI.AudioOffOn", "MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.Back", "wait 0.1");
        Assert.Equal(0, Scene);
        Assert.Equal("audioOnOff 0", Field<Image>(Live<MenuUI>(), "audioImage").sprite.name);
        Assert.True(Muted);
    }

    [Fact]
    public void SettingsCloseByThemselvesAndAudioTogglesOnlyWhileOpen()
    {
        // With settings closed the toggle does nothing and the sounds stay audible.
        Do("MenuUI.AudioOffOn");
        Assert.False(Muted);

        Do("MenuUI.Settings");
        Assert.True(Shown<MenuUI>("audioGO") && Shown<MenuUI>("languageGO"));
        Do("MenuUI.AudioOffOn");
        Assert.True(Muted);
        // Toggling also writes the audio flag to saved data.
        Assert.False(Saved.GetIsAudioActive());
        Do("MenuUI.AudioOffOn");
        Assert.False(Muted);

        // Settings are still open 2.9 s after opening and closed by 3.6 s, so the panel closes
        // itself somewhere between those times.
        Do("wait 2.9");
        Assert.True(Shown<MenuUI>("audioGO"));
        Do("wait 0.7");
        Assert.False(Shown<MenuUI>("audioGO") || Shown<MenuUI>("languageGO"));
    }

    [Fact]
    public void LanguageButtonStepsThroughFourLanguagesWhileSettingsAreOpen()
    {
        // Outside settings the button leaves the default language in place, so the first word
        // stays "play".
        Do("MenuUI.ChangeLanguage");
        Assert.Equal("play", MenuWords[0]);

        Do("MenuUI.Settings");
        // menuDictionary holds one row per word and one column per language; starting from 0, each
        // press moves one column and wraps after 3, giving 1, 2, 3, 0.
        string[,] dictionary = Live<Translation>().menuDictionary;
        foreach (int language in new[] { 1, 2, 3, 0 }) {
            Do("MenuUI.ChangeLanguage");
            Assert.Equal(Enumerable.Range(0, dictionary.GetLength(0)).Select(row => dictionary[row, language]), MenuWords);
            Assert.Equal("languages " + language, Field<Image>(Live<MenuUI>(), "languageImage").sprite.name);
            Assert.Equal(language, Saved.GetLanguageSelected());
        }
    }

    [Fact]
    public void GameModesRefuseLockedOnesAndStartTimeMode()
    {
        // The one-second wait lets the panel switch finish before the active panels are checked.
        Do("MenuUI.Play", "wait 1");
        Assert.True(MenuManager.Instance.gameModeUI.activeSelf);
        Assert.False(MenuManager.Instance.menuUI.activeSelf);
        Assert.True(Locked("endlessButton") && Locked("timeButton"));
        Said();
        Do("GameModeUI.SelectEndlessMode", "GameModeUI.SelectTimeMode", "wait 0.1");
        // Each refused mode plays "play Locked" once, giving two matches, and no scene is loaded.
        Assert.Equal(2, Count(Said(), "play Locked"));
        Assert.Equal(0, Scene);

        Do("GameModeUI.Back", "wait 1");
        Assert.False(MenuManager.Instance.gameModeUI.activeSelf);
        Assert.True(MenuManager.Instance.menuUI.activeSelf);

        // Stars and a top score of 999 are written straight into saved data, so the lock check
        // reads them when the mode panel opens again.
        EarnStarsTo(5);
        Saved.AddToTop10(999);
        Do("MenuUI.Play", "wait 1");
        Assert.False(Locked("endlessButton") || Locked("timeButton"));
        // SelectSeconds 100 starts a 100-second time game, so the timer first shows "100" and the
        // chosen mode is saved as TIME.
        Do("GameModeUI.SelectTimeMode", "GameModeUI.SelectSeconds 100", "wait 0.1");
        Assert.Equal(2, Scene);
        Assert.Equal(GameObjects.TIME, Saved.GetSelectedGameMode());
        Assert.Equal("100", Text<TimerUI>("timerText"));
    }

    [Fact]
    public void LevelSelectShowsStarsAndRefusesLockedLevelsAndBlocks()
    {
        // Level 0 gets two stars, so its three star slots show sprites 0, 0 and 1. The label "2/5"
        // on level 2 pairs the stars earned so far with the stars that level needs.
        Saved.SetLevelStars(0, 2);
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1");
        Assert.Equal(1, Scene);
        LevelManager manager = Live<LevelManager>();
        List<GameObject> levels = Field<List<GameObject>>(manager, "levels");
        List<GameObject> levelBlocks = Field<List<GameObject>>(manager, "levelBlocks");
        Transform stars = levels[0].transform.Find("ToUnlock").Find("Stars");
        Assert.Equal(new[] { "starsSprite 0", "starsSprite 0", "starsSprite 1" },
            new[] { 1, 2, 3 }.Select(i => stars.Find("Stars" + i).GetComponent<Image>().sprite.name));
        Assert.False(levels[1].transform.Find("Locked").gameObject.activeSelf);
        Assert.True(levels[2].transform.Find("Locked").gameObject.activeSelf);
        Assert.Equal("2/5", levels[2].transform.Find("ToUnlock").GetComponent<Text>().text);

        Said();
        // Block 1 and level 2 are both locked, so each plays the locked sound and the scene stays
        // at level select.
        Do("LevelManager.SelectBlock 1", "LevelManager.PlayLevel 2", "wait 0.1");
        Assert.Equal(2, Count(Said(), "play Locked"));
        Assert.Equal(1, Scene);
        Assert.False(levelBlocks[1].activeSelf);

        Do("LevelManager.SelectBlock 0");
        Assert.True(levelBlocks[0].activeSelf);
        // BackToBlock hides the open block and shows the block chooser again.
        Do("LevelManager.BackToBlock");
        Assert.False(levelBlocks[0].activeSelf);
        Assert.True(Field<GameObject>(manager, "selectBlockGO").activeSelf);
        Do("LevelManager.Back", "wait 0.1");
        Assert.Equal(0, Scene);

        // Level 1 is open thanks to level 0's stars, so playing it loads scene 2 and saves 1 as
        // the selected level.
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.PlayLevel 1", "wait 0.1");
        Assert.Equal(2, Scene);
        Assert.Equal(1, Saved.GetLevelSelected());
    }

    [Fact]
    public void StatisticsShowTheRecordsAndResettingThemClearsThePage()
    {
        // Scores go in unsorted; the endless page must list the best three in descending order:
        // 30, 20, 10.
        foreach (int score in new[] { 30, 10, 20, 5 })
            Saved.AddToTop10(score);
        // Time records are kept per duration, here one for 50 seconds and one for 100.
        Saved.SetTimeScore(50, 70);
        Saved.SetTimeScore(100, 90);
        Saved.SetLevelScore(0, 11);
        Saved.SetLevelScore(12, 44);
        Do("MenuUI.Statistics", "wait 1");
        StatisticsUI statistics = Live<StatisticsUI>();
        Assert.True(MenuManager.Instance.statisticsUI.activeSelf);
        Assert.Equal(new[] { "30", "20", "10" }, Field<Text[]>(statistics, "endlessScoreText").Select(text => text.text));
        Do("StatisticsUI.OpenTimeScore");
        Assert.Equal(new[] { "70", "90" }, Field<Text[]>(statistics, "timeScoreText").Select(text => text.text));

        Do("StatisticsUI.OpenLevelsStats");
        Text[] pages = Field<Text[]>(statistics, "levelsScoreText");
        // Each page lists four levels as "n. score" with 1-based numbers, so level index 12
        // appears as "13." on page 12 / 4 = 3.
        Assert.Equal("1. 11\n2. 0\n3. 0\n4. 0\n", pages[0].text);
        // Two pages show at a time; one swipe moves from pages 0 and 1 to pages 2 and 3.
        Assert.Equal(new[] { true, true, false, false }, pages.Select(page => page.gameObject.activeSelf));
        Do("StatisticsUI.SwipeLevelsStats");
        Assert.Equal(new[] { false, false, true, true }, pages.Select(page => page.gameObject.activeSelf));
        Assert.StartsWith("13. 44\n", pages[3].text);

        // Confirming the reset clears every record, leaves the statistics panel open without
        // quitting, and redraws page 0 with zeros.
        Do("StatisticsUI.ResetButton", "StatisticsUI.ResetData true");
        Assert.Equal(0, Saved.GetFirstScore());
        Assert.Equal(0, Saved.GetLevelScore(12));
        Assert.False(Engine.QuitRequested);
        Assert.True(MenuManager.Instance.statisticsUI.activeSelf);
        Assert.Equal("1. 0\n2. 0\n3. 0\n4. 0\n", pages[0].text);
    }

    [Fact]
    public void ShopSellsOnlyWhenPaidAndRewardsAFinishedAdWhenOnline()
    {
        // While UnityPurchasing.paying is false, each of the three purchases logs PaymentDeclined
        // and the coins stay at 0.
        Do("MenuUI.Shop", "wait 1", "ShopUI.Buy100Diamonds", "ShopUI.Buy500Diamonds", "ShopUI.Buy1000Diamonds");
        Assert.Equal(3, Count(Said(), "PaymentDeclined"));
        Assert.Equal("0", Text<ShopUI>("coinsText"));
        UnityPurchasing.paying = true;
        // With payment allowed, 100 + 500 diamonds give 600.
        Do("ShopUI.Buy100Diamonds", "ShopUI.Buy500Diamonds");
        Assert.Equal("600", Text<ShopUI>("coinsText"));

        Button watchAd = Field<GameObject>(Live<ShopUI>(), "watchAdButton").GetComponent<Button>();
        // While offline the ad request gives nothing: the button stays usable, the watch-ad
        // element stays shown and no searching text appears.
        Do("ShopUI.WatchRewardedAd", "wait 0.1");
        Assert.True(watchAd.interactable && Shown<ShopUI>("watchAd"));
        Assert.False(Shown<ShopUI>("searchingConnectionText"));
        Assert.Equal("600", Text<ShopUI>("coinsText"));

        // Once online, the button is disabled and the searching text shown while the ad runs;
        // after 0.1 s it is usable again and the reward adds 10, so 600 becomes 610.
        Online();
        Do("ShopUI.WatchRewardedAd");
        Assert.False(watchAd.interactable);
        Assert.True(Shown<ShopUI>("searchingConnectionText"));
        Do("wait 0.1");
        Assert.True(watchAd.interactable);
        Assert.Equal("610", Text<ShopUI>("coinsText"));

        Do("ShopUI.ResetButton", "ShopUI.ResetData true");
        Assert.Equal("0", Text<ShopUI>("coinsText"));
        Assert.Equal(0, Saved.GetCoins());
    }

    [Fact]
    public void MarketSellsPowersAndThemesOrSendsToTheShop()
    {
        // Buying a power with 0 coins opens confirm panel 1, and accepting it moves to the shop.
        Do("MenuUI.Market", "wait 1", "MarketUI.BuyPower 0");
        MarketUI market = Live<MarketUI>();
        GameObject[] confirm = Field<GameObject[]>(market, "confirmWindowPanels");
        Assert.True(confirm[1].activeSelf);
        Do("MarketUI.BuyMoreDiamonds true");
        Assert.False(confirm[1].activeSelf || MenuManager.Instance.marketUI.activeSelf);
        Assert.True(MenuManager.Instance.shopUI.activeSelf);
        Assert.Equal("0", Text<ShopUI>("coinsText"));
        Assert.False(Shown<ShopUI>("searchingConnectionText"));

        Saved.AddCoins(110);
        // With 110 coins, power 1 costs 5, leaving 105.
        Do("ShopUI.Back", "wait 1", "MenuUI.Market", "wait 1", "MarketUI.BuyPower 1");
        Assert.Equal("105", Text<MarketUI>("coinsText"));
        Assert.Equal("2", Field<Text[]>(market, "powerAmountText")[1].text);
        // Left selects the School theme; buying it costs 100 (105 to 5), and pressing again uses
        // it, swapping music from Theme2 to Theme1 and applying background 1.
        Do("MarketUI.Left");
        Assert.Equal("School", Text<MarketUI>("themeNameText"));
        Assert.Equal("buy", Text<MarketUI>("buyButtonText"));
        Do("MarketUI.BuyTheme");
        Assert.Equal("use", Text<MarketUI>("buyButtonText"));
        Assert.Equal("5", Text<MarketUI>("coinsText"));
        Said();
        Do("MarketUI.BuyTheme");
        Assert.Equal("used", Text<MarketUI>("buyButtonText"));
        Assert.Equal("backgrounds 1", Field<Image>(Live<BackgroundUI>(), "background").sprite.name);
        Assert.Equal((Color)new Color32(51, 53, 58, 255), Field<List<Image>>(Live<ThemeUI>(), "elements")[0].color);
        Assert.Contains("stop Theme2\nplay Theme1", Said());

        // Two Rights from School reach Halloween, checked as theme 3 in saved data; with 5 coins,
        // buying it opens the confirm panel and saves nothing.
        Do("MarketUI.Right", "MarketUI.Right", "MarketUI.BuyTheme");
        Assert.Equal("Halloween", Text<MarketUI>("themeNameText"));
        Assert.True(confirm[1].activeSelf);
        Assert.False(Saved.GetPurchasedThemes(3));
        // Declining closes the panel; after reopening the market, BuyTheme on the themes section
        // does not raise the confirm panel again.
        Do("MarketUI.BuyMoreDiamonds false", "MarketUI.Back", "wait 1", "MenuUI.Market", "wait 1", "MarketUI.OpenThemesSection", "MarketUI.BuyTheme");
        Assert.False(confirm[1].activeSelf);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        Online();
        Do("MenuUI.Shop", "wait 1", "ShopUI.WatchRewardedAd", "wait 0.1", "ShopUI.Back", "wait 1", "MenuUI.Play", "wait 1",
            "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.Back", "wait 0.1");
        // The ad reward is stored under the "Coins" key, so it is 10 before any purchase.
        Assert.Equal(10, ZPlayerPrefs.GetInt("Coins"));
        PlayLevel(0);
        SortRight(30);
        Do("wait 40", "PauseUI.QuitGame", "wait 0.1");
        UnityPurchasing.paying = true;
        // Coins after these purchases: 10 + 1000 - 5 for power 2 - 100 for School = 905.
        // ChangeLanguage moves from 0 to 1, which gives "gioca".
        Do("MenuUI.Shop", "ShopUI.Buy1000Diamonds", "ShopUI.Back", "wait 1", "MenuUI.Market", "wait 1", "MarketUI.BuyPower 2",
            "MarketUI.Left", "MarketUI.BuyTheme", "MarketUI.BuyTheme", "MarketUI.Back", "wait 1", "MenuUI.Settings", "MenuUI.ChangeLanguage");
        int score = Saved.GetLevelScore(0);
        Assert.True(score > 50);
        Restart();

        Assert.Equal(905, Saved.GetCoins());
        Assert.Equal(score, Saved.GetLevelScore(0));
        // Stars follow the level score in steps of 50, so a score of 120 would give 2.
        Assert.Equal(score / 50, Saved.GetLevelStars(0));
        Assert.Equal(2, Saved.GetPower(2));
        Assert.Equal("backgrounds 1", Field<Image>(Live<BackgroundUI>(), "background").sprite.name);
        Assert.Equal("gioca", MenuWords[0]);
        Do("MenuUI.Statistics", "StatisticsUI.OpenLevelsStats");
        Assert.StartsWith("1. " + score + "\n", Field<Text[]>(Live<StatisticsUI>(), "levelsScoreText")[0].text);
    }

    [Fact]
    public void AnAdIsOfferedSometimesBackFromAGameAndPlayAdLogsItsResult()
    {
        Online();
        int offers = 0;
        // Twelve menu-to-game round trips are played; the ad is expected on some returns but not
        // all, so the count must fall between 1 and 6.
        for (int i = 0; i < 12; i++) {
            Do("MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.PlayLevel 0", "wait 0.1", "PauseUI.QuitGame", "wait 0.1");
            offers += Count(Said(), "ad video: Finished");
        }
        Assert.InRange(offers, 1, 6);

        // A finished rewarded video logs its result followed by "Revive"; setting
        // Advertisement.result to Skipped changes the result that is logged.
        Do("PlayAd.ShowAd");
        Assert.Contains("ad rewardedVideo: Finished\nRevive", Said());
        Advertisement.result = ShowResult.Skipped;
        Do("PlayAd.ShowAd");
        Assert.Contains("Skipped", Said());
    }

    [Fact]
    public void CreditsAndDailyRewardsOpenAndExitQuits()
    {
        // Credits and daily rewards both open over a hidden menu, and Exit sets
        // Engine.QuitRequested.
        Do("MenuUI.Credits", "MenuUI.DailyRewards", "wait 1");
        Assert.True(MenuManager.Instance.creditsUI.activeSelf && MenuManager.Instance.dailyRewardsCanvas.activeSelf);
        Assert.False(MenuManager.Instance.menuUI.activeSelf);
        Do("MenuUI.Exit");
        Assert.True(Engine.QuitRequested);
    }
}
