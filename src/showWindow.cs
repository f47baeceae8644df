/*
 * Creates popup windows from prefabs and attaches them to a parent given by the caller: a yes/no
 * dialog, a not-enough-coins dialog, and plain sure, main menu and new-level windows. Dialogs look
 * up their texts and buttons by child path under content and fill the texts through
 * localizationController.text values. Each button is wired to the caller's handler, followed by
 * destroying the window. A static instance is set in Start, or found by object name if requested
 * earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class showWindow : MonoBehaviour {
    private static showWindow _instance;
    public GameObject windowPrefab;
    public GameObject yesNoWindow;
    public GameObject mainMenu;
    public GameObject sure;
    
    public GameObject newLvlvWindowPref;

    public static showWindow instance(){
        // Before Start has set the field, the object named windowController is looked up and the
        // result is cached.
        if(_instance == null){
            Debug.LogError("showWindow instance null");
            _instance = GameObject.Find("windowController").GetComponent<showWindow>();
        }
        return _instance;
    }

    public void Start(){
        _instance = this;
    }

    /// <summary>
    /// Returns the created window so callers can change or close it; a missing child is logged and
    /// skipped while the rest is still set up.
    /// </summary>
    public GameObject ShowYesNO(localizationController.text mainText, localizationController.text btnTextYes, localizationController.text btnTextNo,UnityAction btnClickYes, UnityAction btnClickNo, GameObject parent, bool closeBtn){
        GameObject wind = Instantiate(yesNoWindow);
        // Passing false keeps the prefab's local layout instead of its world position, which UI
        // elements under a canvas need.
        wind.transform.SetParent(parent.transform,false);

        Transform tMainText = wind.transform.Find("content/mainText");
        if (tMainText != null) {
            mainText.Set(tMainText.GetComponent<Text>());
            
        }
        else{
            Debug.LogError("ShowYesNO:mainTextObj not found");
        }
        Transform yesTextObj = wind.transform.Find("content/yes");
        if (yesTextObj != null) {
            btnTextYes.Set(yesTextObj.GetComponent<Text>());
            if(btnClickYes != null){
                // Listeners run in the order added, so the caller's handler runs before the window
                // is destroyed; with a null handler the button just closes the window.
                yesTextObj.GetComponent<Button>().onClick.AddListener(btnClickYes);               
            }
            yesTextObj.GetComponent<Button>().onClick.AddListener(() => { Destroy(wind); } );
            
        }
        else{
            Debug.LogError("ShowYesNO:yesTextObj not found");
        }
        Transform noTextObj = wind.transform.Find("content/no");
        if (noTextObj != null) {
            btnTextNo.Set(noTextObj.GetComponent<Text>());
            if(btnClickNo != null){
                noTextObj.GetComponent<Button>().onClick.AddListener(btnClickNo);               
            }
            noTextObj.GetComponent<Button>().onClick.AddListener(() => { Destroy(wind); } );
            
        }
        else{
            Debug.LogError("NoTextObj:yesTextObj not found");
        }

        Transform exitObj = wind.transform.Find("content/exit");

        // When closeBtn is false the exit button closes the window; when it is true the exit
        // button is hidden, so only yes or no can close it.
        if (!closeBtn){            
            if(exitObj != null){
                exitObj.GetComponent<Button>().onClick.AddListener(() => { Destroy(wind); } );               
            }
            else{
                Debug.LogError("NoTextObj:exitObj not found");
            }
        }
        else{
            exitObj.gameObject.SetActive(false);
        }
        return wind;
    }

    public GameObject showWindowSure(GameObject parent){
        // Returns null when the prefab or parent is missing, as do the next two methods.
        if(sure != null && parent != null) {
            GameObject wind = Instantiate(sure);
            wind.transform.SetParent(parent.transform, false);
            return wind;
        }
        return null;
    }

    
    public GameObject showNewLvl(GameObject parent){
        // Unity's object-to-bool conversion also treats an already destroyed parent as missing.
        if(newLvlvWindowPref != null && parent) {
            GameObject wind = Instantiate(newLvlvWindowPref);
            wind.transform.SetParent(parent.transform, false);
            return wind;
        }
        return null;
    }
    public GameObject showMainMenu(GameObject parent){
        if(mainMenu != null && parent != null) {
            GameObject wind = Instantiate(mainMenu);
            wind.transform.SetParent(parent.transform, false);
            return wind;
        }
        return null;
    }

    public GameObject notEnoughCoins(localizationController.text mainText, localizationController.text btnText, UnityAction btnClick, GameObject parent){
        GameObject windowInst = Instantiate(windowPrefab);
        windowInst.transform.SetParent(parent.transform,false);
        Transform tMainText = windowInst.transform.Find("content/mainText");
        if (tMainText != null) {
            mainText.Set(tMainText.GetComponent<Text>());
        }
        else{
            Debug.LogError("content/mainText not found");
        }
        Transform tbtnText = windowInst.transform.Find("content/btnOk/text");
        if (tbtnText != null) {
            btnText.Set(tbtnText.GetComponent<Text>());
        }
        else{
            Debug.LogError("content/btnOK/text not found");
        }
        Transform btnOk = windowInst.transform.Find("content/btnOk");
        if(btnOk != null){
            // Order matters here too: btnClick runs first, then the window is destroyed.
            btnOk.GetComponent<Button>().onClick.AddListener(btnClick);
            btnOk.GetComponent<Button>().onClick.AddListener(() => { Destroy(windowInst); } );
        }
        else{
            Debug.LogError("content/btnOk not found");
        }
        Transform close = windowInst.transform.Find("content/close");        
        if(close != null){
            // The close button only destroys the window, without calling btnClick.
            close.GetComponent<Button>().onClick.AddListener(() => { Destroy(windowInst); } );
        }
        else{
            Debug.LogError("content/close not found");
        }
        return windowInst;
    }
    
    
}
