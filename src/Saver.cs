/*
 * Saves and restores a level's board in PlayerPrefs under a prefix for each level. Each cell is
 * stored as CellInfo JSON keyed by its index, along with the disabled ids, the count flag and the
 * two start ids. The coin total uses one unprefixed key. All methods read and write through
 * LevelController's static instance, so that instance and its cells must exist first, and the cell
 * order must match between save and load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Saver : MonoBehaviour
{
    void Start()
    {

    }
    
    /// <summary>
    /// A saved disabled-item count above zero marks a save as present; a missing key reads as 0 and
    /// reports no save.
    /// </summary>
    public static Boolean checkExistSaves(MenuScene.LevelNumber numberLvl) 
    {
        
        string lvlPrefix = string.Empty;
        switch (numberLvl)
        {
            case (MenuScene.LevelNumber.Level1):
                lvlPrefix = "level1_";
                break;
            case (MenuScene.LevelNumber.Level2):
                lvlPrefix = "level2_";
                break;
            case (MenuScene.LevelNumber.Level3):
                lvlPrefix = "level3_";
                break;    
            
        }
        // A level outside the three cases uses an empty prefix.
        return PlayerPrefs.GetInt(lvlPrefix + "DisableItemsCount") > 0 ;
    }

    /// <summary>
    /// Only the disabled count is zeroed, which is enough for checkExistSaves to report no save;
    /// the cell keys stay in place.
    /// </summary>
    public static void clearSave(MenuScene.LevelNumber numberLvl)
    {
        string lvlPrefix = string.Empty;
        switch (numberLvl)
        {
            case (MenuScene.LevelNumber.Level1):
                lvlPrefix = "level1_";
                break;
            case (MenuScene.LevelNumber.Level2):
                lvlPrefix = "level2_";
                break;
            case (MenuScene.LevelNumber.Level3):
                lvlPrefix = "level3_";
                break;    
            
        }

        PlayerPrefs.SetInt(lvlPrefix + "DisableItemsCount", 0);
    }
    

    void Update()
    {
        
    }

    public static void SaveGameState()
    {
        
        string lvlPrefix = string.Empty;
        switch (MenuScene._levelNumber)
        {
            case (MenuScene.LevelNumber.Level1):
                lvlPrefix = "level1_";
                break;
            case (MenuScene.LevelNumber.Level2):
                lvlPrefix = "level2_";
                break;
            case (MenuScene.LevelNumber.Level3):
                lvlPrefix = "level3_";
                break;    
            
        }

        int i = 0;
        foreach (var c in LevelController.GetLevelController()._cells)
        {
            Cell cell = c.GetComponent<Cell>();
            CellInfo ci = new CellInfo();

            // The cell's position in the _cells list is stored as its id, and the load matches it
            // by the same index.
            ci.init(cell._count, cell._itemId, i, cell._isEmpty);
            String jsonString = JsonUtility.ToJson(ci);
            PlayerPrefs.SetString(lvlPrefix+"cell_" + i.ToString(), jsonString);
            i++;
            
        }

        i = 0;
        foreach (var gi in LevelController.GetLevelController()._disabledIemsList)
        {
            PlayerPrefs.SetInt(lvlPrefix+"DisableItem_" + i.ToString(), gi);
            i++;
        }

        // The count is written after the ids so a load reads exactly that many DisableItem keys.
        PlayerPrefs.SetInt(lvlPrefix+"DisableItemsCount", LevelController.GetLevelController()._disabledIemsList.Count);
        PlayerPrefs.SetInt(lvlPrefix+"isCountEnabled", LevelController.GetLevelController()._isCountEnabled == true ? 1 : 0);
        
        PlayerPrefs.SetInt(lvlPrefix+"first_id", LevelController.GetLevelController().get_firstId());
        PlayerPrefs.SetInt(lvlPrefix+"second_id", LevelController.GetLevelController().get_secondId());
        // Coins use one key shared across levels, the same one recreateLvl reads.
        PlayerPrefs.SetInt("countCointName", coinsController.Instance().getCoint());
    }

    /// <summary>
    /// isStart false rebuilds every saved cell and records the items as unlocked. isStart true
    /// refills only the first two cells with 99 each and leaves unlockItem alone.
    /// </summary>
    public static void LoadGameState(bool isStart)
    {
        string lvlPrefix = string.Empty;
        switch (MenuScene._levelNumber)
        {
            case (MenuScene.LevelNumber.Level1):
                lvlPrefix = "level1_";
                break;
            case (MenuScene.LevelNumber.Level2):
                lvlPrefix = "level2_";
                break;
            case (MenuScene.LevelNumber.Level3):
                lvlPrefix = "level3_";
                break;    
            
        }

        // The board and disabled list are cleared first so the restore does not stack on existing
        // items.
        foreach (var c in LevelController.GetLevelController()._cells)
        {
            c.GetComponent<Cell>().DeleteAllItems();
        }
        LevelController.GetLevelController()._disabledIemsList.Clear();

        int i = 0;
        List<CellInfo> lst = new List<CellInfo>();
        bool isCountEnabled = PlayerPrefs.GetInt(lvlPrefix + "isCountEnabled") == 1 ? true : false;
        // The saved count replaces the per-level _disabledCount that recreateLvl set.
        LevelController.GetLevelController()._disabledCount = PlayerPrefs.GetInt(lvlPrefix + "DisableItemsCount");
        for (i = 0; i < PlayerPrefs.GetInt(lvlPrefix + "DisableItemsCount"); i++)
        {
            LevelController.GetLevelController()._disabledIemsList.Add(PlayerPrefs.GetInt(lvlPrefix + "DisableItem_" + i.ToString()));
        }

        i = 0;
        foreach (var c in LevelController.GetLevelController()._cells)
        {
            CellInfo ci = JsonUtility.FromJson<CellInfo>(PlayerPrefs.GetString(lvlPrefix + "cell_" + i.ToString()));
            if (ci != null)
            {
                lst.Add(ci);

                int id = ci._itemId;
                int count = ci._count;
                
                // A cell is restored when its flag is set or its count is positive.
                if (ci._isEmpty || ci._count > 0)
                {
                    if (!isStart)
                    {
                        c.GetComponent<Cell>()
                            .addItem(LevelController.GetLevelController()._ingredientsObjects[id], id, count,
                                isCountEnabled, false);
                        CandieController.getController().candieController(id, count);
                        LevelController.GetLevelController().unlockItem.Add(id);
                    }
                    else
                    {
                        if (i < 2)
                        {
                            count = 99;
                            c.GetComponent<Cell>()
                                .addItem(LevelController.GetLevelController()._ingredientsObjects[id], id, count,
                                    isCountEnabled, false);
                            CandieController.getController().candieController(id, count);
                        }
                    }
                }
            }
            i++;
        }

        coinsController.Instance().SetCoint(PlayerPrefs.GetInt("countCointName"));
        LevelController.GetLevelController().set_firstId(PlayerPrefs.GetInt(lvlPrefix + "first_id"));
        LevelController.GetLevelController().set_secondId(PlayerPrefs.GetInt(lvlPrefix + "second_id"));
        
        // Candies are activated once, after all cells are rebuilt.
        CandieController.getController().activateCandie();
    }
}
