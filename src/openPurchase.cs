/*
 * Button handlers that open the purchase window. Each one plays a click sound, creates the window
 * under parent and opens a tab: onCoinTab opens tab 1 and onItemTab opens tab 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class openPurchase : MonoBehaviour
{
    public GameObject prefabWindowPurchase;
    public GameObject parent;


  

/// <summary>
/// Returns null if the prefab or parent is unset or the prefab has no purchaseWindow; the handlers
/// then play only the sound.
/// </summary>
purchaseWindow loadWindow() {
        if(prefabWindowPurchase!=null&&parent!=null) { 
            GameObject obj = Instantiate(prefabWindowPurchase);
            obj.transform.SetParent(parent.transform, false);
           return obj.GetComponent<purchaseWindow>();
            
        }
        return null;
}
    public void onCoinTab() {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        purchaseWindow win= loadWindow();
       if(win!=null) win.OpenTab(1); }
    public void onItemTab() {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        purchaseWindow win = loadWindow();
        if (win != null) win.OpenTab(0); }
}
