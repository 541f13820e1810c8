/*
 * Plays whole rounds end to end through the host's commands, with one fact for each behaviour: the
 * countdown and scoring, endless, time and campaign modes, pause, powers and the single revive.
 * Each test starts from GameTest's fresh saved-progress file and reaches play through PlayLevel,
 * PlayEndless or PlayTime. It then sorts with RightKey or WrongKey and reads the results off
 * private UI fields, saved progress and the printed log. Said is called before an action to drop
 * earlier output, so the Contains check that follows sees only what that action printed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameTests : GameTest
{
    /// <summary>
    /// True while the game-over screen's revive object is active; the tests use it to tell the
    /// revive offer apart from the final results.
    /// </summary>
    private static bool ReviveOffered => Shown<GameOverUI>("reviveGO");

    [Fact]
    public void ARoundCountsDownShowsTheTipsThenScoresEachSort()
    {
        // Takes the long way instead of PlayLevel, which would wait out the countdown this test
        // inspects.
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.PlayLevel 0", "wait 0.1");
        Image[] countdown = Field<Image[]>(GameManager.Instance, "countdownImages");
        Assert.Equal(new[] { "countdownSpritesGray 6", "countdownSpritesGray 7", "countdownSpritesGray 8" }, countdown.Select(image => image.sprite.name));
        Assert.False(GameManager.Instance.tipsUI.activeSelf);
        // After 0.3 s the first image has moved from the Gray sprites to the plain ones; by 2.9 s
        // the tips are up.
        Do("wait 0.3");
        Assert.Equal("countdownSprites 6", countdown[0].sprite.name);
        Do("wait 2.6");
        Assert.True(GameManager.Instance.tipsUI.activeSelf);
        WaitForPlay();
        Assert.False(GameManager.Instance.tipsUI.activeSelf);
        // Level 0 shows a single target on each side.
        Assert.Equal("sortTypes 12", Targets("left").Single().GetSprite().name);
        Assert.Equal("sortTypes 13", Targets("right").Single().GetSprite().name);

        Said();
        // Makes two right sorts, first by key and then the next card by the hand that matches its
        // side, bringing the score to 2.
        Do(RightKey(), "wait 0.02");
        Do(RightKey() == "key A" ? "GameManager.LeftHand" : "GameManager.RightHand");
        Assert.Equal(2, Score);
        Assert.StartsWith("play Right\n", Said());
        // A wrong sort adds nothing and plays the Wrong sound and animation.
        Do(WrongKey(), "wait 0.02");
        Assert.Equal(2, Score);
        Assert.Contains("play Wrong", Said());
        Assert.True(GameManager.Instance.gameUI.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wrong"));
    }

    [Fact]
    public void EndlessRisesEvery200EndsOnAMistakeAndRefusesPowers()
    {
        PlayEndless();
        Assert.False(Shown<TimerUI>("timerText"));
        Said();
        // Endless refuses powers: the Locked sound plays and the stock of power 0 stays at 1.
        Do("PowersUI.SlowTime");
        Assert.Contains("play Locked", Said());
        Assert.Equal(1, Saved.GetPower(0));

        // Crossing 200 points raises the level to 1, and the first mistake then brings up game
        // over with the revive offer.
        while (Score < 200)
            SortRight(1);
        Assert.Equal(1, Level.Instance.GetLevel());
        Assert.False(ReviveOffered);
        Do(WrongKey(), "wait 0.02");
        Assert.True(GameManager.Instance.gameOverUI.activeSelf && ReviveOffered);
    }

    [Fact]
    public void TimeModeEndsWithItsTimerAndKeepsTheBestForEachLength()
    {
        PlayTime(50);
        // Right after the countdown the 50 s clock reads 49.
        Assert.Equal("49", Text<TimerUI>("timerText"));
        SortRight(10);
        int score = Score;
        // Waiting 49 s runs the clock out; the further 6 s lets the revive offer lapse, since the
        // offer lasts about 5 s.
        Do("wait 49");
        Assert.True(ReviveOffered);
        Do("wait 6");
        // The best score is kept per length, so 100 s stays at 0.
        Assert.Equal(score, Saved.GetTimeScore(50));
        Assert.Equal(0, Saved.GetTimeScore(100));
        Assert.Equal(score.ToString(), Text<GameOverUI>("scoreText"));
        Assert.True(Shown<GameOverUI>("newRecordGO"));

        // Sixty seconds with no sorts covers a whole round scoring 0, which leaves the record as
        // it was and hides the new-record mark.
        Do("PauseUI.RestartGame", "wait 60");
        Assert.Equal(score, Saved.GetTimeScore(50));
        Assert.False(Shown<GameOverUI>("newRecordGO"));
    }

    [Fact]
    public void ACampaignLevelEndsWithItsTimerAndItsStarsUnlockMore()
    {
        // Level 0 runs 30 s, and 60 right sorts earn all 3 stars.
        PlayLevel(0);
        Assert.Equal("29", Text<TimerUI>("timerText"));
        SortRight(60);
        int score = Score;
        Do("wait 29");
        Assert.True(ReviveOffered);
        Do("wait 6");
        Assert.Equal(score, Saved.GetLevelScore(0));
        Assert.Equal(3, Saved.GetLevelStars(0));
        Assert.Equal(score.ToString(), Text<GameOverUI>("scoreText"));

        Do("PauseUI.QuitGame", "wait 0.1", "MenuUI.Play", "wait 1", "GameModeUI.SelectCampaignMode", "wait 0.1");
        // Three stars on level 0 unlock level 1 but not level 2.
        var levels = Field<System.Collections.Generic.List<GameObject>>(Live<LevelManager>(), "levels");
        Assert.False(levels[1].transform.Find("Locked").gameObject.activeSelf);
        Assert.True(levels[2].transform.Find("Locked").gameObject.activeSelf);
    }

    [Fact]
    public void PauseFreezesPlayThenResumesRestartsOrQuits()
    {
        PlayLevel(0);
        SortRight(3);
        Do("PauseUI.PauseGame");
        Assert.True(GameManager.Instance.pauseUI.activeSelf);
        Assert.False(GameManager.Instance.gameUI.activeSelf);
        string timer = Text<TimerUI>("timerText");
        // While paused, neither time passing nor a key press changes the timer or the score.
        Do("wait 5", "key A", "wait 0.1");
        Assert.Equal(timer, Text<TimerUI>("timerText"));
        Assert.Equal(3, Score);

        // The extra 0.1 s past a full second lets the timer text tick after resuming.
        Do("PauseUI.ResumeGame", "wait 1.1");
        Assert.False(GameManager.Instance.pauseUI.activeSelf);
        Assert.True(GameManager.Instance.gameUI.activeSelf);
        Assert.NotEqual(timer, Text<TimerUI>("timerText"));

        Do("wait 30");
        Assert.True(ReviveOffered);
        // A revive runs the countdown again, hence WaitForPlay.
        Do("GameManager.ReviveGame");
        WaitForPlay();
        // Restarting clears the score and reruns the countdown; 36 s later the revive is offered
        // again, so a restart renews it.
        Do("PauseUI.PauseGame", "PauseUI.RestartGame", "wait 0.1");
        Assert.Equal(0, Score);
        Assert.True(GameManager.Instance.GetIsCoutingdown() && GameManager.Instance.countdownUI.activeSelf);
        Do("wait 36");
        Assert.True(ReviveOffered);
        Do("PauseUI.QuitGame", "wait 0.1");
        // Quitting from the results returns to scene 0 with time at normal speed.
        Assert.Equal(0, Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PowersTakeOneFromStockOnceARound()
    {
        // Gives power 1 a second unit, so that the restart below can still take one.
        Saved.IncrementPower(1);
        PlayTime(50);
        Said();
        Do("PowersUI.SlowTime");
        Assert.Equal(0, Saved.GetPower(0));
        // Slow time moves the reaction time from 1.5 s to 3 s for about 5 s.
        Assert.Equal(3f, GameManager.Instance.GetLocalMaxReactionTime());
        Do("wait 5.1");
        Assert.Equal(1.5f, GameManager.Instance.GetLocalMaxReactionTime());

        // Only the first Protect of the round takes from stock; the second one plays Locked.
        Do("PowersUI.Protect", "PowersUI.Protect");
        Assert.Equal(1, Saved.GetPower(1));
        int timer = TimerUI.Instance.GetTimer();
        // Adds 5 s to the clock and spends the only unit of power 2.
        Do("PowersUI.AddSeconds");
        Assert.Equal(timer + 5, TimerUI.Instance.GetTimer());
        Assert.Equal(0, Saved.GetPower(2));
        Assert.Contains("play Locked", Said());

        Do("PauseUI.RestartGame");
        WaitForPlay();
        // With power 0 used up, SlowTime leaves 1.5 s, while Protect works again in the new round
        // and takes the last unit of power 1.
        Do("PowersUI.SlowTime", "PowersUI.Protect");
        Assert.Equal(1.5f, GameManager.Instance.GetLocalMaxReactionTime());
        Assert.Equal(0, Saved.GetPower(1));
    }

    [Fact]
    public void GameOverOffersOneReviveThenGoesStraightToTheResults()
    {
        PlayEndless();
        SortRight(10);
        int score = Score;
        Said();
        Do(WrongKey(), "wait 0.02");
        Assert.True(ReviveOffered);
        Assert.Contains("play Revive", Said());
        // The board and the score are recorded so the revive can be checked to restore both
        // exactly.
        string[] board = Enumerable.Range(0, 5).Select(Card).ToArray();

        Do("GameManager.ReviveGame");
        Assert.Contains("ad rewardedVideo: Finished", Said());
        WaitForPlay();
        Assert.False(GameManager.Instance.gameOverUI.activeSelf);
        Assert.Equal(board, Enumerable.Range(0, 5).Select(Card));
        Assert.Equal(score, Score);

        // The second mistake skips the offer and goes straight to the results; the saved score,
        // the game count and the revived flag are checked afterwards.
        Do(WrongKey(), "wait 0.02");
        Assert.False(ReviveOffered);
        Assert.True(GameManager.Instance.GetGameOver());
        Assert.Equal(score.ToString(), Text<GameOverUI>("scoreText"));
        Assert.Equal(score, Saved.GetFirstScore());
        Assert.Equal(1, Saved.GetGamesPlayed());
        Assert.False(GameManager.Instance.GetRevived());
    }

    [Fact]
    public void ASkippedAdOrTheCircleRunningOutGivesTheResults()
    {
        PlayEndless();
        // A skipped ad brings no revive, and the results follow at once.
        Advertisement.result = ShowResult.Skipped;
        Do(WrongKey(), "wait 0.02", "GameManager.ReviveGame");
        Assert.True(GameManager.Instance.GetGameOver());
        Assert.False(ReviveOffered);

        Do("PauseUI.RestartGame");
        WaitForPlay();
        SortRight(3);
        // Untouched, the offer still shows at 4.9 s and is gone by 5.1 s.
        Do(WrongKey(), "wait 4.9");
        Assert.True(ReviveOffered);
        Assert.False(GameManager.Instance.GetGameOver());
        Do("wait 0.2");
        Assert.True(GameManager.Instance.GetGameOver());
        // The saved first score is the second round's 3, and the games played count includes both
        // rounds.
        Assert.Equal(3, Saved.GetFirstScore());
        Assert.Equal(2, Saved.GetGamesPlayed());
    }
}
