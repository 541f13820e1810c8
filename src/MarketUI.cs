/*
 * Runs the market screen, where coins buy power-ups and themes and an owned theme can be made the
 * active one. Coins, power counts, owned themes, the active theme and the language all live in
 * GlobalManager. This component only holds the theme being browsed and the tab shown, and it
 * redraws labels from GlobalManager after each change. Left and Right cycle the browsed theme, and
 * BuyTheme either buys it or activates it through UseTheme. Too few coins opens a confirm panel
 * that BuyMoreDiamonds closes, optionally switching to the shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarketUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; MenuUI calls SetupMarket through it before showing the market.
    /// </summary>
    public static MarketUI Instance;

    private const int THEME_PRICE = 100;
    private const int POWER_PRICE = 5;

    private Animator animator;

    private bool animationEnded;
    /// <summary>
    /// Index of the theme being browsed, which can differ from the active theme in GlobalManager
    /// until UseTheme is called.
    /// </summary>
    private int currentThemeSelected;
        

    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Text buyButtonText;

    [SerializeField]
    private Text themeNameText;
    [SerializeField]
    private Image img1;
    [SerializeField]
    private Image img2;

    [SerializeField]
    private Sprite[] themeSprites = new Sprite[8];

    private string[] themesNames = new string[4];

    [SerializeField]
    private Text[] powerAmountText = new Text[3];

    [SerializeField]
    private Image[] buttons = new Image[2];
    [SerializeField]
    private GameObject[] borders = new GameObject[2];

    /// <summary>
    /// Tab currently shown, 0 for powers and 1 for themes; UseTheme reads it to repaint the tab
    /// buttons in the new theme's colors.
    /// </summary>
    private int selectedButton;

    [SerializeField]
    private GameObject powersSection;
    [SerializeField]
    private GameObject themesSection;

    /// <summary>
    /// Tab button colors indexed by theme number; this array colors the inactive tab and the next
    /// one colors the active tab.
    /// </summary>
    private Color[] unSelected = new Color[]
    {
        new Color32(32, 27, 26, 255), //food
        new Color32(26, 28, 32, 255), //school
        new Color32(18, 19, 43, 255), //space
        new Color32(109, 39, 0, 255) //halloween
    };

    private Color[] selected = new Color[]
    {
        new Color32(58, 50, 48, 255), //food
        new Color32(51, 53, 58, 255), //school
        new Color32(55, 57, 112, 255), //space
        new Color32(235, 84, 0, 255) //halloween
    };

    [SerializeField]
    private GameObject[] confirmWindowPanels;

    private void Awake()
    {
        Instance = this;

        themesNames[0] = "Food";
        themesNames[1] = "School";
        themesNames[2] = "Space";
        themesNames[3] = "Halloween";
    }

    void Start()
    {
        // The Animator comes from the market root object held by MenuManager rather than from this
        // object, so MenuManager.Instance must already be set.
        animator = MenuManager.Instance.marketUI.GetComponent<Animator>();

        confirmWindowPanels[0].SetActive(false);
        confirmWindowPanels[1].SetActive(false);

        currentThemeSelected = GlobalManager.Instance.GetThemeSelected();
        SelectTheme(currentThemeSelected);

        // Browsed and active indices match here, so UseTheme refreshes background, colors and tab
        // buttons without restarting the theme music.
        UseTheme();
        OpenPowersSection();
    }

    void Update()
    {
        // animationEnded is set only by Back, so the market closes only after a Close trigger has
        // played through to the ExitState.
        if (animationEnded)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("ExitState"))
            {
                CloseMarketUI();
            }
        }
    }

    public void Back()
    {
        // Ignores repeated Back presses while the close animation is running.
        if (animationEnded)
        {
            return;
        }

        animator.SetTrigger("Close");
        animationEnded = true;

        // The menu reappears after 0.6 seconds, while the market itself is hidden later by Update
        // once the animator reaches its exit state.
        StartCoroutine("CloseMarketUICoroutine");
        AudioManager.Instance.Play("Meteorite");
    }

    IEnumerator CloseMarketUICoroutine()
    {
        yield return new WaitForSeconds(0.6f);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void CloseMarketUI()
    {
        animationEnded = false;
        MenuManager.Instance.marketUI.SetActive(false);
        MenuManager.Instance.menuUI.SetActive(true);
    }

    public void Right()
    {
        // Wraps to 0 after the last theme; with four themes, index 3 goes to 0.
        currentThemeSelected = (currentThemeSelected + 1) >= GlobalManager.Instance.GetNThemes() ? 0 : currentThemeSelected + 1;
        SelectTheme(currentThemeSelected);
    }

    public void Left()
    {
        // Wraps from 0 to the last index; with four themes, 0 becomes 3.
        currentThemeSelected = (currentThemeSelected - 1) < 0 ? GlobalManager.Instance.GetNThemes() - 1 : currentThemeSelected - 1;
        SelectTheme(currentThemeSelected);
    }

    void SelectTheme(int _index)
    {
        // Out-of-range indices leave the display unchanged.
        if (_index < 0 || _index >= GlobalManager.Instance.GetNThemes())
        {
            return;
        }

        themeNameText.text = themesNames[_index];

        img1.sprite = themeSprites[_index * 2];
        img2.sprite = themeSprites[(_index * 2) + 1];

        // The button label has three states: active theme, owned but not active, and not owned.
        // Each label array is indexed by the language number from GlobalManager.
        if (GlobalManager.Instance.GetPurchasedThemes(_index))
        {
            if (_index == GlobalManager.Instance.GetThemeSelected())
            {
                string[] txt = {"used", "usato", "folosit", "使用中"};
                buyButtonText.text = txt[GlobalManager.Instance.GetLanguageSelected()];
            }
            else
            {
                string[] txt = {"use", "usa", "foloseste", "选择"};
                buyButtonText.text = txt[GlobalManager.Instance.GetLanguageSelected()];
            }
        }
        else
        {
            string[] txt = {"buy", "compra", "cumpara", "КУПИТЬ"};
            buyButtonText.text = txt[GlobalManager.Instance.GetLanguageSelected()];
        }
    }

    void UseTheme()
    {
        int index = -1;

        // The old theme's music stops only when the browsed theme differs from the active one.
        // index records that a switch happened, so the new track starts after the selection is
        // saved.
        if (currentThemeSelected != GlobalManager.Instance.GetThemeSelected())
        {
            AudioManager.Instance.Stop("Theme" + GlobalManager.Instance.GetThemeSelected());

            index = GlobalManager.Instance.GetThemeSelected();
        }

        GlobalManager.Instance.SetThemeSelected(currentThemeSelected);

        string[] txt = {"used", "usato", "folosit", "使用中"};
        buyButtonText.text = txt[GlobalManager.Instance.GetLanguageSelected()];

        // Background and theme colors read the active theme from GlobalManager, so they must run
        // after SetThemeSelected.
        BackgroundUI.Instance.ChangeBackground();
        ThemeUI.Instance.ChangeColor();

        if (index != -1)
        {
            AudioManager.Instance.Play("Theme" + GlobalManager.Instance.GetThemeSelected());
        }

        // Repaints the tab buttons, whose colors depend on the active theme.
        SelectSection(selectedButton);
    }

    public void BuyTheme()
    {
        // An owned theme is activated instead of bought. Otherwise, with fewer than 100 coins the
        // confirm panel opens and nothing is spent.
        if (GlobalManager.Instance.GetPurchasedThemes(currentThemeSelected))
        {
            UseTheme();
            return;
        }

        if (GlobalManager.Instance.GetCoins() < THEME_PRICE)
        {
            OpenConfirmPanel();
            return;
        }

        GlobalManager.Instance.DecrementCoins(THEME_PRICE);
        GlobalManager.Instance.SetPurchasedThemes(currentThemeSelected, true);

        // After buying, the theme is owned but not yet active, so the label offers to use it.
        string[] txt = {"use", "usa", "foloseste", "选择"};
        buyButtonText.text = txt[GlobalManager.Instance.GetLanguageSelected()];

        UpdateCoins();
    }

    /// <summary>
    /// _index picks one of the three powers and also indexes powerAmountText. Each purchase costs 5
    /// coins and adds one unit through IncrementPower.
    /// </summary>
    public void BuyPower(int _index)
    {
        if (GlobalManager.Instance.GetCoins() < POWER_PRICE)
        {
            OpenConfirmPanel();
            return;
        }

        GlobalManager.Instance.DecrementCoins(POWER_PRICE);
        GlobalManager.Instance.IncrementPower(_index);

        powerAmountText[_index].text = GlobalManager.Instance.GetPower(_index).ToString();

        UpdateCoins();
    }

    /// <summary>
    /// Run before the market is shown, so power counts, coin balance and the browsed theme come
    /// from GlobalManager and not from the last visit.
    /// </summary>
    public void SetupMarket()
    {
        for (int i = 0; i < 3; i++)
        {
            powerAmountText[i].text = GlobalManager.Instance.GetPower(i).ToString();
        }

        UpdateCoins();

        currentThemeSelected = GlobalManager.Instance.GetThemeSelected();
        SelectTheme(currentThemeSelected);
    }

    void UpdateCoins()
    {
        coinsText.text = GlobalManager.Instance.GetCoins().ToString();
    }

    public void OpenPowersSection()
    {
        SelectSection(0);
    }

    public void OpenThemesSection()
    {
        SelectSection(1);
    }

    /// <summary>
    /// Shows the chosen section, hides the other, and shows the border on the tab that is not
    /// selected. Both tab colors come from the active theme's pair of colors.
    /// </summary>
    void SelectSection(int index)
    {
        selectedButton = index;
        
        powersSection.SetActive(index == 0);
        themesSection.SetActive(index == 1);

        borders[0].SetActive(index != 0);
        borders[1].SetActive(index != 1);

        int indexTheme = GlobalManager.Instance.GetThemeSelected();

        buttons[0].color = index == 0 ? selected[indexTheme] : unSelected[indexTheme];
        buttons[1].color = index == 1 ? selected[indexTheme] : unSelected[indexTheme];
    }

    public void BuyMoreDiamonds(bool _boolean)
    {
        // Either answer closes the confirm panel. A true answer also refreshes and opens the shop,
        // hiding the market directly without its close animation.
        animator.SetTrigger("CloseConfirm");

        confirmWindowPanels[0].SetActive(false);
        confirmWindowPanels[1].SetActive(false);

        if (_boolean)
        {
            AudioManager.Instance.Play("Meteorite");
            ShopUI.Instance.SetupShop();
            MenuManager.Instance.marketUI.SetActive(false);
            MenuManager.Instance.shopUI.SetActive(true);
            return;
        }
    }
    
    /// <summary>
    /// Shows both confirm panel objects and triggers OpenConfirm; BuyMoreDiamonds reverses both
    /// steps.
    /// </summary>
    void OpenConfirmPanel()
    {
        confirmWindowPanels[1].SetActive(true);
        confirmWindowPanels[0].SetActive(true);
        
        animator.SetTrigger("OpenConfirm");
    }
}
