/*
 * Keeps the game's stored progress and settings in one object that survives scene loads: high
 * scores, per-level scores and stars, timed-mode records, coins, powers, themes and language. On
 * Awake the first instance registers itself as Instance, initializes ZPlayerPrefs and loads every
 * value. On a first run it writes defaults first, so the later loads find stored data. Setters for
 * stored values update the field and save that key at once, while level, game mode, seconds, audio
 * and fromGame stay in memory only. SaveData writes every key together after a first-run setup or
 * a reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake; other scripts, such as LevelManager, reach all progress data
    /// through it.
    /// </summary>
    public static GlobalManager Instance;
    private const int TOP_10 = 10;
    /// <summary>
    /// Sizes levelsScore and levelsStars; LevelManager groups these levels into blocks of eight.
    /// </summary>
    private const int N_LEVELS = 56;
    /// <summary>
    /// Two timed-mode record slots: SetTimeScore puts durations up to 50 in slot 0 and longer ones
    /// in slot 1.
    /// </summary>
    private const int N_TIMES = 2;
    private const int N_THEMES = 4;
    private const int N_POWERS = 3;
    
    private int gamesPlayed, totalScore, totalStars;
    private int levelSelected, gameModeSelected;
    private int languageSelected;
    private bool fromGame;
    private int coins;
    private int[] top10 = new int[TOP_10];
    private int[] levelsScore = new int[N_LEVELS];
    private int[] levelsStars = new int[N_LEVELS];
    private int[] timeScore = new int[N_TIMES];
    /// <summary>
    /// Only theme 2 starts purchased, matching the default themeSelected of 2.
    /// </summary>
    private bool[] purchasedThemes = new bool[N_THEMES] {false, false, true, false}; 
    /// <summary>
    /// Each of the three powers starts with one use; ResetEditorData restores this same value.
    /// </summary>
    private int[] powers = new int[N_POWERS] {1, 1, 1};
    private float secondsSelected = 30f;
    private float maxReactionTime = 1.5f;
    private bool isAudioActive = true;
    private int themeSelected = 2;
    /// <summary>
    /// Indexed by theme number through GetBackground and filled in the Inspector.
    /// </summary>
    [SerializeField] private Sprite[] backgrounds = new Sprite[N_THEMES];
    private void Awake()
    {
        // The first instance survives scene loads; any later one destroys itself and returns
        // before loading, so stored data is read only once.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        

        // Runs before LoadData so ZPlayerPrefs is set up before its first read.
        ZPlayerPrefs.Initialize ("YOUR_PASSWORD", "YOUR_SALT"); 

        LoadData();
    }

    /// <summary>
    /// A missing GamesPlayed key marks a first run, which writes defaults before the other values
    /// are read back.
    /// </summary>
    private void LoadData()
    {
        // fromGame is never stored, so every start begins with it false.
        fromGame = false;

        LoadGamesPlayed();

        if (!ZPlayerPrefs.HasKey("GamesPlayed"))
        {
            SetupGame();
            
            // Writes every default, including the GamesPlayed key, so the loads below read stored
            // values.
            SaveData();
        }

        LoadCoins();
        LoadTop10();
        LoadLevelsScore();
        LoadLevelsStars();
        LoadTimeScore();
        LoadThemeSelected();
        LoadPurchasedThemes();
        LoadLanguageSelected();
        LoadPowers();
    }

    private void SetupGame()
    {
        themeSelected = 2;
        // The chained assignment zeroes all four fields; coins, powers and the score arrays are
        // cleared only by ResetEditorData.
        languageSelected = totalScore = totalStars = levelSelected = 0;
        
        for (var i = 0; i < purchasedThemes.Length; i++)
        {
            purchasedThemes[i] = false;
        }

        // Theme 2 is marked owned and selected; SetThemeSelected also saves the choice
        // immediately.
        purchasedThemes[themeSelected] = true;
        SetThemeSelected(themeSelected);
    }

    private void SaveData()
    {
        SaveGamesPlayed();
        SaveTop10();
        SaveLevelsScore();
        SaveLevelsStars();
        SaveTimeScore();
        SavePowers();
        SaveThemeSelected();
        SavePurchasedThemes();
        SaveCoins();
        SaveLanguageSelected();
    }

    public void ResetAllRecords()
    {
        // Clears every stored key. ResetEditorData then rebuilds the defaults in memory and
        // SaveData writes them back. gamesPlayed keeps its in-memory count and is saved unchanged.
        ZPlayerPrefs.DeleteAll();
        
        ResetEditorData();
        
        SaveData();
    }

    private void ResetEditorData()
    {
        SetupGame();
        
        // Fresh arrays replace the loaded ones, restoring their lengths of 3, 10, 56 and 2.
        powers = new int[N_POWERS];
        for (int i = 0; i < powers.Length; i++)
        {
            powers[i] = 1;
        }
        
        coins = 0;
        
        top10 = new int[TOP_10];
        levelsScore = new int[N_LEVELS];
        levelsStars = new int[N_LEVELS];
        timeScore = new int[N_TIMES];
    }
    
    // GamesPlayed
    private void LoadGamesPlayed()
    {
        gamesPlayed = ZPlayerPrefs.GetInt("GamesPlayed");
    }

    private void SaveGamesPlayed()
    {
        ZPlayerPrefs.SetInt("GamesPlayed",gamesPlayed);
    }

    public void IncrementGamesPlayed()
    {
        gamesPlayed++;
        SaveGamesPlayed();
    }

    public int GetGamesPlayed()
    {
        return gamesPlayed;
    }
    
    // Top10
    private void LoadTop10()
    {
        // The score getters below read indices up to 9, so they need the stored array to hold ten
        // entries.
        top10 = PlayerPrefsX.GetIntArray("Top10");
    }

    private void SaveTop10()
    {
        if (!PlayerPrefsX.SetIntArray("Top10", top10))
        {
            Debug.Log("Can't save Top10 array");
        }
    }

    /// <summary>
    /// The array is kept sorted ascending, so index 0 is the lowest score and index 9 the highest.
    /// Returns true when toAdd ends up as the best score, including a tie with the existing best.
    /// Example: scores {0,…,0,40} with toAdd 55: slot 0 becomes 55, sorting moves it to index 9,
    /// and the result is true. With toAdd 30, the 30 stays below 40 and the result is false.
    /// </summary>
    public bool AddToTop10(int toAdd)
    {
        // Replaces the lowest score if the new one is higher
        if (top10[0] < toAdd)
        {
            top10[0] = toAdd;
        }
        
        System.Array.Sort(top10);
        SaveTop10();
        
        return top10[9] == toAdd;
    }

    public int GetFirstScore()
    {
        // Index 9 holds the best score because the array is sorted ascending; indices 8 and 7 hold
        // second and third.
        return top10[9];
    }

    public int GetSecondScore()
    {
        return top10[8];
    }
    
    public int GetThirdScore()
    {
        return top10[7];
    }

    // LevelsScore
    private void LoadLevelsScore()
    {
        levelsScore = PlayerPrefsX.GetIntArray("LevelsScore");
    }

    private void SaveLevelsScore()
    {
        if (!PlayerPrefsX.SetIntArray("LevelsScore", levelsScore))
        {
            Debug.Log("Can't save LevelsScore array");
        }
    }

    public int GetLevelScore(int _index)
    {
        // The index must lie between 0 and N_LEVELS - 1.
        return levelsScore[_index];
    }

    public bool SetLevelScore(int _index, int _score)
    {
        var isNewRecord = false;

        // Only a higher score replaces the stored one. The array is still saved and totalScore
        // recomputed when nothing changed.
        if (levelsScore[_index] < _score)
        {
            levelsScore[_index] = _score;
            isNewRecord = true;
        }
        
        SaveLevelsScore();
        CalculateTotalScore();

        return isNewRecord;
    }

    public string LevelsScoreToScreen(int _index)
    {
        var levelString = string.Empty;
        
        // Builds one page of four one-based lines: page 2 covers levels 8 to 11, shown as "9.
        // score" through "12. score".
        for (int i = _index * 4; i < (_index + 1)*4; i++)
        {
            levelString += (i + 1) + ". " + levelsScore[i];
            levelString += "\n";
        }
        
        return levelString;
    }

    private void CalculateTotalScore()
    {
        // Rebuilt from scratch on each call, so it always matches levelsScore.
        totalScore = 0;
        foreach (var t in levelsScore)
        {
            totalScore += t;
        }
    }
    
    public int GetTotalScore()
    {
        // Recomputed on every read so the returned total reflects the current levelsScore.
        CalculateTotalScore();
        return totalScore;
    }

    private void CalculateTotalStars()
    {
        totalStars = 0;
        foreach (var t in levelsStars)
        {
            totalStars += t;
        }
    }

    public int GetTotalStars()
    {
        CalculateTotalStars();
        return totalStars;
    }

    public int GetLevelSelected()
    {
        return levelSelected;
    }

    public void SetLevelSelected(int _level)
    {
        levelSelected = _level;
    }
    
    // LevelsStars
    private void LoadLevelsStars()
    {
        levelsStars = PlayerPrefsX.GetIntArray("LevelsStars");
    }

    private void SaveLevelsStars()
    {
        if (!PlayerPrefsX.SetIntArray("LevelsStars", levelsStars))
        {
            Debug.Log("Can't save LevelStars array");
        }
    }
    
    
    public int GetLevelStars(int _index)
    {
        return levelsStars[_index];
    }

    public bool SetLevelStars(int _index, int _stars)
    {
        var isNewRecord = false;

        // Accepts only more stars than stored, up to 3. A value of 4 or more is ignored, but the
        // array is still saved.
        if (levelsStars[_index] < _stars && (_stars <= 3))
        { 
            levelsStars[_index] = _stars;
            isNewRecord = true;
        }
        
        SaveLevelsStars();
        CalculateTotalStars();
        
        return isNewRecord;
    }

    public void SelectGameMode(int _gameModeSelected)
    {
        gameModeSelected = _gameModeSelected;
    }

    public int GetSelectedGameMode()
    {
        return gameModeSelected;
    }

    public float GetSecondsSelected()
    {
        return secondsSelected;
    }

    public void SetSecondsSelected(float _seconds)
    {
        secondsSelected = _seconds;
    }

    public float GetMaxReactionTime()
    {
        return maxReactionTime;
    }

    public void SetAudioOnOff(bool boolean)
    {
        isAudioActive = boolean;
    }

    public bool GetIsAudioActive()
    {
        return isAudioActive;
    }

    // TimeScore
    private void LoadTimeScore()
    {
        timeScore = PlayerPrefsX.GetIntArray("TimeScore");
    }

    private void SaveTimeScore()
    {
        if (!PlayerPrefsX.SetIntArray("TimeScore", timeScore))
        {
            Debug.Log("Can't save TimeScore array");
        }
    }

    public int GetTimeScore(int _index)
    {
        // Accepts either a duration or a slot: 50 maps to slot 0 and 100 to slot 1. Any other
        // value is used directly as the slot index, so 0 and 1 also work.
        if (_index == 50)
        {
            _index = 0;
        }else if (_index == 100)
        {
            _index = 1;
        }
        
        return timeScore[_index];
    }

    public bool SetTimeScore(float _time, int _score)
    {
        // Durations up to 50 share slot 0 and longer ones use slot 1; for example, 30 goes to slot
        // 0 and 100 to slot 1.
        var index = _time <= 50 ? 0 : 1;
        
        var isNewRecord = false;
        
        if (timeScore[index] < _score)
        {
            timeScore[index] = _score;
            isNewRecord = true;
        }
        
        SaveTimeScore();
        
        return isNewRecord;
    }

    public int GetLanguageSelected()
    {
        return languageSelected;
    }

    public void SetLanguageSelected(int _index)
    {
        languageSelected = _index;
        SaveLanguageSelected();
    }

    private void LoadLanguageSelected()
    {
        languageSelected = ZPlayerPrefs.GetInt("LanguageSelected");
    }

    private void SaveLanguageSelected()
    {
        ZPlayerPrefs.SetInt("LanguageSelected", languageSelected);
    }

    private void LoadThemeSelected()
    {
        themeSelected = ZPlayerPrefs.GetInt("ThemeSelected");
    }

    private void SaveThemeSelected()
    {
        ZPlayerPrefs.SetInt("ThemeSelected", themeSelected);
    }

    public int GetThemeSelected()
    {
        return themeSelected;
    }

    public void SetThemeSelected(int _index)
    {
        themeSelected = _index;
        SaveThemeSelected();
    }

    // Coins
    private void LoadCoins()
    {
        coins = ZPlayerPrefs.GetInt("Coins");
    }

    private void SaveCoins()
    {
        ZPlayerPrefs.SetInt("Coins", coins);
    }

    public void ResetCoins()
    {
        coins = 0;
        SaveCoins();
    }

    public void AddCoins(int _amount)
    {
        coins += _amount;
        SaveCoins();
    }

    public void DecrementCoins(int _amount)
    {
        // Clamped at zero, so spending 10 of 6 coins leaves 0, not -4. AddCoins has no upper
        // limit.
        coins -= _amount;

        if (coins <= 0)
        {
            coins = 0;
        }

        SaveCoins();
    }

    public string CoinsToString()
    {
        return "Coins: " + coins;
    }

    public int GetCoins()
    {
        return coins;
    }
    
    // Purchased
    private void LoadPurchasedThemes()
    {
        purchasedThemes = PlayerPrefsX.GetBoolArray("PurchasedThemes");
    }

    private void SavePurchasedThemes()
    {
        if (!PlayerPrefsX.SetBoolArray("PurchasedThemes", purchasedThemes))
        {
            Debug.Log("Can't save PurchasedThemes array");
        }
    }

    public bool GetPurchasedThemes(int _index)
    {
        // An out-of-range index logs the index and reports the theme as not owned instead of
        // throwing; SetPurchasedThemes has no such check.
        if (_index < 0 || _index > 3)
        {
            Debug.Log(_index);
            return false;
        }
        return purchasedThemes[_index];
    }

    public void SetPurchasedThemes(int _index, bool _boolean)
    {
        purchasedThemes[_index] = _boolean;
        SavePurchasedThemes();
    }

    // Powers
    private void LoadPowers()
    {
        powers = PlayerPrefsX.GetIntArray("Powers");
    }

    private void SavePowers()
    {
        if (!PlayerPrefsX.SetIntArray("Powers", powers))
        {
            Debug.Log("Can't save Powers array");
        }
    }

    public int GetPower(int _index)
    {
        return powers[_index];
    }
    
    public void IncrementPower(int _index)
    {
        powers[_index] += 1;
        SavePowers();
    }
    
    public void DecrementPower(int _index)
    {
        // The count never goes below zero, and the array is saved either way.
        if (powers[_index] > 0)
        {
            powers[_index] -= 1;
        }
        SavePowers();
    }

    // Levels
    
    public int GetNLevels()
    {
        return N_LEVELS;
    }

    public int GetNThemes()
    {
        return N_THEMES;
    }

    public Sprite GetBackground(int _index)
    {
        return backgrounds[_index];
    }

    /// <summary>
    /// Level 0 costs nothing. Each earlier level adds 2 stars, and i = 1, 4, 7 and so on add 1
    /// more. Example: _index 3 gives 2 + 3 + 2 = 7; _index 8 gives 16 + 3 = 19.
    /// </summary>
    public int CalculateStarsToUnlockLevel(int _index)
    {
        var toReturn = 0;

        for (int i = 0; i < _index; i++)
        {
            toReturn += 2;

            if ((i + 1) % 3 == 2)
            {
                toReturn += 1;
            }
        }
        
        return toReturn;
    }

    /// <summary>
    /// Sums the stars on levels 0 through _index inclusive, so _index must be below N_LEVELS.
    /// </summary>
    public int CalculateTotalStarsToLevel(int _index)
    {
        var toReturn = 0;

        for (int i = 0; i <= _index; i++)
        {
            toReturn += levelsStars[i];
        }

        return toReturn;
    }

    /// <summary>
    /// Kept in memory only; LoadData resets it to false.
    /// </summary>
    public void SetFromGame(bool _bool)
    {
        fromGame = _bool;
    }

    public bool GetFromGame()
    {
        return fromGame;
    }
}
