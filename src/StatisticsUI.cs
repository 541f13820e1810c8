/*
 * Runs the statistics screen, which has three tabs: index 0 shows time-mode scores, 1 the top
 * three endless scores and 2 the per-level stats. Each Open method calls SelectButton to show its
 * panel and color the tab buttons for the current theme, then fills its texts from GlobalManager.
 * Resetting records after confirmation reopens whichever tab was selected so it shows the cleared
 * values. Closing follows the same sequence as the shop: a flag, the Close trigger, the menu
 * re-enabled after a delay, and ExitState polling in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class StatisticsUI : MonoBehaviour
{
    //Singleton
    public static StatisticsUI Instance;

    Animator animator;

    [SerializeField] GameObject endlessScoreGO;
    [SerializeField] GameObject levelsScoreGO;
    [SerializeField] GameObject timeScoreGO;

    [SerializeField] private Text[] endlessScoreText = new Text[3];
    [SerializeField] private Text[] levelsScoreText = new Text[2];
    [SerializeField] private Text[] timeScoreText = new Text[2];

    [SerializeField] private Image[] buttons = new Image[3];
    [SerializeField] private GameObject[] swipeLevelsStats = new GameObject[2];

    /// <summary>
    /// The darker color marks the selected tab; there is one entry per theme index 0 to 3, paired
    /// by index with unSelected.
    /// </summary>
    private Color[] selected = new Color[4] {
        new Color32(32, 27, 26, 255),
        new Color32(26, 28, 32, 255),
        new Color32(18, 19, 43, 255),
        new Color32(109, 39, 0, 255)
    };

    private Color[] unSelected = new Color[4] {
        new Color32(58, 50, 48, 255),
        new Color32(51, 53, 58, 255),
        new Color32(55, 57, 112, 255),
        new Color32(235, 84, 0, 255)
    };

    bool animationEnded;
    int selectedButton;

    [SerializeField]
    GameObject confirmWindowPanel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        animator = MenuManager.Instance.statisticsUI.GetComponent<Animator>();
        confirmWindowPanel.SetActive(false);
        // The endless tab is the one shown when the screen starts.
        OpenEndlessScore();
    }

    public void OpenTimeScore() {
        SelectButton(0);
        timeScoreText[0].text = GlobalManager.Instance.GetTimeScore(0).ToString();
        timeScoreText[1].text = GlobalManager.Instance.GetTimeScore(1).ToString();
    }

    public void OpenEndlessScore() {
        SelectButton(1);
        endlessScoreText[0].text = GlobalManager.Instance.GetFirstScore().ToString();
        endlessScoreText[1].text = GlobalManager.Instance.GetSecondScore().ToString();
        endlessScoreText[2].text = GlobalManager.Instance.GetThirdScore().ToString();
    }

    public void OpenLevelsStats() {
        SelectButton(2);
        // Level stats are split into two pages: the first two texts make up the first page and any
        // later ones start hidden.
        for (int i = 0; i < 2; ++i) {
            levelsScoreText[i].gameObject.SetActive(true);
        }
        for (int i = 2; i < levelsScoreText.Length; ++i) {
            levelsScoreText[i].gameObject.SetActive(false);
        }
        swipeLevelsStats[0].SetActive(true);
        swipeLevelsStats[1].SetActive(false);
        // Every text gets its string, hidden ones included, so a swipe needs no refill.
        for (int i = 0; i < levelsScoreText.Length; ++i) {
            levelsScoreText[i].text = GlobalManager.Instance.LevelsScoreToScreen(i);
        }
    }

    public void SwipeLevelsStats() {
        // Flips every text and both page markers, so each call swaps the visible page as long as
        // the two pages start opposite, as OpenLevelsStats sets them.
        for (int i = 0; i < levelsScoreText.Length; ++i) {
            levelsScoreText[i].gameObject.SetActive(!levelsScoreText[i].gameObject.activeSelf);
        }

        for (int i = 0; i < swipeLevelsStats.Length; ++i) {
            swipeLevelsStats[i].SetActive(!swipeLevelsStats[i].activeSelf);
        }
    }

    private void SelectButton(int index) {
        selectedButton = index;
        timeScoreGO.SetActive(index == 0);
        endlessScoreGO.SetActive(index == 1);
        levelsScoreGO.SetActive(index == 2);

        // The theme index picks the color pair: for theme 2 on the endless tab, buttons[1] gets
        // selected[2] and the other two get unSelected[2].
        int indexTheme = GlobalManager.Instance.GetThemeSelected();
        buttons[0].color = index == 0 ? selected[indexTheme] : unSelected[indexTheme];
        buttons[1].color = index == 1 ? selected[indexTheme] : unSelected[indexTheme];
        buttons[2].color = index == 2 ? selected[indexTheme] : unSelected[indexTheme];
    }

    private void Update()
    {
        //BackButton when the exit animation has ended.
        if (animationEnded)
        {
            // Hides the screen once layer 0 reaches ExitState; Back's flag keeps this check off
            // until a close has started.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("ExitState"))
            {
                CloseStatisticsUI();
            }
        }
    }

    //Animation plays, closing the Window and returning to the Menu 
    public void Back()
    {
        // Ignores repeat presses while the close animation runs.
        if (animationEnded) { return; }

        animator.SetTrigger("Close");
        animationEnded = true;
        // Started by name, so the method must keep the name CloseStatisticsCoroutine.
        StartCoroutine("CloseStatisticsCoroutine");
        AudioManager.Instance.Play("Meteorite");
    }

    IEnumerator CloseStatisticsCoroutine()
    {
        yield return new WaitForSeconds(0.6f);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void CloseStatisticsUI()
    {
        animationEnded = false;
        MenuManager.Instance.statisticsUI.SetActive(false);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void ResetButton() {
        confirmWindowPanel.SetActive(true);
        animator.SetTrigger("OpenConfirm");
    }

    /// <summary>
    /// True clears every record before the panel closes; false only closes it.
    /// </summary>
    public void ResetData(bool _boolean) {
        if (_boolean) {
            ResetDataConfirmed();
        }
        animator.SetTrigger("CloseConfirm");
        confirmWindowPanel.SetActive(false);
    }

    private void ResetDataConfirmed() {
        // All records are cleared, not only the selected tab's.
        GlobalManager.Instance.ResetAllRecords();
        // Reopening the selected tab redraws it with the cleared values.
        switch (selectedButton) {
            case 0:
                OpenTimeScore();
                break;
            case 1:
                OpenEndlessScore();
                break;
            case 2:
                OpenLevelsStats();
                break;
        }
    }

}
