/*
 * Runs the main-menu panel for choosing a game mode. It checks the unlock conditions kept by
 * GlobalManager, shows the lock overlays, records the chosen mode and loads a game scene by offset
 * from the current build index. Campaign loads the next scene with 30 seconds set, and endless
 * loads the scene two ahead. The timed mode first opens a sub-panel whose SelectSeconds loads that
 * same scene. Back plays a closing animation, shows the menu again after 0.6 seconds, and Update
 * hides the panel once the animator reaches ExitState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameModeUI : MonoBehaviour {
  /// <summary>
  /// UNLOCK_ENDLESS is passed as a level to CalculateStarsToUnlockLevel. UNLOCK_TIME is compared
  /// with GetFirstScore.
  /// </summary>
  private const int UNLOCK_ENDLESS = 5;
  private const int UNLOCK_TIME = 999;

  private Animator animator;
  private bool animationEnded;
  private bool timeIsSelected;

  [SerializeField] private GameObject endlessButton;
  [SerializeField] private GameObject levelButton;
  [SerializeField] private GameObject timeButton;

  private void Start() {
    timeIsSelected = false;
    animator = MenuManager.Instance.gameModeUI.GetComponent<Animator>();
  }

  /// <summary>
  /// Each button needs a child named "Locked", because Find looks it up by that name.
  /// </summary>
  public void SetupGameMode() {
    if (GlobalManager.Instance.CalculateStarsToUnlockLevel(UNLOCK_ENDLESS)
          > GlobalManager.Instance.GetTotalStars())
      endlessButton.transform.Find("Locked").gameObject.SetActive(true);
    else
      endlessButton.transform.Find("Locked").gameObject.SetActive(false);

    if (GlobalManager.Instance.GetFirstScore() < UNLOCK_TIME)
      timeButton.transform.Find("Locked").gameObject.SetActive(true);
    else
      timeButton.transform.Find("Locked").gameObject.SetActive(false);
  }

  public void SelectCampaignMode() {
    // Mode 0 is the value GameManager checks for campaign rules.
    GlobalManager.Instance.SelectGameMode(0);
    GlobalManager.Instance.SetSecondsSelected(30);
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
  }

  public void SelectEndlessMode() {
    if (GlobalManager.Instance.CalculateStarsToUnlockLevel(UNLOCK_ENDLESS)
                > GlobalManager.Instance.GetTotalStars()) {
      endlessButton.GetComponentInParent<Animator>().SetTrigger("Locked");
      AudioManager.Instance.Play("Locked");
      return;
    }
    GlobalManager.Instance.SelectGameMode(GameObjects.ENDLESS);
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
  }

  public void SelectTimeMode() {
    if (GlobalManager.Instance.GetFirstScore() < UNLOCK_TIME) {
      timeButton.GetComponentInParent<Animator>().SetTrigger("Locked");
      AudioManager.Instance.Play("Locked");
      return;
    }

    MenuManager.Instance.gameModeUI.SetActive(true);
    // A second press while the sub-panel is open closes it again.
    if (timeIsSelected) {
      BackFromTime();
      return;
    }
    timeIsSelected = true;

    GlobalManager.Instance.SelectGameMode(GameObjects.TIME);

    animator.SetTrigger("OpenTimeMode");
  }

  private void SelectButton(int index) {
    GlobalManager.Instance.SelectGameMode(index);
  }

  private void Update() {
    // Waits, after Back, until animator layer 0 reaches the state named "ExitState".
    if (animationEnded)
      if (animator.GetCurrentAnimatorStateInfo(0).IsName("ExitState"))
        CloseGameModeUI();
  }

  public void Back() {
    // Stops repeated presses until CloseGameModeUI clears the flag.
    if (animationEnded)
      return;

    timeIsSelected = false;

    animator.SetTrigger("Close");
    animationEnded = true;
    StartCoroutine("CloseGameModeUICoroutine");
    AudioManager.Instance.Play("Meteorite");
  }

  public void BackFromTime() {
    timeIsSelected = false;
    animator.SetTrigger("CloseTimeMode");
  }

  private IEnumerator CloseGameModeUICoroutine() {
    yield return new WaitForSeconds(0.6f);
    MenuManager.Instance.menuUI.SetActive(true);
  }
  public void CloseGameModeUI() {
    animationEnded = false;
    MenuManager.Instance.gameModeUI.SetActive(false);
    MenuManager.Instance.menuUI.SetActive(true);
  }

  /// <summary>
  /// Only sets the seconds. The mode was already stored by SelectTimeMode.
  /// </summary>
  public void SelectSeconds(float _time) {
    timeIsSelected = false;
    GlobalManager.Instance.SetSecondsSelected(_time);
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
  }

}
