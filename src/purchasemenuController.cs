/*
 * Backs the shop tabs for items, hint packs and coin packs. Start builds a six-entry table of coin
 * and hint packs, puts store prices on the coin packs, hides the premium tab for premium users,
 * binds the coin label to coin changes, and then fills the item scroller and the coin scroller.
 * Item clicks spend coins and place the item into a level cell, hint clicks spend coins on hints,
 * and coin clicks start a store purchase. When coins run short, a dialog offers to open tab 1.
 * Prices depend on the game mode and on MenuScene._levelNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class purchasemenuController : MonoBehaviour {

  /// <summary>
  /// keyPurchase is the store key (empty for hint packs). idPrefabOrder is matched against a cell's
  /// item id. count is coins or hints granted. cost is display text.
  /// </summary>
  public struct cointStruct {
    public string keyPurchase;
    public int idPrefabOrder;
    public int count;
    public string cost;
    public cointStruct (string keyPurchase, int idPrefab, int count, string cost)
    {
      this.keyPurchase = keyPurchase;
      this.idPrefabOrder = idPrefab;
      this.count = count;
      this.cost = cost;
    }
  }
  public enum gameMod {
    unlimitedItem, limetedItem
  }

  [SerializeField]
  private InternetNotFoundWnd _internetNotFound;
  [SerializeField]
  private string parentWindowsName;

  /// <summary>
  /// Entries 0-2 are coin packs and 3-5 are hint packs of 5, 10 and 25.
  /// </summary>
  public cointStruct[] cointStructs;
  //структура монет и id префаба фабрики.

  public gameMod _gameMod;
  public scrollController ScrollControllerItem = null;
  public scrollController ScrollControllerCoin = null;
  public GameObject[] contentsTab; //обьекты в которых размешены префабы фабрик item     
  public GameObject TabPremium;  //вкладка покупки премиум версии. false при покупке
  public Dictionary<int, int> countItemBuy = new Dictionary<int, int>();  //словарь кол.-ва uploat объецтов  id:count
  /// <summary>
  /// Seeded by purchaseWindow.Start. ClickCellItem indexes it directly, so an id missing here
  /// throws KeyNotFoundException.
  /// </summary>
  public Dictionary<int, int> countItem = new Dictionary<int, int>();  //словарь кол.-ва item объецтов  id:count
  public Text countCointText = null;  // текст отоброжения колл. монет
  public GameObject tabGroup = null; //ссылка на обьект, группа Tab`ов

  /// <summary>
  /// Coin prices. Unlimited items cost 1. In limited mode the first and second ids cost 2, unlocked
  /// items 1 and locked items 5.
  /// </summary>
  private int costUnlim = 1;
  private int costLimitBase = 2;
  private int costOpenLimitItem = 1;
  private int costNotOpenLimitItem = 5;

  /// <summary>
  /// Hint pack prices for Level1 and for Level2/Level3, looked up by getCostTipsByPrefabId.
  /// </summary>
  private int costTip5Lvl1 = 4;
  private int costTip10Lvl1 = 7;
  private int costTip25Lvl1 = 15;

  private int costTip5Lvl2_3 = 20;
  private int costTip10Lvl2_3 = 35;
  private int costTip25Lvl2_3 = 75;

  /// <summary>
  /// Matches the subscription in Start, so later coin changes no longer write to this label.
  /// </summary>
  public void OnDestroy() {
    coinsController.Instance().DelOnCountCointChange(changeCointText);
  }

  /// <summary>
  /// Only the three coin packs get real store prices below; hint packs get numeric coin costs later
  /// in FillCoins.
  /// </summary>
  public void Start() {


    //присвоени значений к key - id префаба фабрики.
    cointStructs = new cointStruct[6] {
            new cointStruct("10coins",0,10,"0.01"),
            new cointStruct("50coins",1,50, "0.01"),
            new cointStruct("100coins",2,100, "0.01"),
            new cointStruct(string.Empty,3,5, "0.01"),
            new cointStruct(string.Empty,4,10, "0.01"),
            new cointStruct(string.Empty,5,25, "0.01")
        };

		//покупка
		cointStructs[0].cost = PurchaseHandler.current.GetCost("10coins");
		cointStructs[1].cost = PurchaseHandler.current.GetCost("50coins");
		cointStructs[2].cost = PurchaseHandler.current.GetCost("100coins");


		//для покупки.
		if (GlobalController.current.isPremium()) {
      Debug.LogError("TabPremium");
      if (TabPremium != null) {
          TabPremium.SetActive(false);
      }
    }

    coinsController.Instance().AddOnCountCointChenged(changeCointText);
    // Pushes the current coin count to the label at once instead of waiting for the next change.
    coinsController.Instance().OnCountCointChange();

    FillItem();
    FillCoins();

  }
  /// <summary>
  /// Prefers a cell already holding itemId, otherwise the first cell with no prefab. Limited mode
  /// passes the bought count, unlimited passes 999. The game is saved right after.
  /// </summary>
  public void addItemToCells(int itemId, int count, bool limit) {
    int i = 0;
    GameObject cell;

    cell = LevelController.GetLevelController()._cells.FirstOrDefault(x => x.GetComponent<Cell>()._itemId == itemId);
    if (cell == null)   //если нет в этой ячейке объекта с данным id , то выбераем любую свободную ячейку.
      cell = LevelController.GetLevelController()._cells.FirstOrDefault(x => x.GetComponent<Cell>()._prefab == null);

    // IndexOf on the chosen cell gives the index createItem uses.
    i = LevelController.GetLevelController()._cells.IndexOf(cell);  // distIndex проверка

    // order.
    LevelController.GetLevelController().createItem(
        itemId,
        i,
        limit ? count : 999,
        limit,
        false
    );
    
    Saver.SaveGameState();
  }

  //очистка buy item
  public void clearAllBuyItems() {
    countItemBuy.Clear();
  }

  public void ClickTips(UnityEngine.Object sender) {
    //добавляем подсказки.
    item newItem = (sender as GameObject).GetComponent<item>();
    // Example: a Level1 10-hint pack costs 7, so with 7 coins it buys and with 6 the dialog opens.
    if (newItem.getCost() <= coinsController.Instance().getCoint()) {
      GameController.current.getHelpController().addCountHelp(newItem.getCount());
      coinsController.Instance().DelCoint(newItem.getCost());
    }
    else {
      MusicSoundController.current.PlaySound(MusicSoundController.current.noMoney);
      //покупаем монеты
      localizationController.text buyCoins = localizationController.instance().GetText("notEnouth");
      localizationController.text buyBtn = localizationController.instance().GetText("buyBtn");
      showWindow.instance().notEnoughCoins(buyCoins, buyBtn, () =>
      {
        // Tab 1 is opened by invoking its button, as a real tap would.
        ClickTab(1);
      }, GameObject.Find("GameCanvas"));
    }
  }

  /// <summary>
  /// Starts a store purchase for the coin pack whose idPrefabOrder matches the clicked cell's id.
  /// </summary>
  public void ClickCellCoin(UnityEngine.Object sender) {

    item item = (sender as GameObject).GetComponent<item>();
    if (item != null) {
      if (GlobalController.IsInternetNotFound || !PurchaseHandler.current.IsValidPurchases()) {
        Instantiate(_internetNotFound, GameObject.Find(parentWindowsName).transform);
      }
      else {
        //покупаем монеты, всегда в конце. для проверки покупаем то что отмечено в полей.
        cointStruct cointStructBuf = cointStructs.FirstOrDefault(x => x.idPrefabOrder == item.getId());
        // If no entry matches, FirstOrDefault yields the default struct and its key is null.
        PurchaseHandler.current.Purchase(cointStructBuf.keyPurchase);
      }
    }

  }

  public void ClickCellItem(UnityEngine.Object sender) {
    //добавляем item
    item newItem = (sender as GameObject).GetComponent<item>();
    if (newItem != null) {
      // Stops when the stock recorded in countItem is used up.
      if (countItem[newItem.getId()] <= 0)   //проверяем на кол-во
        return;

      if (newItem.getCost() <= coinsController.Instance().getCoint()) {
        // The item is placed before coins are taken, and analytics logs the level and count.
        addItemToCells(newItem.getId(), newItem.getCount(), _gameMod == gameMod.limetedItem);
        coinsController.Instance().DelCoint(newItem.getCost());
        analyticController.buyItem(MenuScene._levelNumber.ToString(), newItem.getCount().ToString());

        //items open, пожно купить
        if (LevelController.GetLevelController().unlockItem.Contains(newItem.getId()) && _gameMod == gameMod.limetedItem
            && LevelController.GetLevelController().get_firstId() != newItem.getId() && LevelController.GetLevelController().get_secondId() != newItem.getId()) {
          newItem.setCost(costOpenLimitItem);
        }

        // In unlimited mode the cell is hidden after one purchase and the scroll buttons are
        // rechecked. Limited cells stay visible.
        if (_gameMod != gameMod.limetedItem) { // для лимита что бы покупка не исчезла.
          (sender as GameObject).SetActive(false);

          ScrollControllerItem.hideLRBtnIfNeed();
        }

        //и подсчитать кол-во, заблокировать  
        if (newItem.getCount() <= 0) {
          newItem.setCount(0);
          (sender as GameObject).GetComponent<Button>().interactable = false;
        }
      }
      else {
        MusicSoundController.current.PlaySound(MusicSoundController.current.noMoney);
        //покупаем монеты
        localizationController.text buyCoins = localizationController.instance().GetText("notEnouth");
        localizationController.text buyBtn = localizationController.instance().GetText("buyBtn");
        showWindow.instance().notEnoughCoins(buyCoins, buyBtn, () =>
        {
          ClickTab(1);
        }, GameObject.Find("GameCanvas"));

      }
    }
    else
      Debug.LogError("item component not found");
  }

  /// <summary>
  /// Level2 and Level3 share one price table. Any other prefab id or level keeps 99. For example,
  /// Level2 with prefab 5 gives 75.
  /// </summary>
  public int getCostTipsByPrefabId(int prefabId) {

    int cost = 99;
    switch (MenuScene._levelNumber) {
      case MenuScene.LevelNumber.Level1:
        switch (prefabId) {
          case 3:
            cost = costTip5Lvl1;
            break;
          case 4:
            cost = costTip10Lvl1;
            break;
          case 5:
            cost = costTip25Lvl1;
            break;
        }
        break;
      case MenuScene.LevelNumber.Level2:
        switch (prefabId) {
          case 3:
            cost = costTip5Lvl2_3;
            break;
          case 4:
            cost = costTip10Lvl2_3;
            break;
          case 5:
            cost = costTip25Lvl2_3;
            break;
        }
        break;
      case MenuScene.LevelNumber.Level3:
        switch (prefabId) {
          case 3:
            cost = costTip5Lvl2_3;
            break;
          case 4:
            cost = costTip10Lvl2_3;
            break;
          case 5:
            cost = costTip25Lvl2_3;
            break;
        }
        break;
    }
    return cost;
  }

  public void FillCoins() {
    int i = 0;
    cointStruct cointStructBuf;
    // FillContent is lazy, so each cell is created as this loop reaches it.
    foreach (var cInsPoints in ScrollControllerCoin.FillContent()) {

      item newItem = cInsPoints.GetComponent<item>();

      //выбираем что будет присвоено для каждого типа из структуры. по id порьедка в
      cointStructBuf = cointStructs.FirstOrDefault(x => x.idPrefabOrder == newItem.getId());
      // A result equal to the default struct counts as "no entry". Entry 0 has a key, so it never
      // equals default.
      if (!cointStructBuf.Equals(default(cointStruct))) {
        newItem.setId(cointStructBuf.idPrefabOrder);
        newItem.setCount(cointStructBuf.count);
        switch (newItem.getTypeItemObj()) {
          case item.typeItem.Tip:
            // Hint cells take their coin cost from the level table. Coin cells show the store
            // price text and buy through the store.
            newItem.setCost(getCostTipsByPrefabId(cointStructBuf.idPrefabOrder));
            newItem.SetOnclick(ClickTips);
            break;
          case item.typeItem.coin:
            newItem.SetOnclick(ClickCellCoin);

						//покупаем.
						newItem.setTextCostOnly(cointStructBuf.cost);
	
						break;
        }
      }
    }
  }

  public void FillItem() {

    List<int> unlockItem = LevelController.GetLevelController().unlockItem;
    int firstId = LevelController.GetLevelController().get_firstId();
    int secondId = LevelController.GetLevelController().get_secondId();
    // Every item cell is typed as Tip here.
    foreach (var itemPoints in ScrollControllerItem.FillContent()) {

      item newItem = itemPoints.GetComponentInChildren<item>();
      newItem.setTypeItemObj(item.typeItem.Tip);

      //лимитный режим ставит x2 для первых двух
      if (_gameMod == gameMod.limetedItem) {
        // In limited mode the first and second ids get count 100 at cost 2, other unlocked ids
        // count 1 at cost 1, and locked ids count 1 at cost 5.
        if (newItem.getId() == firstId || newItem.getId() == secondId) {
          newItem.setCount(100);
          newItem.setCost(costLimitBase);
        }
        //открытые items
        else if (unlockItem.Exists(x => x == newItem.getId()))
        {
          newItem.setCost(costOpenLimitItem);
          newItem.setCount(1);
        }
        else
        {
          //not open items
          newItem.setCost(costNotOpenLimitItem);
          newItem.setCount(1);
        }
      } else { //не лимитный режим

        //запрещаем продажу уже купленых в refrigerator
        if (_gameMod == gameMod.unlimitedItem && !unlockItem.Exists(x => x == newItem.getId())) {
          newItem.setCount(1);
          newItem.setCost(costUnlim);
        }
      }
      newItem.setHightCost(_gameMod == gameMod.unlimitedItem);

      newItem.SetOnclick(ClickCellItem);

    }
  }

  private void changeCointText(int count) {
    countCointText.text = count.ToString();
  }

  /// <summary>
  /// Invokes the tab button's onClick so the same listeners run as on a tap. Out-of-range indexes
  /// are ignored.
  /// </summary>
  public void ClickTab(int index) {

    if (index >= 0 && tabGroup.transform.childCount > index) {
      tabGroup.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();
    }
  }

  public void openContent(int index) {
    // Only the chosen panel stays active. An index outside the array deactivates all of them.
    for (int i = 0; i < contentsTab.Length; i++) {
      if (i == index)
        contentsTab[i].SetActive(true);
      else
        contentsTab[i].SetActive(false);
    }
  }
}
