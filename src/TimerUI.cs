/*
 * Counts the round timer down from the selected seconds, shows it in whole seconds and ends the
 * game at zero; in endless mode the timer is hidden and never counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerUI : MonoBehaviour {

	//Singleton
	public static TimerUI Instance;

	[SerializeField] private Text timerText;
	[SerializeField] private Image glassClock;

	private bool isPaused;
	private bool isEndless;
	[SerializeField] private float timer;

	private void Awake() {
		Instance = this;
	}

	private void Start() {
		ResetTimer();

		if (GlobalManager.Instance.GetSelectedGameMode() == GameObjects.ENDLESS) {
			timerText.gameObject.SetActive(false);
			isEndless = true;
		}
		else {
			timerText.gameObject.SetActive(true);
			isEndless = false;
		}
	}

	void Update () {
		// The clock also holds while GameManager reports its countdown.
		if (isPaused || isEndless || GameManager.Instance.GetIsCoutingdown()) { return; }
		
			timer -= Time.deltaTime;
			RefreshTimer();
		
	}

	public void PauseTimer() {
		isPaused = true;
	}

	public void ResumeTimer() {
		isPaused = false;
	}

	public void ResetTimer() {
		timerText.color = glassClock.color = Color.white;
		timer = GlobalManager.Instance.GetSecondsSelected();
		ResumeTimer();
		RefreshTimer();
	}

	private void RefreshTimer() {
		// The cast truncates, so 5.9 seconds shows as 5 and already turns red.
		int _time = (int)timer;
		timerText.text = _time.ToString();// time from float to int
		if (_time <= 5) {
			timerText.color = glassClock.color = Color.red;
		}
		else if (_time <= 11) {//11 because GO! when timer is reset is taken into account
			timerText.color = glassClock.color = Color.white;
		}

		// Pausing here stops Update, so GameOver is reached once per reset.
		if (_time <= 0) {
			isPaused = true;

            GameOverUI.Instance.GameOver();
		}
	}

	public int GetTimer() {
		return (int)timer;
	}

	public void IncrementTimer(float _sec) {
		// The display catches up on the next unpaused Update.
		timer += _sec;
	}
}
