/*
 * Drives the level-select screen, where levels are grouped into blocks of eight and the player
 * picks a block, then a level in it. Start applies the shared background, theme and language,
 * shows the block picker and marks each level and block locked or unlocked. Locks compare
 * GlobalManager's CalculateStarsToUnlockLevel with the player's total stars, both when drawing and
 * again when a block or level is chosen. Picking an open level stores it in GlobalManager and
 * loads the next scene in build order. Back either closes the open block or loads the previous
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    [SerializeField] private GameObject backgroundUI;
    [SerializeField] private GameObject levelSelectUI;
    [SerializeField] private List<GameObject> levels = new List<GameObject>();
    [SerializeField] private List<GameObject> levelBlocks;
    [SerializeField] private List<GameObject> blocks;
    [SerializeField] private GameObject selectBlockGO;
    [SerializeField] private GameObject backButton;
    [SerializeField] private Sprite[] starsSprite = new Sprite[2];
    /// <summary>
    /// True while a block's levels are shown; Back uses it to choose between closing the block and
    /// leaving the scene.
    /// </summary>
    private bool blockIsOpened;
    
    private void Start()
    {
        BackgroundUI.Instance.ChangeBackground();
        ThemeUI.Instance.ChangeColor();
        Translation.Instance.ChangeLanguage();
        ActivateScene();
        SetupLevels();
    }

    private void ActivateScene()
    {
        blockIsOpened = false;

        backgroundUI.SetActive(true);
        levelSelectUI.SetActive(true);
        selectBlockGO.SetActive(true);
        backButton.SetActive(true);
    }

    private void SetupLevels()
    {
        var levelIndex = 0;

        // Read once before the loop, so every level compares its cost with the same total.
        var totalStars = GlobalManager.Instance.GetTotalStars();
        var totalScore = GlobalManager.Instance.GetTotalScore();
        
        // A level's position in this list is its level index, so the list order must follow level
        // numbers.
        foreach (var level in levels)
        {
            int unlockStars = GlobalManager.Instance.CalculateStarsToUnlockLevel(levelIndex);
            int roundStars = GlobalManager.Instance.CalculateTotalStarsToLevel(levelIndex);
            // Progress shown on a locked level is the smaller of its cost and the stars earned on
            // levels 0 through this one. Example: level 3 costs 7, so with 4 stars on levels 0 to
            // 3 the label reads "4/7".
            int trueCost = (unlockStars > roundStars)? roundStars : unlockStars;
            
            level.transform.Find("ToUnlock").gameObject.SetActive(true);
            var toUnlock = level.transform.Find("ToUnlock").gameObject;
            var stars = toUnlock.transform.Find("Stars").gameObject;
            Text toUnlockText = toUnlock.GetComponent<Text>();
            
            if (unlockStars > totalStars)
            {
                toUnlock.transform.Find("Star").gameObject.SetActive(true);
                
                // The first level of each block of eight also sets that block's lock icon, so
                // block 1 follows level 8's cost of 19 stars.
                if (levelIndex % 8 == 0)
                {
                    blocks[levelIndex / 8].transform.GetChild(0).transform.Find("Locked").gameObject.SetActive(true);
                    Debug.Log("Stars to unlock :" + unlockStars + " block: " + levelIndex/8);
                }
                
                level.transform.Find("Locked").gameObject.SetActive(true);
                
                toUnlockText.text = trueCost + "/" + unlockStars;

                stars.SetActive(false);
            }
            else
            {
                stars.SetActive(true);
                toUnlock.transform.Find("Star").gameObject.SetActive(false);
                
                // Earned stars get starsSprite[0] and the rest get starsSprite[1]; with two stars
                // earned, Stars1 and Stars2 are filled.
                for (int i = 1; i <= 3; i++)
                {
                    if (i <= GlobalManager.Instance.GetLevelStars(levelIndex))
                    {
                        stars.transform.Find("Stars"+i).gameObject.GetComponent<Image>().sprite = starsSprite[0];
                    }
                    else
                    {
                        stars.transform.Find("Stars" + i).gameObject.GetComponent<Image>().sprite = starsSprite[1];
                    }
                }
                
                toUnlockText.text = string.Empty;
                
                if (levelIndex % 8 == 0)
                {
                    blocks[levelIndex / 8].transform.GetChild(0).transform.Find("Locked").gameObject.SetActive(false);
                    Debug.Log("Stars to unlock :" + unlockStars + " block: " + levelIndex/8);
                }
                
                level.transform.Find("Locked").gameObject.SetActive(false);   
            }

            levelIndex++;
        }
    }
    
    public void PlayLevel(int _level)
    {
        // Repeats the lock test from SetupLevels, so a locked level only plays its animation and
        // sound.
        if (GlobalManager.Instance.CalculateStarsToUnlockLevel(_level) > GlobalManager.Instance.GetTotalStars())
        {
            levels[_level].GetComponentInParent<Animator>().SetTrigger("Locked");
            
            AudioManager.Instance.Play("Locked");
            
            return;
        }
        
        AudioManager.Instance.Play("Click");
        GlobalManager.Instance.SetLevelSelected(_level);
        // Depends on the game scene coming directly after this one in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void Back()
    {
        if (blockIsOpened)
        {
            blockIsOpened = false;
            BackToBlock();
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1);
        }
    }

    public void PlayOnClick()
    {
        AudioManager.Instance.Play("Click");
    }
    
    // Blocks
    
    public void SelectBlock(int _block)
    {
        // A block opens once its first level, number _block * 8, is unlocked.
        if (GlobalManager.Instance.CalculateStarsToUnlockLevel(_block * 8) > GlobalManager.Instance.GetTotalStars())
        {
            blocks[_block].GetComponent<Animator>().SetTrigger("Locked");
            AudioManager.Instance.Play("Locked");            
            return;
        }
        
        AudioManager.Instance.Play("Click");
        blockIsOpened = true;
        selectBlockGO.SetActive(false);
        levelBlocks[_block].SetActive(true);
    }

    public void BackToBlock()
    {
        blockIsOpened = false;
        selectBlockGO.SetActive(true);
        
        // Hides every level block, not only the open one, before the picker is used again.
        foreach (var levelBlock in levelBlocks)
        {
            levelBlock.SetActive(false);
        }
    }

}
