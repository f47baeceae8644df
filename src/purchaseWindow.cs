/*
 * Runs a shop window over the current level. On start it picks unlimited or limited mode from the
 * level number, builds one image object per level ingredient, drops disabled and (in unlimited
 * mode) already placed items, and gives the rest to the menu controller's item scroller with a
 * starting count each. Premium purchases go through PurchaseHandler and close the window when the
 * "premium" purchase is reported. On destroy it shows the banner and runs OnWindowClose, which
 * saves state, shows an interstitial, notifies close subscribers and may start an end-of-level
 * animation.
 */
using UnityEngine;
using System.Linq;

public class purchaseWindow : MonoBehaviour {

  /// <summary>
  /// Subscribers get purchasemenuController.countItemBuy (id to count) and whether the window ran
  /// in limited mode.
  /// </summary>
  public delegate void purchaseWindowCloseHandler(System.Collections.Generic.Dictionary<int, int> buyItemId, bool limitItem);

  [SerializeField]
  private string nameParentWindow;

  [SerializeField]
  private InternetNotFoundWnd _interndetNotFound;

  public purchasemenuController purchasemenuController;

  public int countItemAtStart = 10;

  private event purchaseWindowCloseHandler closeEventHendler = null;
  /// <summary>
  /// Multicast event: adding the same handler twice makes it run twice, and each DelOnWindowClose
  /// removes one copy.
  /// </summary>
  public void AddOnWindowClose(purchaseWindowCloseHandler proc) {
    closeEventHendler += proc;
  }
  public void DelOnWindowClose(purchaseWindowCloseHandler proc) {
    closeEventHendler -= proc;
  }

  /// <summary>
  /// State is saved before subscribers run, so they see the saved game.
  /// </summary>
  void OnWindowClose() {
    Saver.SaveGameState();
    GlobalController.current.ShowInterstitial();
    if (closeEventHendler != null) {
        closeEventHendler(purchasemenuController.countItemBuy, purchasemenuController._gameMod == purchasemenuController.gameMod.limetedItem);
    }
    else {
      Debug.Log("closeEventHendler null");
    }
    // Counts cells whose Cell._isEmpty flag is set.
    var filledCellsCount = LevelController.GetLevelController()._cells.Where(t => t.GetComponent<Cell>()._isEmpty).Count();
    // The threshold is ingredients minus disabled ones. For example, with 12 ingredients and 2
    // disabled, a count of 10 or more reaches the else branch and plays CookSpecialItemAnimation;
    // with none disabled, RunBaraboomAnimation plays instead.
    if (filledCellsCount >= GameController.current.ingredientsObjects.Count - LevelController.GetLevelController()._disabledIemsList.Count)
    {
      if(LevelController.GetLevelController()._disabledIemsList.Count == 0)
      {
        GameController.current.RunBaraboomAnimation();
      }
      else
      {
        GameController.current.CookSpecialItemAnimation();
      }
    }
  }

  /// <summary>
  /// Every destruction of this object runs the close path, including the one started by
  /// CloseThisWindw.
  /// </summary>
  public void OnDestroy() {
    GlobalController.current.ShowBanner();
    OnWindowClose();
  }

  public void OnClickPremiumeBtn()
  {
    // When offline or purchases are not valid, a not-found window is spawned under this window's
    // root transform instead of buying.
    if(GlobalController.IsInternetNotFound || !PurchaseHandler.current.IsValidPurchases()){
      Instantiate(_interndetNotFound, this.gameObject.transform.root);
    }
    else{
      // The callback ignores every purchase id except "premium".
      PurchaseHandler.current.AddOnPurchaseOk((x) =>
      {
        if(x == "premium"){
          Debug.LogError("Buy premium");
          CloseThisWindw();
        }
      });
      GlobalController.current.BuyPemiumSKU();   
    }
  }
  // Use this for initialization
  void Start() {

      GlobalController.current.HideBanner();
      MusicSoundController.current.PlayGameBackgroundMusic(MusicSoundController.current.bgBasement);
      GlobalController.current.HideBanner();
      // Level1 is unlimited and Level2/Level3 are limited. Any other level leaves _gameMod as it
      // was.
      switch (MenuScene._levelNumber) {
        case MenuScene.LevelNumber.Level1:
          purchasemenuController._gameMod = purchasemenuController.gameMod.unlimitedItem;
        break;
        case MenuScene.LevelNumber.Level2:
          purchasemenuController._gameMod = purchasemenuController.gameMod.limetedItem;
          break;
        case MenuScene.LevelNumber.Level3:
          purchasemenuController._gameMod = purchasemenuController.gameMod.limetedItem;
          break;
      }


      GameObject[] existItems = LevelController.GetLevelController()._ingredientsObjects.ToArray();
      GameObject[] items = new GameObject[existItems.Length];
      // Template object. Each copy gets id = its index in _ingredientsObjects, so ids match
      // ingredient positions.
      GameObject bufObj = new GameObject();
      bufObj.AddComponent<itemId>();
      bufObj.AddComponent<UnityEngine.UI.Image>();

      for (int i = 0; i < items.Length; i++)
      {
        items[i] = Instantiate(bufObj);
        items[i].GetComponent<itemId>().id = i;
        items[i].GetComponent<UnityEngine.UI.Image>().sprite = existItems[i].GetComponent<UnityEngine.UI.Image>().sprite;
        items[i].GetComponent<UnityEngine.UI.Image>().SetNativeSize();
      }

      // Stays empty in limited mode, so the second filter removes nothing there.
      int[] idExistItem = new int[]{};
      if(purchasemenuController._gameMod == purchasemenuController.gameMod.unlimitedItem)
      {
        // In unlimited mode, the item ids of cells with _isEmpty set are left out of the shop.
        idExistItem = (from n in LevelController.GetLevelController()._cells where n.GetComponent<Cell>()._isEmpty select n.GetComponent<Cell>()._itemId).ToArray();
      }

      //remove disabled items
      purchasemenuController.ScrollControllerItem.itemsObjects =
      (from n in items where !LevelController.GetLevelController()._disabledIemsList.Contains(n.GetComponent<itemId>().id) 
      select n).ToArray();

      purchasemenuController.ScrollControllerItem.itemsObjects =
      (from n in purchasemenuController.ScrollControllerItem.itemsObjects where !idExistItem.Contains(n.GetComponent<itemId>().id)
      select n).ToArray();

      //удаление не используемых item, что бы не попали в страницы
      for (int i = 0; i < items.Length; i++) {
        // Copies that failed either filter are destroyed. Survivors stay referenced by
        // itemsObjects.
        if (!purchasemenuController.ScrollControllerItem.itemsObjects.Contains(items[i]))
        {
          Destroy(items[i]);
          continue;
        }
      }
      // Items whose id equals the level's first or second id.
      GameObject[] firstItems = purchasemenuController.ScrollControllerItem.itemsObjects
      .Where(x => x.GetComponent<itemId>().id == LevelController.GetLevelController().get_firstId() || x.GetComponent<itemId>().id == LevelController.GetLevelController().get_secondId()).ToArray();

      // OrderBy sorts false before true and is stable, so those items lead and the rest keep index
      // order. For example, ids [0,1,2,3] with first id 2 become [2,0,1,3].
      purchasemenuController.ScrollControllerItem.itemsObjects
        = purchasemenuController.ScrollControllerItem.itemsObjects.OrderBy(x => !firstItems.Contains(x)).ToArray();

      foreach (itemId id in purchasemenuController.ScrollControllerItem.itemsObjects.Select(x => x.GetComponent<itemId>())) {
        // Each item starts at 1 in unlimited mode or countItemAtStart in limited mode.
        // Dictionary.Add throws on a repeated id, which the index-based ids avoid within one
        // Start.
        purchasemenuController.countItem.Add(id.id, purchasemenuController._gameMod == purchasemenuController.gameMod.unlimitedItem ? 1 : countItemAtStart);
      }

      // The template is only needed while copying.
      Destroy(bufObj);
  }

  /// <summary>
  /// Plays the click sound only.
  /// </summary>
  public void btnClick() {

    MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);

  }

  public void OpenTab(int index) {
    purchasemenuController.ClickTab(index);
  }

  //закрытие текущей вкладки.
  public void CloseThisWindw() {
    // Destroying the object triggers OnDestroy, so the save, the interstitial and the close
    // notifications follow.
    MusicSoundController.current.PlayGameBackgroundMusic(MusicSoundController.current.bgMain);
    GlobalController.current.ShowBanner();
    Destroy(this.gameObject);
  }
}
