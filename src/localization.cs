/*
 * Localizes the purchase window on Start. It writes the tab titles, premium message and buy button
 * label, each looked up by a fixed key in the system language.
 */
using UnityEngine;
using UnityEngine.UI;
public class localization : MonoBehaviour
{
    public Text basement;
    public Text bank;
    public Text premium;
    public Text messagePremium;
    public Text btnBuy;
    // Start is called before the first frame update
    void Start()
    {
        localizationController.instance().GetText("basementTab").Set(basement);
        localizationController.instance().GetText("bank").Set( bank);
        localizationController.instance().GetText("premium").Set(premium);
        localizationController.instance().GetText("messagePremium").Set(messagePremium);
        localizationController.instance().GetText("btnBuy").Set(btnBuy);
    }
}
