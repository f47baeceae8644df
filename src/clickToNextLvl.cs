/*
 * Shows an item's sprite on a next-level button; a click hides the button, unlocks the item
 * through GameController, then moves to the next level.
 */
using UnityEngine;
using UnityEngine.UI;

public class clickToNextLvl : MonoBehaviour
{
    [SerializeField] private Image _itemIco;

    public void SetItemIco(GameObject item)
    {
        _itemIco.sprite = item.GetComponent<Image>().sprite;
        _itemIco.SetNativeSize();
    }

    public void Click()
    {
        gameObject.SetActive(false);
        GameController.current.unlockItem();
        Baraboom.GetController().NewxtLvl();
    }
}
