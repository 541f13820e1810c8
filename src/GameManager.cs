/*
 * Runs one round of a timed sorting game. A themed three-step countdown plays first. Cards then
 * wait in a five-slot queue, and the player sends the last card left or right with the A and D
 * keys or through LeftHand and RightHand. SetupGame resets all round state, CreateLevel turns the
 * level number into rule flags and extra sort slots, and CreateElement fills the queue. Update
 * drains the reaction timer each frame. SortTo checks the card against the chosen side, then
 * scores or penalizes and calls NextElement. After a finished rewarded ad, StartingCoroutine runs
 * again with revived set, so SetupGame is skipped and the board is kept.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {
  /// <summary>
  /// These are absolute indexes into sortTypes and sortTypesGray, with no theme offset, and they
  /// are also the values stored on X and swap cards. Ordinary card and slot values stay within 0 to
  /// 5, so these two never equal an ordinary value.
  /// </summary>
  private static int XLETTER_INDEX = 24;
  private static int SWAP_INDEX = 25;

  public static GameManager Instance;

  public bool IsPaused { get; set; }

  /// <summary>
  /// Ordinary sprites sit in blocks of six per theme: a card of value v in theme t uses index t * 6
  /// + v.
  /// </summary>
  [SerializeField] private List<Sprite> sortTypes = new List<Sprite>();
  [SerializeField] private List<Sprite> sortTypesGray = new List<Sprite>();
  [SerializeField] private List<Image> elementsToSortUI = new List<Image>();
  [SerializeField] private List<ElementType> leftSortTypesUI =
    new List<ElementType>();
  [SerializeField] private List<ElementType> rightSortTypesUI =
      new List<ElementType>();
  /// <summary>
  /// Countdown sprites sit in blocks of three per theme, so theme 2 uses indexes 6, 7 and 8.
  /// </summary>
  [SerializeField] private List<Sprite> countdownSprites = new List<Sprite>();
  [SerializeField] private List<Sprite> countdownSpritesGray = new List<Sprite>();
  [SerializeField] private Image[] countdownImages;
  [SerializeField] private GameObject clone;
  private Animator cloneAnimator;
  private Animator gameUIAnimator;

  /// <summary>
  /// Queue of five cards. The last index holds the card to sort now, and new cards enter at index
  /// 0.
  /// </summary>
  private Element[] elementsToSort;
  /// <summary>
  /// Active slot count per side. SetupGame sets each to 1, and CreateLevel adds a slot on the left
  /// at levels 10 and 32 and on the right at 21 and 43.
  /// </summary>
  private int leftElementsCount = 1;
  private int rightElementsCount = 1;
  /// <summary>
  /// Rule flags set by CreateLevel: letterX 1 allows X cards, toSwitch allows swap cards and side
  /// swaps, coloredShapes chooses the colored or gray sprites, and hideBackCards fades the cards
  /// waiting behind.
  /// </summary>
  private int letterX = 0;
  private bool toSwitch = false;
  private bool coloredShapes = true;
  private bool hideBackCards = false;

  [SerializeField] private Sprite transparentSprite;

  /// <summary>
  /// -1 never equals a real level, so the first CreateLevel after SetupGame always applies its
  /// rules.
  /// </summary>
  private int previousLevel = -1;
  private int themeSelected;

  /// <summary>
  /// Seconds left for the current card, counting down from maxReactionTimeGame.
  /// </summary>
  private float timer;
  private bool gameOver = false;
  private bool isCountingdown;
  private float maxReactionTimeGame;
  private bool revived;
  private bool shieldIsActive;

  [SerializeField] private Text tipsText; //When first game

  [SerializeField] private float lastReactionTime;

  [SerializeField] private Transform countdown2secRect;
  public GameObject gameUI;
  public GameObject scoreUI;
  public GameObject pauseUI;
  public GameObject backgroundUI;
  public GameObject gameOverUI;
  public GameObject countdownUI;
  public GameObject touchUI;
  public GameObject pauseButton;
  public GameObject tipsUI;
  public GameObject powersUI;

  private void Awake() {
    Instance = this;
	
	Advertisement.Initialize("YOUR_GAME_ID");
  }
  private void Start () {
    BackgroundUI.Instance.ChangeBackground(); //Change Color
    ThemeUI.Instance.ChangeColor(); //Change Color
    PauseUI.Instance.ChangeLogo(); //Change Color
    Translation.Instance.ChangeLanguage(); //Change Language

    themeSelected = GlobalManager.Instance.GetThemeSelected();
    StartCoroutine("StartingCoroutine");
  }

  /// <summary>
  /// Disables input and shows only the countdown. Three gray digits turn colored one by one, which
  /// takes 2.8 seconds in total before the game panels appear.
  /// </summary>
  private IEnumerator StartingCoroutine() {
    isCountingdown = true;
    touchUI.SetActive(false);
    gameUI.SetActive(false);
    backgroundUI.SetActive(true);
    scoreUI.SetActive(false);
    pauseUI.SetActive(false);
    gameOverUI.SetActive(false);
    countdownUI.SetActive(true);
    pauseButton.SetActive(false);
    powersUI.SetActive(false);

    for (int i = 0; i < 3; ++i) {
      countdownImages[i].sprite = countdownSpritesGray[i + (3 * themeSelected)];
    }
    yield return new WaitForSeconds(0.2f);
    countdownImages[0].sprite = countdownSprites[0 + (3 * themeSelected)];
    yield return new WaitForSeconds(0.8f);
    countdownImages[1].sprite = countdownSprites[1 + (3 * themeSelected)];
    yield return new WaitForSeconds(0.8f);
    countdownImages[2].sprite = countdownSprites[2 + (3 * themeSelected)];
    yield return new WaitForSeconds(1f);
    
    ActivateScene();
    // On a revive, SetupGame is skipped, so the queue, flags, slots and powers from before the
    // game over stay as they were.
    if (!revived) {
      SetupGame();
      PowersUI.Instance.ResetPowers();
    }
 
    //Tips when first game
    if (GlobalManager.Instance.GetGamesPlayed() <= 0 && !revived) {
      tipsText.text = string.Empty;
      tipsUI.SetActive(true);
      gameUIAnimator.SetTrigger("FirstGame");
      yield return new WaitForSeconds(2f);
    }
    else if (GlobalManager.Instance.GetLevelSelected() == 1 && !revived) { //Tips new level 1
      tipsText.text = "DON'T TOUCH";
      tipsUI.SetActive(true);
      gameUIAnimator.SetTrigger("ShowX");
      yield return new WaitForSeconds(3f);
    }
    else if (GlobalManager.Instance.GetLevelSelected() == 2 && !revived) { //Tips new level 2
      tipsText.text = "COLORS WILL CHANGE";
      tipsUI.SetActive(true);
      gameUIAnimator.SetTrigger("ShowGray");
      yield return new WaitForSeconds(3f);
    }
    else if (GlobalManager.Instance.GetLevelSelected() == 3 && !revived) { //Tips new level 3
      tipsText.text = "CARDS WILL FADE";
      tipsUI.SetActive(true);
      gameUIAnimator.SetTrigger("HideCards");
      yield return new WaitForSeconds(3f);
    }
    tipsUI.SetActive(false); //Tips off
    // Campaign levels 0 and 1 keep the powers panel hidden.
    if (GlobalManager.Instance.GetSelectedGameMode() == 0 && (GlobalManager.Instance.GetLevelSelected() == 0 || GlobalManager.Instance.GetLevelSelected() == 1))
      powersUI.SetActive(false);
    else
      powersUI.SetActive(true);
    // Cleared only after the tips, so Update and SortTo ignore input until then.
    isCountingdown = false;
  }

  private void Update() {
    if (gameOver || isCountingdown || IsPaused)
      return;

    RefreshTimer();

    // The else means only one key is handled per frame, with A winning if both are pressed.
    if (Input.GetKeyDown(KeyCode.A))
      LeftHand();
    else if (Input.GetKeyDown(KeyCode.D))
      RightHand();
  }

  public void LeftHand() {
    SortTo(true);
  }

  public void RightHand() {
    SortTo(false);
  }

  /// <summary>
  /// Rebuilds all round state. The order matters: the level must be set before CreateLevel, the
  /// slots before the queue is filled, and the queue before RefreshGame.
  /// </summary>
  private void SetupGame() {
    cloneAnimator = clone.GetComponent<Animator>();
    gameUIAnimator = gameUI.GetComponent<Animator>();

    // Campaign levels 0 and 1 get longer limits of 3 and 2 seconds. ResetTimer below then
    // overwrites the timer that SlowTime scaled.
    if (GlobalManager.Instance.GetSelectedGameMode() == 0 && 
        GlobalManager.Instance.GetLevelSelected() == 0)
      SlowTime(3);
    else if (GlobalManager.Instance.GetSelectedGameMode() == 0 &&
        GlobalManager.Instance.GetLevelSelected() == 1)
      SlowTime(2);
    else
      maxReactionTimeGame = GlobalManager.Instance.GetMaxReactionTime();

    // Hides every slot, then shows only the first slot on each side. CreateLevel shows more as
    // levels require.
    foreach (ElementType item in leftSortTypesUI)
      item.DeactivateObject();
    foreach (ElementType item in rightSortTypesUI)
      item.DeactivateObject();

    leftSortTypesUI[0].ActivateObject();
    rightSortTypesUI[0].ActivateObject();
    elementsToSort = new Element[5];
    previousLevel = -1;
    lastReactionTime = 0;
    letterX = 0;
    shieldIsActive = false;
    leftElementsCount = rightElementsCount = 1;
    toSwitch = gameOver = hideBackCards = false;
    coloredShapes = true;

    ResetTimer();

    // Modes other than campaign always start from level 0.
    if (GlobalManager.Instance.GetSelectedGameMode() != 0)
      GlobalManager.Instance.SetLevelSelected(0);

    Level.Instance.SetLevel(GlobalManager.Instance.GetLevelSelected());
    CreateLevel();

    // Left slots get the even values 0, 2, 4 and right slots the odd values 1, 3, 5. This also
    // undoes any swaps made in an earlier round. Example: theme 1 gives left slot 0 sprite 6 with
    // value 0, and right slot 0 sprite 7 with value 1.
    for (int i = 0; i < leftElementsCount; i++) {
      leftSortTypesUI[i].SetSprite(sortTypes[0 + (themeSelected * 6) + i * 2]);
      leftSortTypesUI[i].SetValue(i * 2);
    }

    for (int i = 0; i < rightElementsCount; i++) {
      rightSortTypesUI[i].SetSprite(sortTypes[0 + (themeSelected * 6) + (i * 2 + 1)]);
      rightSortTypesUI[i].SetValue(i * 2 + 1);
    }

    for (int i = 0; i < elementsToSort.Length; i++)
      elementsToSort[i] = CreateElement();

    // The clone shows the card about to be sorted, for the animation that plays when it is sorted.
    clone.GetComponent<Image>().sprite =
        elementsToSort[elementsToSort.Length - 1].GetSprite();

    RefreshGame();
  }

  /// <summary>
  /// Returns at once unless the level changed. In campaign mode every block whose threshold is at
  /// or below the level runs in order, so later blocks override earlier ones. At level 3, for
  /// example, this gives letterX 0, coloredShapes true and hideBackCards true. In other modes only
  /// the block equal to the level runs, and every other flag keeps its previous value.
  /// </summary>
  private void CreateLevel() {
    int level = Level.Instance.GetLevel();
    int gameMode = GlobalManager.Instance.GetSelectedGameMode();

    if (level == previousLevel)
      return;

    previousLevel = level;

    if ((gameMode == 0 && level >= 0) ||
        (gameMode != 0 && level == 0)) {
      leftSortTypesUI[0].ActivateObject();
      rightSortTypesUI[0].ActivateObject();
    }

    if ((gameMode == 0 && level >= 1) ||
        (gameMode != 0 && level == 1))
      letterX = 1;

    if ((gameMode == 0 && level >= 2) ||
        (gameMode != 0 && level == 2))
    {
      letterX = 0;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 3) ||
        (gameMode != 0 && level == 3))
    {
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 4) ||
        (gameMode != 0 && level == 4))
    {
      hideBackCards = false;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 5) ||
        (gameMode != 0 && level == 5))
      coloredShapes = false;

    if ((gameMode == 0 && level >= 6) ||
        (gameMode != 0 && level == 6))
    {
      letterX = 1;
      toSwitch = false;
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 7) ||
        (gameMode != 0 && level == 7))
    {
      toSwitch = true;
      coloredShapes = true;
      hideBackCards = false;
    }

    if ((gameMode == 0 && level >= 8) ||
        (gameMode != 0 && level == 8))
    {
      letterX = 0;
      toSwitch = false;
      coloredShapes = false;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 9) ||
        (gameMode != 0 && level == 9))
    {
      letterX = 1;
      toSwitch = true;
      coloredShapes = false;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 10) ||
        (gameMode != 0 && level == 10))
    {
      letterX = 0;
      toSwitch = false;
      coloredShapes = true;
      hideBackCards = false;
      // Adds the second left slot and gives it the next unused value through NewLeftSortType. The
      // count must be raised before that call.
      leftSortTypesUI[1].ActivateObject();
      leftElementsCount++;
      NewLeftSortType();
    }

    if ((gameMode == 0 && level >= 11) ||
        (gameMode != 0 && level == 11))
      coloredShapes = false;

    if ((gameMode == 0 && level >= 12) ||
        (gameMode != 0 && level == 12))
    {
      coloredShapes = true;
      letterX = 1;
    }

    if ((gameMode == 0 && level >= 13) ||
        (gameMode != 0 && level == 13))
    {
      letterX = 0;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 14) ||
        (gameMode != 0 && level == 14))
    {
      hideBackCards = false;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 15) ||
        (gameMode != 0 && level == 15))
    {
      toSwitch = false;
      letterX = 1;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 16) ||
        (gameMode != 0 && level == 16))
    {
      toSwitch = true;
      letterX = 0;
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 17) ||
        (gameMode != 0 && level == 17))
    {
      letterX = 1;
      coloredShapes = true;
      hideBackCards = false;
    }

    if ((gameMode == 0 && level >= 18) ||
        (gameMode != 0 && level == 18))
    {
      letterX = 0;
      toSwitch = false;
      coloredShapes = false;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 19) ||
        (gameMode != 0 && level == 19))
      toSwitch = true;

    if ((gameMode == 0 && level >= 20) ||
        (gameMode != 0 && level == 20))
      letterX = 1;

    if ((gameMode == 0 && level >= 21) ||
        (gameMode != 0 && level == 21))
    {
      toSwitch = false;
      letterX = 0;
      hideBackCards = false;
      coloredShapes = true;
      // Adds the second right slot with the next unused value, 3 in campaign order.
      rightSortTypesUI[1].ActivateObject();
      rightElementsCount++;
      NewRightSortType();
    }

    if ((gameMode == 0 && level >= 22) ||
        (gameMode != 0 && level == 22))
      toSwitch = true;

    if ((gameMode == 0 && level >= 23) ||
        (gameMode != 0 && level == 23))
    {
      toSwitch = false;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 24) ||
        (gameMode != 0 && level == 24))
    {
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 25) ||
        (gameMode != 0 && level == 25))
    {
      hideBackCards = false;
      letterX = 1;
    }

    if ((gameMode == 0 && level >= 26) ||
        (gameMode != 0 && level == 26))
      coloredShapes = false;

    if ((gameMode == 0 && level >= 27) ||
        (gameMode != 0 && level == 27))
    {
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 28) ||
        (gameMode != 0 && level == 28))
    {
      letterX = 0;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 29) ||
        (gameMode != 0 && level == 29))
    {
      toSwitch = false;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 30) ||
        (gameMode != 0 && level == 30))
    {
      letterX = 1;
      coloredShapes = true;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 31) ||
        (gameMode != 0 && level == 31))
      coloredShapes = false;

    if ((gameMode == 0 && level >= 32) ||
        (gameMode != 0 && level == 32))
    {
      coloredShapes = true;
      toSwitch = false;
      letterX = 0;
      hideBackCards = false;
      leftSortTypesUI[2].ActivateObject();
      leftElementsCount++;
      NewLeftSortType();
    }

    if ((gameMode == 0 && level >= 33) ||
        (gameMode != 0 && level == 33))
      letterX = 1;

    if ((gameMode == 0 && level >= 34) ||
        (gameMode != 0 && level == 34))
    {
      letterX = 0;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 35) ||
        (gameMode != 0 && level == 35))
    {
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 36) ||
        (gameMode != 0 && level == 36))
    {
      hideBackCards = false;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 37) ||
        (gameMode != 0 && level == 37))
    {
      toSwitch = false;
      hideBackCards = true;
      letterX = 1;
    }

    if ((gameMode == 0 && level >= 38) ||
        (gameMode != 0 && level == 38))
    {
      toSwitch = true;
      letterX = 0;
    }

    if ((gameMode == 0 && level >= 39) ||
        (gameMode != 0 && level == 39))
    {
      hideBackCards = false;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 40) ||
        (gameMode != 0 && level == 40))
    {
      toSwitch = false;
      letterX = 1;
    }

    if ((gameMode == 0 && level >= 41) ||
        (gameMode != 0 && level == 41))
      toSwitch = true;

    if ((gameMode == 0 && level >= 42) ||
        (gameMode != 0 && level == 42))
      hideBackCards = true;

    if ((gameMode == 0 && level >= 43) ||
        (gameMode != 0 && level == 43))
    {
      letterX = 0;
      hideBackCards = false;
      coloredShapes = true;
      toSwitch = false;
      rightSortTypesUI[2].ActivateObject();
      rightElementsCount++;
      NewRightSortType();
    }

    if ((gameMode == 0 && level >= 44) ||
        (gameMode != 0 && level == 44))
      letterX = 1;

    if ((gameMode == 0 && level >= 45) ||
        (gameMode != 0 && level == 45))
    {
      letterX = 0;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 46) ||
        (gameMode != 0 && level == 46))
    {
      coloredShapes = true;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 47) ||
        (gameMode != 0 && level == 47))
    {
      hideBackCards = false;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 48) ||
        (gameMode != 0 && level == 48))
    {
      hideBackCards = true;
      letterX = 1;
      toSwitch = false;
    }

    if ((gameMode == 0 && level >= 49) ||
        (gameMode != 0 && level == 49))
    {
      letterX = 0;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 50) ||
        (gameMode != 0 && level == 50))
    {
      letterX = 1;
      toSwitch = false;
      hideBackCards = false;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 51) ||
        (gameMode != 0 && level == 51))
    {
      letterX = 0;
      hideBackCards = true;
    }

    if ((gameMode == 0 && level >= 52) ||
        (gameMode != 0 && level == 52))
    {
      letterX = 1;
      coloredShapes = true;
      hideBackCards = false;
      toSwitch = true;
    }

    if ((gameMode == 0 && level >= 53) ||
        (gameMode != 0 && level == 53))
    {
      letterX = 0;
      coloredShapes = false;
    }

    if ((gameMode == 0 && level >= 54) ||
        (gameMode != 0 && level == 54))
    {
      letterX = 1;
      hideBackCards = true;
      toSwitch = false;
    }

    if ((gameMode == 0 && level >= 55) ||
        (gameMode != 0 && level == 55))
      toSwitch = true;

    Debug.Log(level);
    Debug.Log("x letter: " + letterX + "\nswitch: " + toSwitch + "\nuncolor: " + !coloredShapes + "\nhide cards: " + hideBackCards);
  }

  /// <summary>
  /// CreateLevel runs first so the new card follows the new rules. Each card moves one slot toward
  /// the end, dropping the card just sorted. Example: [a,b,c,d,e] becomes [new,a,b,c,d], so d is
  /// sorted next.
  /// </summary>
  private void NextElement() {
    CreateLevel();

    for (int i = elementsToSort.Length - 1; i > 0; i--)
      elementsToSort[i] = elementsToSort[i - 1];
    elementsToSort[0] = CreateElement();

    RefreshGame();
  }

  /// <summary>
  /// Builds one card. Random.Range on ints excludes the maximum, so with theme 1 and counts 2 and 1
  /// the index is 6, 7 or 8.
  /// </summary>
  private Element CreateElement() {
    bool swap = false;
    Element temp = new Element();
    int random = UnityEngine.Random.Range(0 + (themeSelected * 6),
      leftElementsCount + rightElementsCount + (themeSelected * 6));

    // Range(1, 20) returns 1 to 19, so only 19 passes. That gives a 1 in 19 chance of an X card
    // while letterX is 1.
    random = UnityEngine.Random.Range(1, 20) > 18 && letterX == 1 ?
          XLETTER_INDEX : random;

    if (random == XLETTER_INDEX)
      swap = true;

    // A separate 1 in 19 roll while toSwitch is set. It replaces any card already chosen,
    // including an X card.
    if (toSwitch && UnityEngine.Random.Range(1, 20) > 18) {
      random = SWAP_INDEX;
      swap = true;
    }

    temp.SetSprite(coloredShapes ? sortTypes[random] : sortTypesGray[random]);
    // Ordinary cards store their value within the theme (0 to 5). X and swap cards keep their
    // absolute index.
    temp.SetValue(swap ? random : random - (themeSelected * 6));
    temp.SetColor(Color.white);

    return temp;
  }

  private void RefreshGame() {
	// The opacity for each queue position. The card to sort is fully opaque, the next one is half
	// opaque, and the cards further back are almost invisible.
	float[] opacity =  { 0.05f, 0.07f, 0.1f, 0.5f, 1 };
    for (int i = 0; i < elementsToSort.Length; i++) {
      if(!hideBackCards)
        elementsToSortUI[i].color = elementsToSort[i].GetColor();
      else
        elementsToSortUI[i].color = new Color(1f, 1f, 1f, opacity[i]);
      elementsToSortUI[i].sprite = elementsToSort[i].GetSprite();
    }
  }

  /// <summary>
  /// LeftHand and RightHand are public, so this guard also covers calls that do not come through
  /// Update.
  /// </summary>
  private void SortTo(bool _toLeft) {
    if (gameOver || isCountingdown || IsPaused)
      return;

    int itemsCount = _toLeft ? leftElementsCount : rightElementsCount;
    int index = 0;
    clone.GetComponent<Image>().sprite =
        elementsToSort[elementsToSort.Length - 1].GetSprite();
    // Only the first itemsCount slots of the side count. The break stops before any inactive
    // slots.
    foreach (ElementType item in _toLeft ? leftSortTypesUI : rightSortTypesUI) {
      if (index == itemsCount)
        break;
      // A swap card matches any active slot on either side. An X card (24) never equals a slot
      // value, so sorting it always takes the wrong path below, and it can only be scored by
      // letting the timer run out.
      if (elementsToSort[elementsToSort.Length - 1].GetValue() == item.GetValue() ||
        elementsToSort[elementsToSort.Length - 1].GetValue() == SWAP_INDEX) {
        item.GetGameObject().GetComponent<Animator>().SetTrigger("Play");

        string anim = string.Empty;
        // Builds trigger names like "Left1" for the second left slot.
        anim += _toLeft ? "Left" : "Right";
        anim += index.ToString();
        
        if (!gameOver) {
          if (elementsToSort[elementsToSort.Length - 1].GetValue() == 
              SWAP_INDEX) {
            cloneAnimator.SetTrigger("Up");
            SwitchSortTypes();
          }
          else
            cloneAnimator.SetTrigger(anim);
        }
        AudioManager.Instance.Play("Right");
        // StopTimer scores the current card, so it must run before NextElement shifts the queue.
        StopTimer();
        NextElement();
        return;
      }
      ++index;
    }
    // Reached when no active slot matched. The shield blocks the score loss and shows a different
    // animation, but the timer still resets and the queue still advances.
    cloneAnimator.SetTrigger("Down");
    if (!shieldIsActive)
      gameUIAnimator.SetTrigger("Wrong");
    else
      gameUIAnimator.SetTrigger("Protected");
    AudioManager.Instance.Play("Wrong");
    ResetTimer();
    if(!shieldIsActive)
      ScoreUI.Instance.DecrementScore();
    NextElement();
  }

  public void DisOrActShield(bool _boolean) {
    shieldIsActive = _boolean;
  }

  private void ActivateScene() {
    countdownUI.SetActive(false);
    scoreUI.SetActive(true);
    gameUI.SetActive(true);
    touchUI.SetActive(true);
    backgroundUI.SetActive(true);
    pauseUI.SetActive(false);
    gameOverUI.SetActive(false);
    pauseButton.SetActive(true);
    powersUI.SetActive(false);
  }
  /// <summary>
  /// Swaps the sprite and value of one random active slot on each side, so the side a card belongs
  /// to changes. This does nothing unless toSwitch is set.
  /// </summary>
  private void SwitchSortTypes() {
    if (!toSwitch)
      return;
    int left = UnityEngine.Random.Range(0, leftElementsCount);
    int right = UnityEngine.Random.Range(0, rightElementsCount);

    Sprite tempSprite = leftSortTypesUI[left].GetSprite();
    int tempValue = leftSortTypesUI[left].GetValue();

    leftSortTypesUI[left].SetSprite(rightSortTypesUI[right].GetSprite());
    leftSortTypesUI[left].SetValue(rightSortTypesUI[right].GetValue());

    rightSortTypesUI[right].SetSprite(tempSprite);
    rightSortTypesUI[right].SetValue(tempValue);
  }

  /// <summary>
  /// Fills the newest left slot with the next unused value, which is the slot total minus one.
  /// Example: at level 10 with counts 2 and 1 it gets value 2 and sprite theme * 6 + 2.
  /// </summary>
  private void NewLeftSortType() {
    leftSortTypesUI[leftElementsCount - 1].SetSprite(
        sortTypes[(themeSelected * 6) + (leftElementsCount + rightElementsCount - 1)]);
    leftSortTypesUI[leftElementsCount - 1].SetValue(leftElementsCount + rightElementsCount - 1);
  }

  private void NewRightSortType() {
    rightSortTypesUI[rightElementsCount - 1].SetSprite(
        sortTypes[(themeSelected * 6) + (leftElementsCount + rightElementsCount - 1)]);
    rightSortTypesUI[rightElementsCount - 1].SetValue(leftElementsCount + rightElementsCount - 1);
  }

  /// <summary>
  /// Runs after a correct sort and on a timeout. X cards reach the first branch only through a
  /// timeout, because SortTo never matches them. They score a reaction time of 0 and move the queue
  /// forward.
  /// </summary>
  private void StopTimer() {
    if (elementsToSort[elementsToSort.Length - 1].GetValue() == XLETTER_INDEX) {
      clone.GetComponent<Image>().sprite =
        elementsToSort[elementsToSort.Length - 1].GetSprite();
      lastReactionTime = 0;
      cloneAnimator.SetTrigger("Up");
      AudioManager.Instance.Play("Right");
      NextElement();
    }
    else
      lastReactionTime = maxReactionTimeGame - timer;
    ScoreUI.Instance.IncrementScore(lastReactionTime);

    // Time used can reach the limit only when the timer has hit zero, so this branch plays the
    // wrong-answer feedback and moves past the card. X cards never get here because their time is
    // 0.
    if (lastReactionTime >= GetLocalMaxReactionTime()) {
      clone.GetComponent<Image>().sprite =
        elementsToSort[elementsToSort.Length - 1].GetSprite();
      if (!gameOver) {
        cloneAnimator.SetTrigger("Down");
        gameUIAnimator.SetTrigger("Wrong");
      }
      AudioManager.Instance.Play("Wrong");
      NextElement();
    }
    ResetTimer();
  }

  private void ResetTimer() {
    timer = maxReactionTimeGame;
  }

  /// <summary>
  /// Scales the time left so the bar keeps the same fraction under the new limit. Example: 1 second
  /// left of 2, then SlowTime(3), gives 1.5 seconds of 3.
  /// </summary>
  public void SlowTime(float _sec) {
    timer = timer * _sec / maxReactionTimeGame;
    maxReactionTimeGame = _sec;
  }

    public float GetLocalMaxReactionTime() {
        return maxReactionTimeGame;
    }

    /// <summary>
    /// The bar's x scale is the fraction of time left, clamped to 0 to 1, so a negative timer shows
    /// an empty bar.
    /// </summary>
    private void RefreshTimer() {
    timer -= Time.deltaTime;
    float value = Mathf.Clamp01(timer / maxReactionTimeGame);
    countdown2secRect.localScale = new Vector3(value, countdown2secRect.localScale.y);
    if (timer <= 0f)
      StopTimer();
  }

  /// <summary>
  /// Clearing revived makes the countdown run SetupGame and the tips again. RefreshTimer redraws
  /// the bar from the full timer.
  /// </summary>
  public void ResetGame() {
    TimerUI.Instance.ResetTimer();
    ScoreUI.Instance.ResetScore();
    ResetTimer();
    RefreshTimer();
    revived = false;
    StartCoroutine("StartingCoroutine");
  }

  public void ReviveGame() {
    // A revive already used makes this return at once. If no ad is ready, only the circle
    // countdown and the revive sound are stopped.
    if (revived) //When click revive once, dont click again
      return;
    CircleCountdown.Instance.SetToUpdate(false);
    AudioManager.Instance.Stop("Revive");
    if (Advertisement.IsReady()) {
      ShowOptions opt = new ShowOptions();
      opt.resultCallback = HandleAdResult;
      Advertisement.Show("rewardedVideo", opt);
    }
  }

  /// <summary>
  /// A failed or skipped ad ends the game, and only a finished ad revives.
  /// </summary>
  private void HandleAdResult(ShowResult result) {
	switch (result) {
	  case ShowResult.Failed:
		GameOverUI.Instance.GameOverOver();
		break;
	  case ShowResult.Skipped:
		GameOverUI.Instance.GameOverOver();
		break;
	  case ShowResult.Finished:
		AdCompleted();
		break;
	}
  }

  private void AdCompleted() {
    // Set before the coroutine starts, so StartingCoroutine skips SetupGame and the tips and the
    // old board continues with a full timer.
    revived = true;
    IsPaused = false;
    StartCoroutine("StartingCoroutine");
    timer = maxReactionTimeGame;
    TimerUI.Instance.ResetTimer();
  }
  
  /// <summary>
  /// Stops Update and SortTo from handling any further input.
  /// </summary>
  public void IsGameOver() {
    gameOver = true;
  }

  public bool GetGameOver() {
    return gameOver;
  }

  public bool GetIsCoutingdown() {
    return isCountingdown;
  }

  public void SetRevived(bool _boolean) {
    revived = _boolean;
  }

  public bool GetRevived() {
    return revived;
  }

  public void PlayOnClick() {
    AudioManager.Instance.Play("Click");
  }

}
