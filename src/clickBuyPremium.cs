/*
 * Premium purchase button. It starts the purchase when the store is reachable, shows an error
 * window otherwise, and reloads the game scene once premium is bought.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class clickBuyPremium : MonoBehaviour
{
    [SerializeField] private InternetNotFoundWnd _internetNotFound;
    public GameObject closeWind;
    public void Click()
    {
        // With no internet or invalid purchases, it shows the error window under the root object
        // and closes this window.
        if (GlobalController.IsInternetNotFound || PurchaseHandler.current.IsValidPurchases() == false)
        {
            Instantiate(_internetNotFound, gameObject.transform.root);
            Close(); 
        }
        else
        {
            MusicSoundController.current.PlaySound(MusicSoundController.current.premBtn);
            MenuScene._needOpenMenu = true;
            PurchaseHandler.current.AddOnPurchaseOk(onPurchPremOk);
            GlobalController.current.BuyPemiumSKU();
        }
        
    }
    /// <summary>
    /// Purchase callback; only the "premium" key reloads GameScene, where _needOpenMenu brings up
    /// the main menu.
    /// </summary>
    void onPurchPremOk(string key)
    {
        if (key == "premium")
        {
            Debug.LogError("Buy premium");
            SceneManager.LoadScene("GameScene");
            analyticController.buyPremium();
        }
    }

    public void Close()
    {
        Destroy(closeWind);
    }
}
