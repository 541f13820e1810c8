using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End of a round: first the revive offer, once a round, then the final result, which keeps the
/// score as the game mode's record.
/// </summary>
public class GameOverUI : MonoBehaviour
{
    public static GameOverUI Instance;

    private const int SCORE_PER_STAR = 50;
    private const int MAX_STARS = 3;

    [SerializeField]
    private GameObject reviveGO;
    [SerializeField]
    private GameObject newRecordGO;
    [SerializeField]
    private Text scoreText;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Pauses play and shows the game over panel; the revive offer comes only if this round has not
    /// been revived yet.
    /// </summary>
    public void GameOver()
    {
        GameManager.Instance.IsPaused = true;

        GameManager.Instance.gameOverUI.SetActive(true);
        GameManager.Instance.touchUI.SetActive(false);
        GameManager.Instance.pauseButton.SetActive(false);
        GameManager.Instance.powersUI.SetActive(false);
        newRecordGO.SetActive(false);

        if (GameManager.Instance.GetRevived())
        {
            GameOverOver();
            return;
        }

        reviveGO.SetActive(true);
        AudioManager.Instance.Play("Revive");
        CircleCountdown.Instance.SetToUpdate(true);
    }

    /// <summary>
    /// Ends the round for good: shows the score and keeps it by game mode (campaign 0 as the level's
    /// score and stars, endless 1 in the top ten, time 2 for the seconds chosen).
    /// </summary>
    public void GameOverOver()
    {
        GameManager.Instance.IsGameOver();

        CircleCountdown.Instance.SetToUpdate(false);
        AudioManager.Instance.Stop("Revive");
        reviveGO.SetActive(false);

        int score = ScoreUI.Instance.GetScore();
        scoreText.text = score.ToString();

        bool isNewRecord = false;

        switch (GlobalManager.Instance.GetSelectedGameMode())
        {
            case 0:
                int level = GlobalManager.Instance.GetLevelSelected();
                isNewRecord = GlobalManager.Instance.SetLevelScore(level, score);
                GlobalManager.Instance.SetLevelStars(level, Mathf.Clamp(score / SCORE_PER_STAR, 0, MAX_STARS));
                break;
            case GameObjects.ENDLESS:
                isNewRecord = GlobalManager.Instance.AddToTop10(score);
                break;
            case GameObjects.TIME:
                isNewRecord = GlobalManager.Instance.SetTimeScore(GlobalManager.Instance.GetSecondsSelected(), score);
                break;
        }

        newRecordGO.SetActive(isNewRecord);

        GlobalManager.Instance.IncrementGamesPlayed();
        GameManager.Instance.SetRevived(false);
    }
}
