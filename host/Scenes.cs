// Builds the game's three scenes on the stand-in engine, as Unity loads them from its scene files:
// each script on its own object, its serialized fields set through reflection. Art and sound are
// blank placeholders named after the field that holds them, so what the screen shows reads as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder keeps one order: create a script, Set the fields that need a shape Fill cannot give
/// (a sized array or list, or an object with extra children or components), Fill the rest, then
/// Nest and add components to what Fill made. Set goes first because Fill only fills fields that
/// are null or slots that are null, so a list set afterwards would keep its empty slots.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// NonPublic is included so that Set, Get and Fill also reach private fields marked
    /// SerializeField.
    /// </summary>
    private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Seven blocks of eight give 56 level objects, levels 0 to 55.
    /// </summary>
    private const int N_BLOCKS = 7;
    private const int LEVELS_PER_BLOCK = 8;
    private const int N_TARGETS = 3;

    /// <summary>
    /// Engine.Load runs the builder stored for a build index; Program.Start loads index 0, the
    /// menu, first.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene(0, BuildMenu);
        Engine.AddScene(1, BuildLevelSelect);
        Engine.AddScene(2, BuildGame);
    }

    private static void BuildMenu()
    {
        // With no parent, GlobalManager's placeholder objects become roots of their own.
        Fill(Script<GlobalManager>(), null);
        string[] sounds = { "Theme0", "Theme1", "Theme2", "Theme3", "Right", "Wrong", "Click", "Locked", "Meteorite", "Revive" };
        // Names that start with Theme loop and the others play once; each clip is a blank that
        // carries its sound's name, which AudioSource prints when it plays.
        Set(Script<AudioManager>(), "sounds", Array.ConvertAll(sounds, name => new Sound {
            name = name, clip = new AudioClip { name = name }, volume = 1, pitch = 1, loop = name.StartsWith("Theme")
        }));

        MenuManager menu = Script<MenuManager>();
        // Fill makes menuUI, settingsUI, gameModeUI and the other panels as children of the
        // MenuManager object, and the lines below hang each script's parts under those panels.
        Fill(menu, menu.transform);
        // A Close trigger leaves the panel's Animator in ExitState; any other trigger leaves it in
        // a state named after that trigger.
        foreach (GameObject panel in new[] { menu.settingsUI, menu.gameModeUI, menu.statisticsUI, menu.shopUI, menu.marketUI })
            panel.AddComponent<Animator>().transitions["Close"] = "ExitState";
        menu.dailyRewardsCanvas.SetActive(false);

        MenuUI menuUI = Script<MenuUI>();
        // This image is made before Fill(menuUI, ...) so that it sits under menuUI with a marker
        // child; Fill skips the field once it is set, and would otherwise put a bare image under
        // settingsUI.
        Image dailyRewards = Child<Image>("dailyRewardsImage", menu.menuUI.transform);
        Child("marker", dailyRewards.transform);
        Set(menuUI, "dailyRewardsImage", dailyRewards);
        Fill(menuUI, menu.settingsUI.transform);
        // Nest has to follow Fill because it moves Fill's placeholders: here audioImage goes under
        // audioGO.
        Nest(menuUI, "audioGO", "audioImage");
        Nest(menuUI, "languageGO", "languageImage");

        // GameModeUI shares the MenuUI object instead of getting one of its own through Script.
        GameModeUI gameMode = menuUI.gameObject.AddComponent<GameModeUI>();
        // Both buttons get a Locked child and are set before Fill, which then fills only the rest
        // of GameModeUI under gameModeUI.
        foreach (string button in new[] { "endlessButton", "timeButton" }) {
            GameObject obj = Child(button, menu.gameModeUI.transform);
            Child("Locked", obj.transform);
            Set(gameMode, button, obj);
        }
        Fill(gameMode, menu.gameModeUI.transform);

        StatisticsUI statistics = Script<StatisticsUI>();
        // Four null slots that Fill names levelsScoreText 0 to levelsScoreText 3; the Nest below
        // moves all four, with swipeLevelsStats, under levelsScoreGO.
        Set(statistics, "levelsScoreText", new Text[4]);
        Fill(statistics, menu.statisticsUI.transform);
        Nest(statistics, "endlessScoreGO", "endlessScoreText");
        Nest(statistics, "timeScoreGO", "timeScoreText");
        Nest(statistics, "levelsScoreGO", "levelsScoreText", "swipeLevelsStats");

        ShopUI shop = Script<ShopUI>();
        // The button carries a Button component, which Fill's placeholder for a GameObject field
        // would lack.
        Set(shop, "watchAdButton", Child<Button>("watchAdButton", menu.shopUI.transform).gameObject);
        Fill(shop, menu.shopUI.transform);

        MarketUI market = Script<MarketUI>();
        // Two null slots, which Fill turns into confirmWindowPanels 0 and 1 under marketUI.
        Set(market, "confirmWindowPanels", new GameObject[2]);
        Fill(market, menu.marketUI.transform);
        Nest(market, "powersSection", "powerAmountText");
        Nest(market, "themesSection", "themeNameText", "img1", "img2", "buyButtonText");

        Script<Purchaser>();
        Script<PlayAd>();
        // menu.backgroundUI was made by Fill(menu, ...), and BackgroundUI's placeholder image goes
        // under it.
        BuildCommon(menu.backgroundUI, "menuWords", "menuDictionary");
    }

    /// <summary>
    /// Blocks of eight levels; a level holds ToUnlock (its text, Stars with Stars1 to Stars3, and
    /// Star) and Locked.
    /// </summary>
    private static void BuildLevelSelect()
    {
        LevelManager manager = Script<LevelManager>();
        GameObject levelSelect = Child("levelSelectUI", manager.transform);
        GameObject selectBlock = Child("selectBlockGO", levelSelect.transform);
        List<GameObject> blocks = new List<GameObject>();
        List<GameObject> levelBlocks = new List<GameObject>();
        List<GameObject> levels = new List<GameObject>();

        // Each block has a button with a Locked child under selectBlockGO, and a levelBlocks panel
        // that starts inactive.
        for (int b = 0; b < N_BLOCKS; b++) {
            GameObject block = Child("blocks " + b, selectBlock.transform);
            block.AddComponent<Animator>();
            Child("Locked", Child("button", block.transform).transform);
            blocks.Add(block);

            GameObject levelBlock = Child("levelBlocks " + b, levelSelect.transform);
            levelBlock.AddComponent<Animator>();
            levelBlock.SetActive(false);
            levelBlocks.Add(levelBlock);

            // l runs from 8b to 8b+7, so block 2 holds levels 16 to 23, and a level's index in
            // levels matches the number in its name.
            for (int l = b * LEVELS_PER_BLOCK; l < (b + 1) * LEVELS_PER_BLOCK; l++) {
                GameObject level = Child("levels " + l, levelBlock.transform);
                Text toUnlock = Child<Text>("ToUnlock", level.transform);
                GameObject stars = Child("Stars", toUnlock.transform);
                for (int s = 1; s <= 3; s++)
                    Child<Image>("Stars" + s, stars.transform);
                Child("Star", toUnlock.transform);
                Child("Locked", level.transform);
                levels.Add(level);
            }
        }

        // These are set before Fill; the lists have no null slots, so Fill adds nothing to them.
        Set(manager, "levelSelectUI", levelSelect);
        Set(manager, "selectBlockGO", selectBlock);
        Set(manager, "blocks", blocks);
        Set(manager, "levelBlocks", levelBlocks);
        Set(manager, "levels", levels);
        Fill(manager, manager.transform);
        // backgroundUI exists only after Fill has made it, so it is read back through the field.
        BuildCommon(Get<GameObject>(manager, "backgroundUI"), "levelsWords", "levelDictionary");
    }

    /// <summary>
    /// The board under gameUI: five cards, three targets a side (each an ElementType with its Image
    /// and Animator) and the clone that flies to a side. Each other script shows its parts in the
    /// panel of GameManager that PauseUI and GameOverUI switch.
    /// </summary>
    private static void BuildGame()
    {
        GameManager game = Script<GameManager>();
        // This first Fill makes gameUI, countdownUI, tipsUI and the other panels that the lines
        // below use; the sized lists are set afterwards, so the second Fill names their slots.
        Fill(game, game.transform);
        Transform board = game.gameUI.transform;
        game.gameUI.AddComponent<Animator>();
        // clone is a GameObject placeholder from the first Fill; it gets an Image and an Animator
        // here, and the next line moves it under gameUI.
        Get<GameObject>(game, "clone").AddComponent<Image>();
        Get<GameObject>(game, "clone").AddComponent<Animator>();
        Nest(game, "gameUI", "clone", "countdown2secRect");
        Nest(game, "tipsUI", "tipsText");
        game.tipsUI.SetActive(false);
        // Three images named countdownImages 0 to 2 under countdownUI; this field takes an array,
        // while elementsToSortUI and the sides take the List.
        Set(game, "countdownImages", Children<Image>("countdownImages", 3, game.countdownUI.transform).ToArray());
        Set(game, "elementsToSortUI", Children<Image>("elementsToSortUI", 5, board));
        // Each side gets three ElementType objects, such as leftSortTypesUI 0 to 2, each with the
        // Image that ElementType.SetSprite and GetSprite read.
        foreach (string side in new[] { "leftSortTypesUI", "rightSortTypesUI" }) {
            List<ElementType> targets = Children<ElementType>(side, N_TARGETS, board);
            foreach (ElementType target in targets) {
                target.gameObject.AddComponent<Image>();
                target.gameObject.AddComponent<Animator>();
            }
            Set(game, side, targets);
        }
        // 26 null sprite slots, which the second Fill names sortTypes 0 to sortTypes 25; the three
        // lists below work the same way.
        Set(game, "sortTypes", new List<Sprite>(new Sprite[26]));
        Set(game, "sortTypesGray", new List<Sprite>(new Sprite[26]));
        Set(game, "countdownSprites", new List<Sprite>(new Sprite[12]));
        Set(game, "countdownSpritesGray", new List<Sprite>(new Sprite[12]));
        // Fills the slots of the lists just set and any field that is still null.
        Fill(game, game.transform);

        Script<Level>();

        ScoreUI score = Script<ScoreUI>();
        Fill(score, game.scoreUI.transform);
        // scoreText and multiplierGO exist only once Fill has run, so their Animators are added
        // here.
        Get<Text>(score, "scoreText").gameObject.AddComponent<Animator>();
        Get<GameObject>(score, "multiplierGO").AddComponent<Animator>();
        Fill(Script<TimerUI>(), game.scoreUI.transform);

        PauseUI pause = Script<PauseUI>();
        Set(pause, "logoSprites", new List<Sprite>(new Sprite[4]));
        Fill(pause, game.pauseUI.transform);

        PowersUI powers = Script<PowersUI>();
        Fill(powers, game.powersUI.transform);
        foreach (Image power in Get<Image[]>(powers, "powers"))
            power.gameObject.AddComponent<Animator>();
        // Both countdown objects start inactive, so show leaves them and their children out until
        // something activates them.
        Get<GameObject>(powers, "shieldCountdownGO").SetActive(false);
        Get<GameObject>(powers, "slowmoCountdownGO").SetActive(false);

        GameOverUI gameOver = Script<GameOverUI>();
        Fill(gameOver, game.gameOverUI.transform);
        // CircleCountdown's circle goes under reviveGO, the revive offer that Fill(gameOver, ...)
        // made.
        Fill(Script<CircleCountdown>(), Get<GameObject>(gameOver, "reviveGO").transform);

        BuildCommon(game.backgroundUI, "gameWords", "gameDictionary");
    }

    /// <summary>
    /// Translation with one Text for each row of its dictionary for this scene, ThemeUI and
    /// BackgroundUI, whose image lies in the scene's background.
    /// </summary>
    private static void BuildCommon(GameObject _background, string _words, string _dictionary)
    {
        Translation translation = Script<Translation>();
        // The dictionary is read before Fill, so it is the value Translation already holds; a
        // dictionary of N rows gives N Texts, named for the menu menuWords 0 to menuWords N-1.
        int rows = Get<string[,]>(translation, _dictionary).GetLength(0);
        Set(translation, _words, new List<Text>(new Text[rows]));
        Fill(translation, translation.transform);

        ThemeUI theme = Script<ThemeUI>();
        // One image slot and four sprite slots, named elements 0 and sceneTraslationSprite 0 to 3
        // by the Fill below.
        Set(theme, "elements", new List<Image>(new Image[1]));
        Set(theme, "sceneTraslationSprite", new List<Sprite>(new Sprite[4]));
        Fill(theme, theme.transform);

        Fill(Script<BackgroundUI>(), _background.transform);
    }

    /// <summary>
    /// Each script gets its own root object named after its type. No Awake runs here: Engine.Load
    /// wakes the scripts only after the whole builder returns, so Awake sees every field set.
    /// </summary>
    private static T Script<T>() where T : MonoBehaviour, new()
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Setting parent appends the object to the parent's children, so GetChild order follows
    /// creation order.
    /// </summary>
    private static GameObject Child(string _name, Transform _parent)
    {
        GameObject obj = new GameObject(_name);
        obj.transform.parent = _parent;
        return obj;
    }

    private static T Child<T>(string _name, Transform _parent) where T : Component, new()
    {
        return Child(_name, _parent).AddComponent<T>();
    }

    private static List<T> Children<T>(string _name, int _count, Transform _parent) where T : Component, new()
    {
        // Names run from 0, as in elementsToSortUI 0 to elementsToSortUI 4.
        List<T> children = new List<T>();
        for (int i = 0; i < _count; i++)
            children.Add(Child<T>(_name + " " + i, _parent));
        return children;
    }

    private static void Set(object _target, string _field, object _value)
    {
        // A name that matches no field makes GetField return null and this call throw; a value of
        // the wrong type makes SetValue throw.
        _target.GetType().GetField(_field, FIELDS).SetValue(_target, _value);
    }

    private static T Get<T>(object _target, string _field)
    {
        // The cast throws when the field holds another type.
        return (T)_target.GetType().GetField(_field, FIELDS).GetValue(_target);
    }

    /// <summary>
    /// Moves what the script holds in _fields, one object or a list of them, under the object that
    /// it holds in _section.
    /// </summary>
    private static void Nest(Component _script, string _section, params string[] _fields)
    {
        Transform section = Get<GameObject>(_script, _section).transform;
        foreach (string field in _fields) {
            // A list or array is moved part by part and anything else as one part; each part is a
            // GameObject or a Component whose object is moved. A null field throws here.
            object held = Get<object>(_script, field);
            foreach (object part in held as IEnumerable ?? new[] { held })
                (part as GameObject ?? ((Component)part).gameObject).transform.parent = section;
        }
    }

    /// <summary>
    /// Gives each serialized field that is still unset, and each empty slot of a sized array or
    /// list, a placeholder named after the field (and the slot), under _parent.
    /// </summary>
    private static void Fill(Component _script, Transform _parent)
    {
        foreach (FieldInfo field in _script.GetType().GetFields(FIELDS)) {
            // Only public fields and those marked SerializeField are touched; other private state
            // keeps its own value.
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                continue;
            object value = field.GetValue(_script);
            Type type = field.FieldType;
            if (value == null)
                field.SetValue(_script, Placeholder(type, field.Name, _parent));
            else if (value is IList slots && (type.IsArray ? type.GetArrayRank() == 1 : type.IsGenericType)) {
                Type slotType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                for (int i = 0; i < slots.Count; i++)
                    if (slots[i] == null)
                        slots[i] = Placeholder(slotType, field.Name + " " + i, _parent);
            }
        }
    }

    private static object Placeholder(Type _type, string _name, Transform _parent)
    {
        if (_type == typeof(Sprite))
            return new Sprite { name = _name };
        if (_type == typeof(AudioClip))
            return new AudioClip { name = _name };
        if (_type == typeof(GameObject))
            return Child(_name, _parent);
        if (_type == typeof(Transform))
            return Child(_name, _parent).transform;
        if (_type == typeof(Image))
            return Child<Image>(_name, _parent);
        if (_type == typeof(Text))
            return Child<Text>(_name, _parent);
        // Any other type gives null, so Fill leaves such a field null; this is why the lists and
        // arrays are Set beforehand.
        return null;
    }
}
