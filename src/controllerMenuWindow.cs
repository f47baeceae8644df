/*
 * Runs the main menu window for as long as it exists. Start hides the help panel, switches to menu
 * music, deactivates named objects under findAtObject, enables the Image of other named children,
 * hides the premium button for premium players and subscribes to banner changes. OnDestroy undoes
 * each of these so the game screen comes back. Button handlers play a sound, then either open the
 * banner or the more-games page, or create a settings or premium window under the object named
 * parentWindowsName.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class controllerMenuWindow : MonoBehaviour
{
    public List<string> hightObjectsName;
    public List<string> visibleObjName;
    public string findAtObject;

    public GameObject settingsWindowPrefab;
    public GameObject PremiumWindowPrefab;

    public string parentWindowsName;

    public Image kikstarterImg;

    public GameObject premiumBtn;

    [SerializeField]
    private InternetNotFoundWnd _intenetNotFound;

   /// <summary>
   /// Toggles only each child's Image component, not its GameObject. Missing children are logged,
   /// but a missing findAtObject is skipped without a log, unlike in setActiveHightObjects.
   /// </summary>
   void setVisibleImage(bool val)
    {
        GameObject FindAtObj = GameObject.Find(findAtObject);
        if (FindAtObj != null)
        {
            Transform obj;
            foreach (string s in visibleObjName)
            {
                obj = FindAtObj.transform.Find(s);
                if (obj != null)
                    obj.gameObject.GetComponent<Image>().enabled = val;
                else
                    Debug.LogError("controllerMenuWindow: " + s + " not found!!");
            }
        }

    }

    /// <summary>
    /// Names are resolved with Transform.Find under findAtObject, so they must be direct children
    /// or slash-separated paths.
    /// </summary>
    void setActiveHightObjects(bool val)
    {
        GameObject FindAtObj = GameObject.Find(findAtObject);
        if (FindAtObj != null)
        {
            Transform obj;
            foreach (string s in hightObjectsName) {
                obj = FindAtObj.transform.Find(s);
                if(obj!=null)
                obj.gameObject.SetActive(val);
                else
                    Debug.LogError("controllerMenuWindow: " + s + " not found");
            }
        }
        else
            Debug.LogError("controllerMenuWindow: " + findAtObject + " not found"); ;

    }
    void Start()
    {

        GameController.current.getHelpController().setVisiblePanel(false);
        MusicSoundController.current.PlayGameBackgroundMusic(MusicSoundController.current.bgMenu);
        kickstarterController.instance().setDynamicBanner(kikstarterImg);
        // This is a static event, so the handler is removed in OnDestroy; otherwise the event
        // would keep calling into this destroyed window.
        kickstarterController.OnChange += SetKickStarterImg;
       setActiveHightObjects(false);

        if (GlobalController.current.isPremium())
        {
            premiumBtn.SetActive(false);
        }
        setVisibleImage(true);
    }

    void SetKickStarterImg(Sprite img)
    {
        kikstarterImg.sprite = img;
    }

    public void clickSoundBtn()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.LevelBtn);
    }

    void OnDestroy() {
        // Mirrors Start step by step, restoring the help panel, the hidden objects and the main
        // background music.
        GameController.current.getHelpController().setVisiblePanel(true);
        setActiveHightObjects(true);
        setVisibleImage(false);
        MusicSoundController.current.PlayGameBackgroundMusic(MusicSoundController.current.bgMain);
        kickstarterController.OnChange -= SetKickStarterImg; 
    }

    public void KikstarterClick() {
        kickstarterController.instance().OpenKickStartetBanner();
        analyticController.kickStarterClick();

        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
    }
    
    public void SettingsClick() {
      
            GameObject obj = Instantiate(settingsWindowPrefab);
            // Passing false keeps the prefab's local RectTransform values under the new parent.
            obj.transform.SetParent(GameObject.Find(parentWindowsName).transform, false);
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
    }

    public void OpenPremium() {
       
       // If either check fails, the notice window is shown instead of the premium window; this
       // branch plays no sound.
       if(GlobalController.IsInternetNotFound|| !PurchaseHandler.current.IsValidPurchases())
                Instantiate(_intenetNotFound, GameObject.Find(parentWindowsName).transform);
        else
        {
            GameObject obj = Instantiate(PremiumWindowPrefab);
            obj.transform.SetParent(GameObject.Find(parentWindowsName).transform, false);
            MusicSoundController.current.PlaySound(MusicSoundController.current.premBtn);

        }
    }

    public void MoreGamesClick() {
        GameController.current.ShowMoreGames();
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
    }
}
