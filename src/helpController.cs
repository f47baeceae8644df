/*
 * Manages a limited stock of hints that refills over time and shows each hint as step-by-step
 * highlights on the shelf. The count is saved to PlayerPrefs together with a timestamp and the
 * seconds left on the refill timer. loadCountHelp turns the time away into refilled hints when the
 * scene starts or the app regains focus. ClickStick spends a hint through useHelp, which asks
 * LevelController for a sequence of helpItems steps and puts ray objects on the matching cells.
 * checkIfWaitItem clears each step as its ingredients are used, and NextTipStep moves on to the
 * next step. A once-per-second tick coroutine drives both the refill timer and the glow on the
 * hint button after idle time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Linq;

public class helpController : MonoBehaviour
{
    [SerializeField]
    GameObject purchaseShopPrefab;
    [SerializeField]
    GameObject parentWindows;
    [SerializeField]
    int countHelp = 0;
    [SerializeField]
    clickraccon clickRacoon;
    [SerializeField]
    int countMaxHelp;
    /// <summary>
    /// Seconds needed to earn one hint. Start reads it before loadCountHelp, which divides by it.
    /// </summary>
    int MaxSecondNewHelpSec;
    string keySecondNewHelp = "maxSecondNewHelp";
    [SerializeField]
    TimeSpan startTime;
    [SerializeField]
    Text helpText;
    [SerializeField]
    Text waitText;
    [SerializeField]
    GameObject helpContent;
    [SerializeField]
    GameObject rayPrefab;
    /// <summary>
    /// Index into pathToNewItem of the step currently shown.
    /// </summary>
    int stepTips = 0;
    bool focuset = true;
    /// <summary>
    /// Ids still awaited for the current step; -1 marks a slot that is done or empty.
    /// </summary>
    helpItems waitItems;
    helpItems[] pathToNewItem;
    [SerializeField]
    Animator stickAnimator;
    /// <summary>
    /// While true, the refill timer is paused.
    /// </summary>
    bool wait = true;

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Debug.LogError("OnApplicationFocus :" + hasFocus);
            loadCountHelp();
        }

    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.LogError("OnApplicationPause:" + pauseStatus);
            saveCountHelp();
        }
    }

    public void delIfCandy(ref helpItems items)
    {
        // Ids of 18 and above are replaced by -1, so no ray is placed for them.
        items.firstId = items.firstId >= 18 ? -1 : items.firstId;
        items.secondId = items.secondId >= 18 ? -1 : items.secondId;
    }

    public void NextTipStep()
    {
        // Example: with three steps, moving from step 2 to step 3 fails the length check. The tips
        // then end by showing the think object and enabling the button animation.
        stepTips++;
        if (pathToNewItem.Length > stepTips)
        {
            waitItems = pathToNewItem[stepTips];
            delIfCandy(ref waitItems);
            delAllray();
            setRayOnItem(waitItems.firstId, waitItems.secondId);
        }
        else
        {
            clickRacoon.think.SetActive(true);
            stickAnimator.enabled = true;
            Debug.LogError("Timer");
        }

    }

    public void clearTips()
    {
        stepTips = 0;
        pathToNewItem = null;
        delAllray();
        // resId becomes -1 as well, so checkIfWaitItem cannot advance a step until a new path is
        // loaded.
        waitItems.clear();
    }

    public void setVisiblePanel(bool val)
    {
        helpContent.SetActive(val);
        goToShop.gameObject.SetActive(val);
    }

    [Serializable]
    public struct helpItems
    {
        [SerializeField]
        public int firstId;
        [SerializeField]
        public int secondId;
        [SerializeField]
        public int resId;

        public void clear()
        {
            firstId = -1;
            secondId = -1;
            resId = -1;
        }

        public override string ToString()
        {
            return $"firstId:{firstId} secondId:{secondId} resId{resId}";
        }

        public helpItems(int first, int second, int result)
        {
            firstId = first;
            secondId = second;
            resId = result;
        }

    }

    public void addCountHelp(int val)
    {
        setCountHelp(getCountHelp() + val);
    }

    [SerializeField]
    Vector2 ShopBtnIfTimer;
    [SerializeField]
    Vector2 ShopBtnIfNotTimer;


    public void setCountHelp(int val)
    {

        // Below the maximum, the timer panel is shown. The shop button's world position is the
        // chosen serialized vector divided by 100. Every change is saved at once.
        countHelp = val;
        if (countHelp < countMaxHelp)
        {
            TimePanel.gameObject.SetActive(true);
            goToShop.transform.position = ShopBtnIfTimer / 100;
        }
        else
        {

            TimePanel.gameObject.SetActive(false);
            goToShop.transform.position = ShopBtnIfNotTimer / 100;
        }
        setTextHelp();
        saveCountHelp();
    }

    public void scrollById(int idItem)
    {

        // Searches all cells, not only empty ones, and the first match decides the direction: an
        // index of 9 or more scrolls down, 0 to 8 scrolls up.
        GameObject scrollItem = LevelController.GetLevelController()._cells.FirstOrDefault(t => t.GetComponent<Cell>()._itemId == idItem);
        if (scrollItem != null)
        {
            var indexScroll = LevelController.GetLevelController()._cells.IndexOf(scrollItem);
            if (indexScroll > 8)
                ScrollView.GetController().ScrollDown();
            else
                ScrollView.GetController().ScrollUp();
        }

    }

    public bool checkIfWaitItem(int idItem)
    {
        // Returns true when the id belonged to the current step or the step finished. Once one
        // ingredient of the pair is used, the view scrolls to the one still awaited.
        bool isScroll = false;
        if (waitItems.firstId == idItem)
        {
            delRay(idItem);
            waitItems.firstId = -1;
            if (waitItems.secondId != -1)
            {
                scrollById(waitItems.secondId);
            }
            isScroll = true;
        }
        // This is not an else, so if both slots hold the same id, a single use clears both.
        if (waitItems.secondId == idItem)
        {
            delRay(idItem);
            waitItems.secondId = -1;
            if (waitItems.firstId != -1)
            {
                scrollById(waitItems.firstId);
            }
            isScroll = true;
        }
        // A step finishes when both ids are cleared; a resId of -1 means no tip is running.
        if (waitItems.firstId == -1 && waitItems.secondId == -1 && waitItems.resId != -1)
        {
            isScroll = true;
            NextTipStep();
        }
        return isScroll;
    }

    private void saveCountHelp()
    {
        PlayerPrefs.SetInt("countHelp", countHelp);
        // The time is stored in the invariant culture so loadCountHelp can parse it whatever the
        // device locale.
        PlayerPrefs.SetString("countHelp_Time", DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("currSecNewHelp", (int)startTime.TotalSeconds);
    }



    private void loadCountHelp()
    {
        if (PlayerPrefs.HasKey("countHelp"))
        {
            int _countHelp = PlayerPrefs.GetInt("countHelp");
            string countHelpTime = PlayerPrefs.GetString("countHelp_Time");
            int lastTimeTimer = PlayerPrefs.GetInt("currSecNewHelp");
            DateTime old = Convert.ToDateTime(countHelpTime, CultureInfo.InvariantCulture);
            // Adds the part of the period already used before saving to the time away, which gives
            // the seconds since the current period began. Example: a 300-second period with 100
            // seconds left at save and 500 seconds away gives 500 + 200 = 700. That earns two
            // hints, and the new timer is 300 - 700 % 300 = 200 seconds.
            var totalSec = (long)(System.DateTime.Now - old + new TimeSpan((MaxSecondNewHelpSec - lastTimeTimer) * TimeSpan.TicksPerSecond)).TotalSeconds;

            Debug.LogError("lastTimeTimer:" + (MaxSecondNewHelpSec - lastTimeTimer));
            Debug.LogError("totalSec:" + totalSec);

            long countTimeInt = (totalSec / MaxSecondNewHelpSec);


            if (_countHelp < countMaxHelp)
            {
                _countHelp += (int)countTimeInt;
                // The count is capped at the maximum, and the timer is reset to a full period and
                // paused.
                if (_countHelp > countMaxHelp)
                {
                    _countHelp = countMaxHelp;
                    startTime = new TimeSpan(MaxSecondNewHelpSec * TimeSpan.TicksPerSecond);
                    wait = true;

                }
                else
                {
                    //Кол-во секунд от старого запуска
                    startTime = new TimeSpan((int)(MaxSecondNewHelpSec - (totalSec % MaxSecondNewHelpSec)) * TimeSpan.TicksPerSecond); //берем вр остатак и вычетаем 
                }
            }
            else
            {
                startTime = new TimeSpan(MaxSecondNewHelpSec * TimeSpan.TicksPerSecond);
                wait = true;
            }

            setCountHelp(_countHelp);
        }
        else
        {
            // With no saved data, the player starts with the full stock.
            setCountHelp(countMaxHelp);
        }
    }

    public int getCountHelp()
    {
        return countHelp;
    }

    public void ClickStick()
    {
        analyticController.ClickTip();
        if (countHelp > 0)
        {
            // At full stock the timer was paused, so a full period starts from this use.
            if(countHelp>=countMaxHelp)
                startTime = new TimeSpan(MaxSecondNewHelpSec * TimeSpan.TicksPerSecond);
            useHelp();
        }
        else
        {
            showShop();
        }
    }

    public void showShop()
    {
        GameObject g = Instantiate(purchaseShopPrefab);
        // Passing false lays the window out relative to parentWindows instead of keeping the
        // prefab's world position. Tab 1 opens only when a purchaseWindow component is present.
        g.transform.SetParent(parentWindows.transform, false);
        purchaseWindow t = g.GetComponent<purchaseWindow>();
        if (t != null)
        {
            t.OpenTab(1);
        }
    }

    public void delAllray()
    {
        // Removing the highlights also restarts the idle hand countdown.
        HelpHandController.current.StartDragAndDropHelpCountdown();
        var cells = LevelController.GetLevelController()._cells.Where(x => x.GetComponent<Cell>()._isEmpty).ToArray();
        for (int i = 0; i < cells.Length; i++)
        {
            // Rays are found by the name given in setRayOnItem. Only cells whose _isEmpty is true
            // are searched.
            Transform ray = cells[i].transform.Find("ray");
            if (ray != null)
            {
                Destroy(ray.gameObject);
            }
        }
    }

    public void delRay(params int[] index)
    {
        var cells = LevelController.GetLevelController()._cells.Where(x => x.GetComponent<Cell>()._isEmpty).ToArray();
        for (int i = 0; i < cells.Length; i++)
        {
            if (index.Contains(cells[i].GetComponent<Cell>()._itemId))
            {
                Transform ray = cells[i].transform.Find("ray");
                if (ray != null)
                {
                    Destroy(ray.gameObject);
                }
            }
        }
    }

    public void setRayOnItem(params int[] index)
    {
        // Showing rays hides the hint hand, stops the button animation and hides the think object.
        HelpHandController.current.DeactivateDragAndDropHelpHend();
        stickAnimator.enabled = false;
        clickRacoon.think.SetActive(false);
        var cells = LevelController.GetLevelController()._cells.Where(x => x.GetComponent<Cell>()._isEmpty).ToArray();
        for (int i = 0; i < cells.Length; i++)
        {
            Debug.LogError("trySetRay:" + cells[i].GetComponent<Cell>()._itemId);
            if (index.Contains(cells[i].GetComponent<Cell>()._itemId))
            {
                GameObject ray = Instantiate(rayPrefab);
                ray.name = "ray";
                ray.transform.SetParent(cells[i].transform, false);
                // First sibling, so the ray draws behind the cell's other children.
                ray.transform.SetAsFirstSibling();
            }
        }
    }

    void useHelp()
    {
        // clearTips resets stepTips to 0, so the indexing below reads the first step.
        clearTips();
        setCountHelp(countHelp - 1);
        // Unpauses the refill timer.
        wait = false;
        int[] shelf = LevelController.GetLevelController()._cells.Where(x => x.GetComponent<Cell>()._isEmpty).Select(x => x.GetComponent<Cell>()._itemId).ToArray();
        int[] disabledItems = LevelController.GetLevelController()._disabledIemsList.ToArray();
        // The cauldron's first item id is passed along, or -2 when the cauldron is empty. Ids in
        // the first step that equal it are cleared, so no ray is placed for that ingredient.
        int cauldron = CauldronController._controller.cauldronIsEmpty() ? -2 : CauldronController._controller._firstItemId;
        pathToNewItem = LevelController.GetLevelController().getIdIngredient(shelf, disabledItems, cauldron);

        if (pathToNewItem.Length > 0)
        {
            if (pathToNewItem[stepTips].firstId == cauldron)
                pathToNewItem[stepTips].firstId = -1;
            if (pathToNewItem[stepTips].secondId == cauldron)
                pathToNewItem[stepTips].secondId = -1;
            waitItems = pathToNewItem[stepTips];
            setRayOnItem(pathToNewItem[stepTips].firstId, pathToNewItem[stepTips].secondId);
            // Scrolls toward the second ingredient of the first step.
            scrollById(pathToNewItem[stepTips].secondId);
        }
    }

    bool glowSet = false;
    /// <summary>
    /// Seconds of idle time left before the hint button glows. Update refills it from
    /// waitGlowSecMax while the primary button is held.
    /// </summary>
    int waitGlowSecCurr = 0;
    [SerializeField]
    int waitGlowSecMax;
    public void RemoveGlowStick()
    {
        glowSet = false;
        stickAnimator.enabled = false;
    }
    public void AddGlowStick()
    {
        Debug.LogError("AddGlowStick");
        stickAnimator.enabled = true;
        glowSet = true;
    }



    void StartWork()
    {
        setWaitText();

        StartCoroutine(tick(() => {
            // When the idle count reaches zero, the glow turns on once; otherwise the count falls
            // by one each second.
            if (waitGlowSecCurr == 0 && !glowSet)
                AddGlowStick();
            else
                waitGlowSecCurr--;

            if (!wait)
            {
                startTime = startTime.Subtract(new TimeSpan(TimeSpan.TicksPerSecond));
                // When the period ends at full stock, the timer text is hidden; below the maximum,
                // one hint is added. In both cases a new full period starts. If time remains but
                // the stock is full, the timer pauses.
                if (startTime <= TimeSpan.Zero)
                {

                    if (countHelp >= countMaxHelp)
                        waitText.enabled = false;
                    else
                    {
                        waitText.enabled = true;
                        setCountHelp(countHelp + 1);
                    }

                    startTime = new TimeSpan(MaxSecondNewHelpSec * TimeSpan.TicksPerSecond);
                }
                else
                {
                    if (countHelp >= countMaxHelp)
                        wait = true;
                }

                setWaitText();
            }
        }));
    }

    private void Start()
    {
        // Must come before loadCountHelp, which divides by this period.
        MaxSecondNewHelpSec = analyticDifficulty.instance().getSecondMaxTips();

        // Default struct fields are 0, so clearing them to -1 stops item 0 from counting as
        // awaited.
        waitItems.clear();
        // When the menu is to be opened, the panel is hidden and no timer runs.
        if (!MenuScene._needOpenMenu)
        {
            helpContent.SetActive(true);
            loadCountHelp();
            // Computed after loading, so the timer only runs when the loaded stock is below the
            // maximum.
            wait = countHelp >= countMaxHelp;
            Debug.LogError("Start");
            StartWork();
        }
        else
            helpContent.SetActive(false);
    }

    public void setTextHelp()
    {
        helpText.text = countHelp.ToString();
    }

    public void setWaitText()
    {
        // Shows minutes and two-digit seconds, so 125 seconds reads 2:05.
        var time = $"{startTime.Minutes}:" + $"{startTime.Seconds:00}";
        waitText.text = time;
    }

    IEnumerator tick(Action callBack)
    {
        while (true)
        {
            // Calls back once per second until the component's coroutines stop.
            yield return new WaitForSeconds(1);
            callBack();
        }
    }

    [SerializeField]
    GameObject TimePanel;
    private void Update()
    {
        // Any held primary button counts as activity: the glow is removed and the idle count is
        // refilled.
        if (Input.GetMouseButton(0))
        {
            RemoveGlowStick();
            waitGlowSecCurr = waitGlowSecMax;
        }
    }

    [SerializeField]
    UnityEngine.UI.Button goToShop;
}
