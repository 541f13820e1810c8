/*
 * Tracks the in-round score, a five-step combo and a score multiplier from 1 to 10, and draws them
 * on the HUD. Each IncrementScore call advances the combo, may raise the multiplier, and adds the
 * multiplier to the score. Answers at or over GameManager's local max reaction time go to
 * DecrementScore instead, which resets the combo and, in endless mode, ends the game. RefreshScore
 * passes the level to Level outside time mode and updates both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour {

	//Singleton
	public static ScoreUI Instance;
	private static int SCORE_PER_LEVEL = 200;

	[SerializeField] private Text scoreText;
	[SerializeField] private Text multiplierText;
	[SerializeField] private Text addScoreText;
	[SerializeField] private GameObject multiplierGO;

	private Animator scoreAnimator;
	private Animator multiplierAnimator;

	[SerializeField] private int score;
	private int multiplier;
	private int comboAnswers;
    private int record;

	[SerializeField] private Image[] comboImages = new Image[5];
	private Color[] comboColors = new Color[2] { Color.yellow, Color.white };


	private void Awake() {
		Instance = this;

	}

	private void Start () {
		scoreAnimator = scoreText.gameObject.GetComponent<Animator>();
		multiplierAnimator = multiplierGO.GetComponent<Animator>();
		ResetScore();

	}

	/// <summary>
	/// Five fast answers fill the combo, and the next fast one raises the multiplier and empties
	/// the combo, so a multiplier of 2 becomes 3. At 10 the combo stays full and the clamp keeps
	/// the multiplier at 10.
	/// </summary>
	public void IncrementScore(float _reactionTime) {
		
		if (comboAnswers < 5) {
			++comboAnswers;
		}
		else if (comboAnswers == 5 && _reactionTime < GameManager.Instance.GetLocalMaxReactionTime()) {
			if (multiplier != 10) {
				multiplierAnimator.SetTrigger("Play");
				comboAnswers = 0;
			}
			SetMultiplier(multiplier + 1);
		}


		// A slow answer has already counted toward the combo above, but ResetMultiplier inside
		// DecrementScore clears it again.
		if (_reactionTime >= GameManager.Instance.GetLocalMaxReactionTime()) {
			DecrementScore();
			return;
		}

		for (int i = 0; i < comboAnswers; ++i) {
			comboImages[i].color = comboColors[0];
		}

		for (int i = comboAnswers; i < 5; ++i) {
			comboImages[i].color = comboColors[1];
		}

		
		addScoreText.text = multiplier.ToString();
		scoreAnimator.SetTrigger("Play");
		score += multiplier;
		RefreshScore();
	}

	public void DecrementScore() {
		if (GlobalManager.Instance.GetSelectedGameMode() == GameObjects.ENDLESS) {
            GameOverUI.Instance.GameOver();
		}

		ResetMultiplier();
		RefreshScore();
    }

    public int GetScore() {
        return score;
    }

    private void RefreshScore() {
		if (GlobalManager.Instance.GetSelectedGameMode() != GameObjects.TIME) {
			// Integer division, so a score of 450 gives level 2.
			int _level = score / SCORE_PER_LEVEL;
			Level.Instance.SetLevel(_level >= 0 ? _level : 0);//if score < 200, level = 0   not < 0
		}
		scoreText.text = score.ToString();
		multiplierText.text = multiplier.ToString();
		record = record >= score ? record : score;
	}

	public void ResetScore() {
		score = 0;
		record = -1;
		ResetMultiplier();
		RefreshScore();
	}

	public void SetMultiplier(int _multiplier) {
		multiplier = Mathf.Clamp(_multiplier, 1, 10);
	}

	public void ResetMultiplier() {
		multiplier = 1;
		comboAnswers = 0;
		foreach (var image in comboImages) {
			image.color = comboColors[1];
		}
	}
}
