/*
 * Runs one Unity cooking scene: it lays out a random set of ingredient prefabs, plays the raccoon
 * shuffle and smoke animations when cooking, asks LevelController for the result and shows it as
 * an ingredient, a falling candy or an explosion, and drives the final unlock sequence. The static
 * current is assigned in Start, so other scripts can reach this instance only after Start has run.
 * _state moves to GameOver in ShuffleCandy and to ReceivePrice in unlockItem. blockPanel is
 * switched on when cooking or the final sequence begins and switched off by ShuffleCandy and
 * CountCandy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static handle to the scene's instance; it is null until Start runs and then points at the
    /// most recently started instance.
    /// </summary>
    public static GameController current;

    public GameObject blockPanel;
    public GameObject confettiNode;
    public Transform ingredientsHolderTransform;
    public Transform candyHolderTransform;
    public Transform cauldronTransform;
    public List<GameObject> allMovingCandysObjects;
    public List<GameObject> ingredientsObjects;
    public GameObject windowLastIngredient;

    public float shuffleTime = 2f;
    public float appearTime = 1f;

    /// <summary>
    /// Number of ingredients InitIngredients places. It must not exceed ingredientsObjects.Count:
    /// each pick removes one candidate, and once none are left Random.Range(0, 0) returns 0 and
    /// indexing the empty list throws.
    /// </summary>
    public int ingredientsCount = 9;
    /// <summary>
    /// Target for candyCount in CountCandy; the win effects fire only when the count equals this
    /// value exactly.
    /// </summary>
    public int finalCandyCount = 2;
    public int allCandysCount = 2;
    [SerializeField] private Animator _lightningAnimator;
    [SerializeField] private Animator _smokeAnimator;
    [SerializeField] private Animator _raccoonAnimator;
    [SerializeField] private GameObject _candie;
    [SerializeField] private GameObject _ingredientHolder;
    [SerializeField] public GameObject _baraboom;
    [SerializeField] public GameObject _scull;
    public Cell _activeItem;
    /// <summary>
    /// Index into LevelController's item lists, chosen in ShuffleCandy and read again by
    /// unlockItem, so ShuffleCandy must have run before unlockItem.
    /// </summary>
    private int _unlockedItem;
    [SerializeField] public GameObject _cake;
    [SerializeField] private GameObject _boom;

    /// <summary>
    /// posibleRealCandys and _posibleShadows are removed at the same index together, so their
    /// lengths and order have to match.
    /// </summary>
    private List<GameObject> posibleRealCandys = new List<GameObject>();
    private List<int> _posibleShadows = new List<int>();
    private List<IngredientController> ingredientsControllers = new List<IngredientController>();

    public Text CoinText;
    public Canvas menuCanvas;
    /// <summary>
    /// Latch that lets the no-more-items branch of CookSpecialItemAnimation start the baraboom
    /// sequence only once.
    /// </summary>
    private bool _isUnlocked = false;

    public GameState _state = GameState.Default;

    public enum GameState
    {
        Default,
        GameOver,
        ReceivePrice
    }

    private int candyCount = 0;
    [SerializeField] private helpController helpController;

    public helpController getHelpController()
    {
        return helpController;
    }

    /// <summary>
    /// Calls InitIngredients again without clearing ingredientsControllers or the earlier objects,
    /// so the new ingredients are added alongside the existing ones.
    /// </summary>
    public void RecreateGameController()
    {
        InitIngredients();
    }

    private void Start()
    {
        current = this;
        InitIngredients();

        // Ticks is a long, so the cast keeps only its low 32 bits as the seed. This runs after
        // InitIngredients, so the first layout does not use this seed.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
        coinsController.Instance().AddOnCountCointChenged((countCoit) =>
        {
            // The coin callback skips the label update when CoinText is not assigned.
            if(CoinText != null)
            CoinText.text = countCoit.ToString();
        });
        coinsController.Instance().OnCountCointChange();
    }

    public void RandomLightning()
    {
        // The integer overload of Random.Range excludes its upper bound, so this fires discharge1,
        // discharge2 or discharge3.
        _lightningAnimator.SetTrigger("discharge" + UnityEngine.Random.Range(1,4).ToString());
    }
    
    private void InitCandys()
    {
        List<int> numberCandyList = new List<int>();
        for (var i = 0; i < allCandysCount; i++)
        {
            numberCandyList.Add(i);
        }
    }

    /// <summary>
    /// Draws ingredientsCount distinct prefabs without repeats. Example with 3 prefabs and a count
    /// of 2: candidates [0,1,2], picking position 1 gives prefab 1 and leaves [0,2]; picking
    /// position 0 then gives prefab 0. Each copy is given its slot number i through SetPosition and
    /// is recorded in ingredientsControllers.
    /// </summary>
    private void InitIngredients()
    {
        List<int> numberIngredients = new List<int>();
        for (int i = 0; i < ingredientsObjects.Count; i++)
        {
            numberIngredients.Add(i);
        }

        for (int i = 0; i < ingredientsCount; i++)
        {
            var randomNumberGenerator = UnityEngine.Random.Range(0, numberIngredients.Count);
            var numberInList = numberIngredients[randomNumberGenerator];
            var obj = Instantiate(ingredientsObjects[numberInList]);
            obj.transform.SetParent(ingredientsHolderTransform);
            // SetParent keeps world scale by default, which changes the local scale; this line
            // restores the prefab's own local scale.
            obj.GetComponent<RectTransform>().localScale = ingredientsObjects[numberInList].GetComponent<RectTransform>().localScale;
            obj.GetComponent<IngredientController>().SetPosition(i);
            ingredientsControllers.Add(obj.GetComponent<IngredientController>());
            numberIngredients.RemoveAt(randomNumberGenerator);
        }
    }
    
    public void RemoveIngredientFromList(IngredientController currentIngredientController)
    {
        ingredientsControllers.Remove(currentIngredientController);
    }

    /// <summary>
    /// Throws when ingredientsControllers is empty, because Random.Range(0, 0) returns 0 and index
    /// 0 does not exist.
    /// </summary>
    public GameObject GetRandomIngredient()
    {
        return ingredientsControllers[UnityEngine.Random.Range(0, ingredientsControllers.Count)].gameObject;
    }

    public void CookCandy()
    {
        blockPanel.SetActive(true);
        StartCoroutine(ShuffleAnimation());
    }
    /// <summary>
    /// Final unlock sequence: after the shuffle delay it picks a random entry from
    /// LevelController's disabled list, removes it, sets GameOver, shows a copy of that item in the
    /// holder, grants a one-time coin reward and saves. The disabled list must not be empty, or the
    /// index lookup throws.
    /// </summary>
    public IEnumerator ShuffleCandy()
    {
        _raccoonAnimator.SetTrigger("shuffle");
        yield return new WaitForSeconds(shuffleTime);
        _smokeAnimator.SetTrigger("smoke");
        List<int> disabledItemsList = LevelController.GetLevelController()._disabledIemsList;
        int unlockedID = UnityEngine.Random.Range(0, disabledItemsList.Count);
        _unlockedItem = disabledItemsList[unlockedID];
        Debug.Log("UnlockedID"+_unlockedItem);
        LevelController.GetLevelController()._disabledIemsList.Remove(_unlockedItem);
        _state = GameState.GameOver;
        GameObject ingredientObj = Instantiate(LevelController.GetLevelController()._ingredientsObjects[_unlockedItem]);
        ingredientObj.transform.SetParent(_ingredientHolder.transform);
        ingredientObj.GetComponent<IngredientController>()._isTriggerEnabled = false;
        // Takes the scale from this class's ingredientsObjects while the copy comes from
        // LevelController's list, so both lists are assumed to use the same indices.
        ingredientObj.GetComponent<RectTransform>().localScale = ingredientsObjects[_unlockedItem].GetComponent<RectTransform>().localScale;
        ingredientObj.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
        
        // Sibling index 0 makes the copy the first child of the holder, so it is drawn before, and
        // therefore behind, its siblings.
        ingredientObj.transform.SetSiblingIndex(0);
        AnimationController.GetController().addItem(ingredientObj);
        // The part number is 3 minus the entries still disabled after the removal above; for
        // example, 3 disabled before this call leaves 2, which reports part 1.
        analyticController.win(MenuScene._levelNumber+" part "+ (3-LevelController.GetLevelController()._disabledIemsList.Count));
        _ingredientHolder.GetComponent<Animator>().SetTrigger("lastIngredientAnimation");
        // Key has the form level_disabledCount, for example "4_2". GetInt returns 0 for a missing
        // key, so the 3 coins are granted only the first time and the key is then set to 1.
        string namePrefCoin = MenuScene._levelNumber.ToString() + "_" + LevelController.GetLevelController()._disabledCount;
        if(PlayerPrefs.GetInt(namePrefCoin) == 0)
        {
            coinsController.Instance().AddCoint(3);
            PlayerPrefs.SetInt(namePrefCoin, 1);
        }

        CandieController.getController().addray(_unlockedItem);
        CandieController.getController().candieController(_unlockedItem, 2);
        Saver.SaveGameState();

        blockPanel.SetActive(false);
    }
    
    /// <summary>
    /// Places _unlockedItem into the first cell whose _prefab is null. At least one such cell must
    /// exist: otherwise FirstOrDefault gives null, IndexOf returns -1 and the ActivateItem call
    /// throws a NullReferenceException.
    /// </summary>
    public void unlockItem()
    {
        List<GameObject> freeCells = LevelController.GetLevelController()._cells.Where(t => t.GetComponent<Cell>()._prefab == null).ToList();
        int cellNumber = LevelController.GetLevelController()._cells.IndexOf(freeCells.FirstOrDefault());
        Debug.Log("UnlockedID" + _unlockedItem);
        LevelController.GetLevelController().createItem( _unlockedItem, cellNumber, 2, LevelController.GetLevelController()._isCountEnabled, true);
        freeCells.FirstOrDefault().GetComponent<Cell>().ActivateItem();
        _state = GameState.ReceivePrice;
        HelpHandController.current.DeactivateDragAndDropHelpHend();
        CandieController.getController().activateCandie();
        Saver.SaveGameState();
    }

    public void RunBaraboomAnimation()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.baraboom);
        _baraboom.SetActive(true);
        // Remaining disabled count selects the animation: 3 plays Baraboom1, 2 plays Baraboom2, 1
        // plays Baraboom3; any other count activates the object without firing a trigger.
        switch (LevelController.GetLevelController()._disabledIemsList.Count)
        {
            case 3: _baraboom.GetComponent<Animator>().SetTrigger("Baraboom1"); break;
            case 2: _baraboom.GetComponent<Animator>().SetTrigger("Baraboom2"); break;
            case 1: _baraboom.GetComponent<Animator>().SetTrigger("Baraboom3"); break;

        }
    }
       
    
    /// <summary>
    /// Same opening as ShuffleCandy, but then asks LevelController for an ordinary result by
    /// calling createItemObject(false).
    /// </summary>
    private IEnumerator ShuffleAnimation()
    {
        _raccoonAnimator.SetTrigger("shuffle");
        yield return new WaitForSeconds(shuffleTime);
        _smokeAnimator.SetTrigger("smoke");
        createItemObject(false);
    }

    /// <summary>
    /// generateItem decides the outcome: a prefab with IngredientController is copied into the
    /// holder and animated, one with CandyController reuses the single _candie object, and null
    /// plays the boom. Each of these branches clears the cauldron and plays its own sound; a
    /// non-null item with neither component does nothing.
    /// </summary>
    public void createItemObject(bool isSecond)
    {
        GameObject item = LevelController.GetLevelController().generateItem(isSecond);
        if (item != null)
        {
            if(item.GetComponent<IngredientController>() != null)
            {
                GameObject ingredientObj = Instantiate(item);
                ingredientObj.transform.SetParent(_ingredientHolder.transform);
                ingredientObj.GetComponent<IngredientController>()._isTriggerEnabled = false;
                ingredientObj.GetComponent<RectTransform>().localScale = item.GetComponent<RectTransform>().localScale;
                ingredientObj.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
                ingredientObj.transform.SetSiblingIndex(0);
                AnimationController.GetController().addItem(ingredientObj);
                _ingredientHolder.GetComponent<Animator>().SetTrigger("IngredientAnimation");
                cauldronTransform.GetComponent<CauldronController>().clearCauldronContent();
                MusicSoundController.current.PlaySound(MusicSoundController.current.createIngredient);
            }
            else if(item.GetComponent<CandyController>() != null)
            {
                // overrideSprite changes what the Image draws without replacing its sprite, and
                // SetNativeSize then resizes the rect to the new sprite's pixel size.
                _candie.GetComponent<CandyController>()._candyImage.GetComponent<Image>().overrideSprite = item.GetComponent<CandyController>()._candyImage.GetComponent<Image>().sprite;
                _candie.GetComponent<CandyController>()._candyImage.GetComponent<Image>().SetNativeSize();
                _candie.GetComponent<CandyController>()._id = item.GetComponent<CandyController>()._id;
                _candie.SetActive(true);
                _candie.GetComponent<Animator>().SetTrigger("candyFall");
                cauldronTransform.GetComponent<CauldronController>().clearCauldronContent();
                MusicSoundController.current.PlaySound(MusicSoundController.current.getCandy);
            }
        }
        else
        {  
            
            _boom.GetComponent<Animator>().SetTrigger("BoomAnimation");
            _boom.GetComponent<BoomAnimation>().startShake();
            cauldronTransform.GetComponent<CauldronController>().clearCauldronContent();
            MusicSoundController.current.PlaySound(MusicSoundController.current.boom);
        }
    }

    private IEnumerator CreateItemAnimation()
    {
        yield return new WaitForSeconds(_smokeAnimator.GetCurrentAnimatorStateInfo(0).length);
        _smokeAnimator.SetTrigger("smoke");
        LevelController.GetLevelController().generateItem(true);
    }
    /// <summary>
    /// Moves one stored item per call. Door and sound run only on the first call, because the play
    /// flag is set right after the check. Each call takes the first cell whose _isEmpty is true and
    /// whose _prefab is set, clears _isEmpty so the cell is skipped next time, flies a copy to the
    /// cauldron and decrements the cell.
    /// </summary>
    public void CookSpecialItemAnimation()
    {
        if (!AnimationController.GetController().CookSpecialItemAnimationPlay)
        {
            Door.getDoor().openDoor();
            MusicSoundController.current.PlaySound(MusicSoundController.current.allItemsMove);
        }
        AnimationController.GetController().CookSpecialItemAnimationPlay = true;
        HelpHandController.current.DeactivateDragAndDropHelpHend();
        GameObject item = LevelController.GetLevelController()._cells.Where(t => t.GetComponent<Cell>()._isEmpty && t.GetComponent<Cell>()._prefab != null).FirstOrDefault();
        if (item != null)
        {
            
            item.GetComponent<Cell>()._isEmpty = false;
            GameObject obj = item.GetComponent<Cell>()._prefab;

            if (obj != null)
            {
                GameObject ingredientObj = Instantiate(item.GetComponent<Cell>()._prefab);
                ingredientObj.transform.SetParent(_ingredientHolder.transform);
                ingredientObj.GetComponent<IngredientController>()._isTriggerEnabled = false;
                ingredientObj.GetComponent<RectTransform>().localScale = item.GetComponent<Cell>()._prefab.GetComponent<RectTransform>().localScale;
                ingredientObj.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
                ingredientObj.transform.SetSiblingIndex(0);
                AnimationController.GetController().addItem(ingredientObj);
                _ingredientHolder.GetComponent<Animator>().SetTrigger("FlyToCauldronAnimation");
                item.GetComponent<Cell>().decrementCount();
                // Applied after the trigger, so the fly animation runs at AnimationController's
                // current speedFlyAnimation; the baraboom branch resets both speeds to 1.
                _ingredientHolder.GetComponent<Animator>().speed = AnimationController.GetController().speedFlyAnimation;
            }
        }
        else
        {
            // Reached once no cell matches; _isUnlocked makes sure the baraboom starts only the
            // first time, even if this method is called again.
            if(!_isUnlocked)
            {
                _isUnlocked = true;
                 blockPanel.SetActive(true);
                RunBaraboomAnimation();
                AnimationController.GetController().speedFlyAnimation = 1.0f;
                _ingredientHolder.GetComponent<Animator>().speed = 1.0f;
            }
            

        }
    }

    private void GenerateCandy()
    {
        int avalableCandyNumber = UnityEngine.Random.Range(0, posibleRealCandys.Count);
        GameObject candyObj = Instantiate(posibleRealCandys[avalableCandyNumber]);
        candyObj.transform.SetParent(candyHolderTransform);
        candyObj.GetComponent<RectTransform>().position =
            new Vector3(cauldronTransform.position.x, cauldronTransform.position.y + 2f,
                candyHolderTransform.position.z);
        candyObj.GetComponent<RectTransform>().localScale =
            posibleRealCandys[avalableCandyNumber].GetComponent<RectTransform>().localScale;
        StartCoroutine(MoveToShelfWhithDelay(avalableCandyNumber, candyObj));
    }

    private IEnumerator MoveToShelfWhithDelay(int avalableCandyNumber, GameObject candyObj)
    {
        yield return new WaitForSeconds(appearTime);
        candyObj.GetComponent<Animator>().SetTrigger("decrease");
        posibleRealCandys.RemoveAt(avalableCandyNumber);
        _posibleShadows.RemoveAt(avalableCandyNumber);
    }
    /// <summary>
    /// Every call counts a candy and releases blockPanel; the menu, confetti and dance appear only
    /// on the call where candyCount reaches finalCandyCount.
    /// </summary>
    public void CountCandy()
    {
        candyCount++;
        if (candyCount == finalCandyCount)
        {
            menuCanvas.enabled = true;
            confettiNode.SetActive(true);
            _raccoonAnimator.SetTrigger("dancing");
            HelpHandController.current.DeactivateDragAndDropHelpHend();
        }

        blockPanel.SetActive(false);
    }

    public void Restart()
    {
        // Loads the scene at build index 1, whichever scene the build settings place there.
        SceneManager.LoadScene(1);
    }

    public void ShowMoreGames()
    {
        analyticController.MoreGame(string.Empty);
    }

    /// <summary>
    /// Purchase and restore are both handed straight to GlobalController.current without any checks
    /// here.
    /// </summary>
    public void BuyPremium()
    {
        GlobalController.current.BuyPemiumSKU();
    }

    public void RestorePurchase()
    {
        GlobalController.current.RestorePurchase();
    }

}
