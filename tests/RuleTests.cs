/*
 * Checks the game's rules through the same GameTest helpers: unlock thresholds, the targets and
 * card rules each campaign level adds, special cards, reaction windows, the multiplier and shield,
 * and the saved record tables. Each test starts a game with PlayLevel, PlayTime or PlayEndless,
 * drives it with sorting helpers and key or wait commands, and reads Score and Multiplier.
 * PauseUI.QuitGame returns to the menu between games within a test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Alphas lists the alpha of each card image in the order of GameManager's elementsToSortUI
    /// list.
    /// </summary>
    private static float[] Alphas => Field<List<Image>>(GameManager.Instance, "elementsToSortUI").Select(card => card.color.a).ToArray();

    /// <summary>
    /// Only animator layer 0 is checked, against state names such as "Wrong" or "Protected".
    /// </summary>
    private static bool GameUIIs(string _state) => GameManager.Instance.gameUI.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(_state);

    [Fact]
    public void LevelsAndModesUnlockWithTheirStarsAndScore()
    {
        // These stars add up to 3 + 3 + 3 + 2 = 11 with a top score of 998: both modes stay
        // locked, and level 5 shows "11/12".
        Saved.SetLevelStars(0, 3);
        Saved.SetLevelStars(1, 3);
        Saved.SetLevelStars(2, 3);
        Saved.SetLevelStars(3, 2);
        Saved.AddToTop10(998);
        Do("MenuUI.Play", "wait 1", "GameModeUI.SelectEndlessMode", "GameModeUI.SelectTimeMode", "wait 0.1");
        Assert.Equal(0, Scene);

        Do("GameModeUI.SelectCampaignMode", "wait 0.1", "LevelManager.PlayLevel 5", "wait 0.1");
        List<GameObject> levels = Field<List<GameObject>>(Live<LevelManager>(), "levels");
        Assert.False(levels[4].transform.Find("Locked").gameObject.activeSelf);
        Assert.Equal("11/12", levels[5].transform.Find("ToUnlock").GetComponent<Text>().text);
        Assert.Equal(1, Scene);

        // The third star on level 3 brings the total to 12, which opens level 5 and, below,
        // endless mode.
        Saved.SetLevelStars(3, 3);
        Do("LevelManager.PlayLevel 5", "wait 0.1");
        Assert.Equal(2, Scene);
        Do("PauseUI.QuitGame", "wait 0.1", "MenuUI.Play", "wait 1", "GameModeUI.SelectEndlessMode", "wait 0.1");
        Assert.Equal(2, Scene);
    }

    [Fact]
    public void CampaignLevelsKeepTheTargetsAddedBeforeThem()
    {
        // Each tuple gives a level and its expected left and right target counts. Target sprites
        // are numbered from sortTypes 12 upward; level 43, for example, has 3 + 3 = 6 targets,
        // sortTypes 12 to 17. Sorting by name matches numeric order because these numbers all have
        // two digits.
        foreach ((int level, int left, int right) in new[] { (9, 1, 1), (10, 2, 1), (21, 2, 2), (32, 3, 2), (43, 3, 3) }) {
            PlayLevel(level);
            Assert.Equal(left, Targets("left").Count());
            Assert.Equal(right, Targets("right").Count());
            Assert.Equal(Enumerable.Range(12, left + right).Select(i => "sortTypes " + i),
                Targets("left").Concat(Targets("right")).Select(target => target.GetSprite().name).OrderBy(name => name));
            Do("PauseUI.QuitGame", "wait 0.1");
        }
    }

    [Fact]
    public void CampaignLevelsApplyEveryCardRuleUpToThemWhileEndlessStartsAtZero()
    {
        PlayLevel(3);
        Assert.StartsWith("sortTypes ", Card(4));
        Assert.Equal(new[] { 0.05f, 0.07f, 0.1f, 0.5f, 1f }, Alphas);

        Do("PauseUI.QuitGame", "wait 0.1");
        // By level 5 gray cards appear and the first card's alpha is 1, and sortTypesGray 25 comes
        // up during play.
        PlayLevel(5);
        Assert.StartsWith("sortTypesGray ", Card(4));
        Assert.Equal(1f, Alphas[0]);
        SortUntil("sortTypesGray 25");

        Do("PauseUI.QuitGame", "wait 0.1");
        // Endless reports level 0 and uses plain cards, so it starts without the campaign's card
        // rules.
        PlayEndless();
        Assert.Equal(0, Level.Instance.GetLevel());
        Assert.StartsWith("sortTypes ", Card(4));
    }

    [Fact]
    public void TheDontTouchCardMustBeLeftToTimeOut()
    {
        PlayLevel(1);
        // sortTypes 24 must be left alone: waiting 2.1 s scores and plays Right, while pressing D
        // resets the multiplier and shows Wrong.
        SortUntil("sortTypes 24");
        int score = Score;
        Said();
        Do("wait 2.1");
        Assert.True(Score > score);
        Assert.StartsWith("play Right", Said());

        // Six right sorts first lift the multiplier above 1 so that its reset can be seen.
        SortRight(6);
        SortUntil("sortTypes 24");
        Assert.True(Multiplier > 1);
        Do("key D", "wait 0.02");
        Assert.Equal(1, Multiplier);
        Assert.True(GameUIIs("Wrong"));
    }

    [Fact]
    public void TheSwapCardMatchesEitherSideAndSwapsTheTargets()
    {
        PlayLevel(4);
        // On sortTypes 25, pressing D scores and the single left and right targets trade sprites.
        SortUntil("sortTypes 25");
        string left = Targets("left").Single().GetSprite().name;
        string right = Targets("right").Single().GetSprite().name;
        int score = Score;
        Do("key D", "wait 0.02");
        Assert.True(Score > score);
        Assert.Equal(right, Targets("left").Single().GetSprite().name);
        Assert.Equal(left, Targets("right").Single().GetSprite().name);
    }

    [Fact]
    public void EachCardHasItsReactionWindowAndATimeoutResetsTheMultiplier()
    {
        PlayLevel(0);
        SortRight(6);
        // In campaign the multiplier is still 2 at 2.9 s and reset by 3.1 s with a Wrong sound; in
        // a 50-second time game it drops between 1.4 s and 1.6 s.
        Do("wait 2.9");
        Assert.Equal(2, Multiplier);
        Said();
        Do("wait 0.2");
        Assert.Equal(1, Multiplier);
        Assert.Contains("play Wrong", Said());

        Do("PauseUI.QuitGame", "wait 0.1");
        PlayTime(50);
        SortRight(6);
        Do("wait 1.4");
        Assert.Equal(2, Multiplier);
        Do("wait 0.2");
        Assert.Equal(1, Multiplier);
    }

    [Fact]
    public void FiveInARowRaiseTheMultiplierUpToTenAndAMistakeResetsIt()
    {
        PlayTime(100);
        // Five right sorts score 1 each (5, x1); the sixth scores 2, giving 7 at x2. Sixty more
        // cap the multiplier at 10.
        SortRight(5);
        Assert.Equal((5, 1), (Score, Multiplier));
        SortRight(1);
        Assert.Equal((7, 2), (Score, Multiplier));
        SortRight(60);
        Assert.Equal(10, Multiplier);
        Do(WrongKey(), "wait 0.02");
        Assert.Equal(1, Multiplier);
    }

    [Fact]
    public void TheShieldKeepsTheMultiplierThroughAMistakeForFiveSeconds()
    {
        PlayTime(100);
        SortRight(6);
        // Protect before a wrong key keeps x2 and plays the Protected state; after 260 more right
        // sorts the shield no longer holds.
        Do("PowersUI.Protect", WrongKey(), "wait 0.02");
        Assert.Equal(2, Multiplier);
        Assert.True(GameUIIs("Protected"));

        SortRight(260);
        Do(WrongKey(), "wait 0.02");
        Assert.Equal(1, Multiplier);
        Assert.True(GameUIIs("Wrong"));
    }

    [Fact]
    public void RecordTablesKeepTheBestTenEachTimeAndAtMostThreeStars()
    {
        int[] scores = { 5, 50, 20, 40, 10, 30, 60, 15, 25, 35, 45, 1 };
        // AddToTop10 returns true only for a new best score: 5, then 50, then 60 at indices 0, 1
        // and 6.
        Assert.Equal(new[] { 0, 1, 6 }, Enumerable.Range(0, scores.Length).Where(i => Saved.AddToTop10(scores[i])));
        Assert.Equal((60, 50, 45), (Saved.GetFirstScore(), Saved.GetSecondScore(), Saved.GetThirdScore()));

        // A time record is replaced only by a higher score for the same duration (20 loses to 30),
        // and each duration keeps its own table.
        Assert.True(Saved.SetTimeScore(50, 30));
        Assert.False(Saved.SetTimeScore(50, 20));
        Assert.True(Saved.SetTimeScore(100, 10));
        Assert.Equal((30, 10), (Saved.GetTimeScore(50), Saved.GetTimeScore(100)));

        // Four stars are refused and the level keeps 0.
        Assert.False(Saved.SetLevelStars(1, 4));
        Assert.Equal(0, Saved.GetLevelStars(1));
    }
}
