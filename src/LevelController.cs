/*
 * Builds and runs one level of the ingredient-combining board. recreateLvl resets the board and
 * reads the combination table from CSVParser, where row a, column b holds the result id of
 * combining a with b as a string. It then restores a save through Saver or generates a new start.
 * Generator picks two starting ingredients and a set of disabled ids that CSVParser accepts.
 * createItem places items into cells, generateItem produces the result of a cauldron mix or a
 * random item, and getIdIngredient searches the table for a hint chain. Other scripts reach this
 * class through the static instance, which is set in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Static instance returned by GetLevelController; it stays null until Start runs.
    /// </summary>
    private static LevelController _controller = null;

    public enum GameState
    {
        WAIT,
        AnimationStarted
    };

    [SerializeField] public List<GameObject> _ingredientsObjects;
    [SerializeField] public List<GameObject> _cells;
    public Canvas _gameCanvas;

    /// <summary>
    /// Number of ingredient ids to disable; recreateLvl sets it per level and LoadGameState
    /// overwrites it with the saved count.
    /// </summary>
    public int _disabledCount = 3;
    public bool _isCountEnabled = true;

    /// <summary>
    /// Combination table: _TableItems[a][b] is the result id of combining a with b, parsed with
    /// int.Parse wherever it is read, and "-1" means no result.
    /// </summary>
    private List<List<string>> _TableItems;
    private int _firstId;
    private int _secondId;

    /// <summary>
    /// Ids that cannot be created, filled by Generator() on a new level or by Saver.LoadGameState
    /// on a restore.
    /// </summary>
    public List<int> _disabledIemsList;

    public int _generatedItemsCount;

    public static GameState _gameState; 
  
    /// <summary>
    /// Only its comparison with 1 matters: above 1 gives start stacks of 999, otherwise 99.
    /// </summary>
    private int _itemsCount = 1;
    
    /// <summary>
    /// Every id placed through createItem or restored by a full load, added without duplicates by
    /// createItem.
    /// </summary>
    public List<int> unlockItem = new List<int>();

    /// <summary>
    /// The table must be parsed before any load or generation, because both read _TableItems or
    /// _ingredientsObjects. The cells are emptied first so a load or a new start begins from a
    /// blank board.
    /// </summary>
    public void recreateLvl()
    {
         GameController.current.RecreateGameController();
        foreach (var i in _cells)
        {
            i.GetComponent<Cell>().DeleteAllItems();
        }

         _TableItems = CSVParser.ParseCSV();

        // Item counts are shown on every level except Level1.
        if (MenuScene._levelNumber != MenuScene.LevelNumber.Level1)
        {
            _isCountEnabled = true;
        }
        else
        {
            _isCountEnabled = false;
        }

        switch (MenuScene._levelNumber)
        {
            case MenuScene.LevelNumber.Level1:

                _itemsCount = 999;
                _disabledCount = 3;
                break;
            case MenuScene.LevelNumber.Level2:                     
                _itemsCount = 1; 
                _disabledCount = 3;
                break;
            case MenuScene.LevelNumber.Level3:
                _itemsCount = 1; 
                _disabledCount = 3;
                break;
        }

        if (MenuScene._needOpenMenu)
        {
            showWindow.instance().showMainMenu(GameObject.Find("GameCanvas"));
        }

        // There are three paths: continue the current save, resume a save with the two start cells
        // refilled (_isLoad, consumed once), or start a fresh level unless the main menu is about
        // to be shown.
        if (MenuScene._createNewLvl == false)
        {
            Saver.LoadGameState(false);
        }
        else //create new lvl
        {
            if (MenuScene._isLoad)
            {
                Saver.LoadGameState(true);
                MenuScene._isLoad = false;
            }
            else
            {
                if (!MenuScene._needOpenMenu)
                {
                    initStartItems();

                    // With _disabledCount 3 on Level2, the tag reads "Level2 part1".
                    analyticController.startLvl($"{MenuScene._levelNumber} part{4 - GetLevelController()._disabledCount}");
                }

                CandieController.getController().activateCandie();
            }
        }
         coinsController.Instance().SetCoint(PlayerPrefs.GetInt("countCointName"));
    }


    public int get_firstId()
    {
        return _firstId;
    }

    public void set_firstId(int val)
    {
        _firstId = val;
    }

    public void set_secondId(int val)
    {
        _secondId = val;
    }

    public int get_secondId()
    {
        return _secondId;
    }


    /// <summary>
    /// The instance must be assigned before recreateLvl, because the Saver and analytics calls
    /// inside it go through GetLevelController.
    /// </summary>
    void Start()
    {
        _controller = this;

        recreateLvl();

    }

    /// <summary>
    /// Saves first, then sets flags so that the reloaded scene's recreateLvl takes the
    /// LoadGameState(true) path.
    /// </summary>
    public void restart()
    {
        Saver.SaveGameState();
        MenuScene._isLoad = true;
        MenuScene._createNewLvl = true;
        SceneManager.LoadScene("GameScene");
    }

    private void initStartItems()
    {
        // Retries random boards until CSVParser accepts one, giving up after about a hundred
        // failures; in that case _firstId and _secondId keep their earlier values.
        int limitCycle = 0;
        while (!Generator())
        {
            limitCycle++;
            if (limitCycle > 100) break;
        }

        // Level1 sets _itemsCount to 999, which gives 999 per stack; Level2 and Level3 use 1,
        // which gives 99.
        int countItems = _itemsCount > 1 ? 999 :  99;
        createItem(_firstId,0, countItems , GetLevelController()._isCountEnabled,false);
        createItem(_secondId,1,  countItems, GetLevelController()._isCountEnabled, false);
    }

    /// <summary>
    /// Picks a first id and a matching second id like Generator(), but writes only to the caller's
    /// variables and skips the disabled list and the balance check.
    /// </summary>
    public void Generator(ref int firstId, ref int secondId)
    {
        firstId = Random.Range(0 , _ingredientsObjects.Count);
        List<string> firstColumnList = _TableItems[firstId].GetRange(0, _ingredientsObjects.Count);
        List<string> selectedItems = GetAvailableItemsList(firstId, firstColumnList);

        secondId = int.Parse(selectedItems[Random.Range(0, selectedItems.Count)]);
    }
    

    bool Generator()
    {

        // The second id is one of the values found in the first id's row, taken from those
        // GetAvailableItemsList keeps; if none pass its filter, Random.Range(0, 0) returns 0 and
        // indexing the empty list throws.
        int firstId = Random.Range(0 , _ingredientsObjects.Count);
        List<string> firstColumnList = _TableItems[firstId].GetRange(0, _ingredientsObjects.Count);
        List<string> selectedItems = GetAvailableItemsList(firstId, firstColumnList);
        
        int secondId = int.Parse(selectedItems[Random.Range(0 , selectedItems.Count)]);
        
        //Create Disabled items list
        List<int> temp = new List<int>();
        // The candidate pool is the ids 0 to 17, with the two start ids removed.
        for (int i = 0; i < 18; i++)
        {
            temp.Insert(i,i);
        }

        var pool = temp.Where(t => t != firstId && t != secondId).ToList();

        List<int> disabledItems = new List<int>();

        // Each slot starts at -2, which is never a real id, so Except below only removes ids that
        // were actually picked.
        for (int i = 0; i < _disabledCount; i++)
        {
            disabledItems.Insert(i,-2);
        }

        for (int i = 0; i < _disabledCount; i++)
        {
            // Ids already chosen are removed before each pick, so the disabled ids are distinct;
            // with 16 ids in the pool and 3 slots, the picks come from 16, 15 and 14 candidates.
            var dList = pool.Where(t => t != firstId && t != secondId).ToList().Except(disabledItems).ToList(); 
            disabledItems[i] = dList[Random.Range(0, dList.Count)];
                
        }
        
        // Fields are committed only when CSVParser accepts the combination, so a rejected attempt
        // leaves the previous board untouched.
        if(CSVParser.CalaBalanceItem(firstId, secondId , disabledItems))
        {
            _firstId = firstId;
            _secondId = secondId;
            _disabledIemsList = disabledItems;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Keeps the row values that are not -1, differ from firstId, are below 18, and whose own
    /// combination with firstId is also below 18. A cell that is not an integer makes int.Parse
    /// throw.
    /// </summary>
    private List<string> GetAvailableItemsList(int firstId, List<string> selectFromList)
    {
        List<string> availableItemsList = selectFromList.Where(t =>
        {
            return int.Parse(t) != -1 && int.Parse(t) != firstId && int.Parse(t) < 18 && 
                   int.Parse(_TableItems[firstId][int.Parse(t)]) < 18;
        }).ToList();
        return availableItemsList;
    }
    


    /// <summary>
    /// Cells above index 8 sit lower in the scroll area, so the view scrolls down before the item
    /// is added and up otherwise.
    /// </summary>
    public GameObject createItem(int itemId, int cellId, int count, bool isCountEnabled, bool isAnimated)
    {

        if(!unlockItem.Contains(itemId))
            unlockItem.Add(itemId);
        
        if (cellId > 8)
        {
            ScrollView.GetController().ScrollDown();
        }
        else
        {
            ScrollView.GetController().ScrollUp();
        }
        
        return _cells[cellId].GetComponent<Cell>().addItem(_ingredientsObjects[itemId] , itemId, count, isCountEnabled, isAnimated);
    }

    

    /// <summary>
    /// Searches for a hint as a chain of helpItems steps. It shuffles the owned ids and runs up to
    /// five rounds. A pair whose result is a new, non-disabled ingredient ends the search and
    /// returns the chain. Results at or past the ingredient count are candies: one of them is added
    /// as a step and becomes the anchor for the next round.
    /// </summary>
    public helpController.helpItems[] getIdIngredient(int[] haveItemId, int[] disableItemId, int idFirstItem = -2)
    {
        List<helpController.helpItems> itemsForCreate = new List<helpController.helpItems>();
        List<int[]> verticalList = new List<int[]>();

        System.Random rand = new System.Random();
        haveItemId = haveItemId.OrderBy(x => rand.Next()).ToArray();
        
        for (int j = 5; j > 0; j--)
        {
            int newItemId = -1;
            int inI = 0;
            int deI = haveItemId.Length;
    
            // Once an anchor is set, only pairs starting from it are tried; it is appended to the
            // owned ids if missing, and it stays there in later rounds.
            if (idFirstItem != -2)
            {
                inI = Array.IndexOf(haveItemId, idFirstItem);
    
                if (inI == -1)
                {
                    Array.Resize(ref haveItemId, haveItemId.Length + 1);
                    haveItemId[haveItemId.Length - 1] = idFirstItem;
                    inI = haveItemId.Length - 1;
                }
    
                deI = inI + 1; 
            }
    
            for (; inI < deI; inI++) 
            {
                for (int i = 0; i < haveItemId.Length; i++)
                {
                    if (inI != i)
                    {
                        newItemId = Int32.Parse(_TableItems[haveItemId[inI]][haveItemId[i]]);
                        
                        // Each candy result is recorded once, together with the pair that makes
                        // it.
                        if (newItemId >= _ingredientsObjects.Count)
                        {
                            if (verticalList.All(x => x[0] != newItemId))
                            {
                                verticalList.Add(new []{ newItemId, haveItemId[inI], haveItemId[i] });
                                continue;
                            }
                        }
                        else if (!haveItemId.Contains(newItemId) &&
                                 !disableItemId.Contains(newItemId) &&
                                 newItemId != -1 )
                        {
                            // The returned array lists any candy steps first and the finishing
                            // ingredient step last.
                            itemsForCreate.Add(new helpController.helpItems(haveItemId[inI], haveItemId[i], newItemId));
                            return itemsForCreate.ToArray();
                        }
                    }
                }
            }
    
            // When no ingredient is found, the first recorded candy becomes the next anchor, and
            // every entry with that result is dropped.
            if (verticalList.Count > 0)
            {
                itemsForCreate.Add(new helpController.helpItems(verticalList[0][1], verticalList[0][2], verticalList[0][0]));
                idFirstItem = verticalList[0][0];
                verticalList.RemoveAll(x => x[0] == idFirstItem);
            }
            else
            {
                Debug.LogError("combination not found ");
                break;
            }
        }
        // Reached when the rounds run out or no candy remains; the partial chain, possibly empty,
        // is still returned.
        Debug.LogError("Could not help");
        return itemsForCreate.ToArray();
    }

    /// <summary>
    /// With isRandom false, the item is the table result of the cauldron's two ids. Otherwise it is
    /// a random ingredient outside the disabled list.
    /// </summary>
    public GameObject generateItem(bool isRandom) 
    {
        int itemId = 0;

        if (!isRandom)
        {
            itemId = Int32.Parse((_TableItems[CauldronController._controller._firstItemId])[CauldronController._controller._secondItemId]);
        }
        else
        {
            
            List<GameObject> itemObjectList = _ingredientsObjects
                .Where((t, i) =>  !_disabledIemsList.Contains(i))
                .ToList();
            
            itemId = _ingredientsObjects.IndexOf(itemObjectList[Random.Range(0,itemObjectList.Count)]);
        }

        // Prefers a cell whose _isEmpty flag is true and already holds this id; otherwise it uses
        // the first cell whose flag is false.
        var filledCells = _cells.Where(t => t.GetComponent<Cell>()._isEmpty).ToList();

        var filledCellWithSameItem = filledCells.Where(t =>
        {
            return t.GetComponent<Cell>()._itemId == itemId;
        });

        var cellIndex = 0;

        if (filledCellWithSameItem.Count() > 0)
        {
            var cell = filledCellWithSameItem.FirstOrDefault();
            cellIndex = _cells.IndexOf(cell);
        }
        else
        {
            var cell = _cells.Where(t =>
            {
                return t.GetComponent<Cell>()._isEmpty == false;
            }).ToList().FirstOrDefault();

            cellIndex = _cells.IndexOf(cell);
        }


        // There are three outcomes: an allowed ingredient is created animated with count 0, while
        // a disabled one gives null. A candy-range id returns a pooled candy object. Any other id,
        // such as -1, returns the chosen cell's prefab.
        if (itemId >= 0 && itemId < _ingredientsObjects.Count)
        {
            if (!_disabledIemsList.Contains(itemId))
            {
                return createItem(itemId, cellIndex, 0, _isCountEnabled, true);
            }
            return null;
        }
        else if (itemId >= GameController.current.ingredientsObjects.Count)
        {
            // If GameController lists 18 ingredients, candy id 20 maps to pooled object index 2.
            GameObject gameObject =
                GameController.current.allMovingCandysObjects[itemId - GameController.current.ingredientsObjects.Count];
            gameObject.GetComponent<CandyController>()._id = itemId;
            return gameObject;
        }
        else
        {
            return _cells[cellIndex].GetComponent<Cell>()._prefab;
        }
    }


    public static LevelController GetLevelController()
    {
        return _controller;
    }

    void Update()
    {

    }
}
