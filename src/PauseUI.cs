/*
 * Handles the in-game pause menu and sets Time.timeScale on pause and resume. Pausing and resuming
 * toggle the pause, game, touch and pause-button objects owned by GameManager. It also restarts
 * the game, quits to an earlier scene and shows the theme's pause logo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseUI : MonoBehaviour
{
    public static PauseUI Instance;

    [SerializeField]
    private Image pauseLogo;

    [SerializeField]
    private List<Sprite> logoSprites = new List<Sprite>();

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (GameManager.Instance.GetIsCoutingdown() || GameManager.Instance.GetGameOver())
        {
            return;
        }
    }

    public void PauseGame()
    {
        GameManager.Instance.IsPaused = true;
        // SwitchState flips each object rather than setting it, so PauseGame and ResumeGame must
        // alternate to stay in step.
        SwitchState();
        GameManager.Instance.powersUI.SetActive(false);

        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        GameManager.Instance.IsPaused = false;
        SwitchState();

        // In game mode 0, levels 0 and 1 keep the powers bar hidden after resuming; every other
        // case shows it.
        if (GlobalManager.Instance.GetSelectedGameMode() == 0 && (GlobalManager.Instance.GetLevelSelected() == 0 || GlobalManager.Instance.GetLevelSelected() == 1))
        {
            GameManager.Instance.powersUI.SetActive(false);
        }
        else
        {
            GameManager.Instance.powersUI.SetActive(true);
        }

        Time.timeScale = 1;
    }

    public void QuitGame()
    {
        GameManager.Instance.IsPaused = false;
        // Time scale is restored before leaving, since a paused game has it at 0.
        Time.timeScale = 1;

        // Marks the return, which lets MenuManager roll for an ad on the menu.
        GlobalManager.Instance.SetFromGame(true);
        
        // Loads the scene two build indices before the current one.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 2);
    }

    public void SwitchState()
    {
        GameManager.Instance.pauseUI.SetActive(!GameManager.Instance.pauseUI.activeSelf);
        GameManager.Instance.gameUI.SetActive(!GameManager.Instance.gameUI.activeSelf);
        GameManager.Instance.touchUI.SetActive(!GameManager.Instance.touchUI.activeSelf);

        GameManager.Instance.pauseButton.SetActive(!GameManager.Instance.pauseButton.activeSelf);
    }

    public void RestartGame()
    {
        GameManager.Instance.IsPaused = false;
        Time.timeScale = 1;

        GameManager.Instance.ResetGame();
    }

    public void ChangeLogo()
    {
        if (pauseLogo != null)
        {
            // Logo sprites are indexed by theme number.
            pauseLogo.sprite = logoSprites[GlobalManager.Instance.GetThemeSelected()];
        }
    }
}
