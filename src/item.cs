/*
 * Shop tile holding an id, count and price, with a layout that depends on its type. Coin items are
 * priced in real money and show the coin icon and real-price container. Tip items cost coins and
 * show the coin-price container. An owner fills the tile through setters, attaches a visual with
 * setChild and registers a click handler that receives the tile's GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class item : MonoBehaviour
{
    public enum typeItem { coin, Tip };
    public delegate void onClickHendle(UnityEngine.Object sender);

    [SerializeField]
    RectTransform _coin;

    int id;
    int count;
    int cost;
    string strCost;

    bool hightCost;

    onClickHendle onClick;

    [SerializeField]
    typeItem typeItemObj;

    [SerializeField]
    Text _count;
    [SerializeField]
    Text _costCoin;
    [SerializeField]
    Text _costReal;
    [SerializeField]
    RectTransform _countParent;
    [SerializeField]
    RectTransform _containerReal;
    [SerializeField]
    RectTransform _containerCoin;

    private void Awake()
    {
        // Awake sets only the coin icon; the price containers keep their prefab state until
        // setTypeItemObj runs.
        _coin.gameObject.SetActive(typeItemObj == typeItem.coin);
    }

    public typeItem getTypeItemObj() { return typeItemObj; }
    public void setTypeItemObj(typeItem val) {
        typeItemObj = val;

        // With two types, !(Tip) is the same as coin.
        _coin.gameObject.SetActive(!(typeItemObj == typeItem.Tip));

        _containerReal.gameObject.SetActive(typeItemObj == typeItem.coin);

        _containerCoin.gameObject.SetActive(typeItemObj == typeItem.Tip);
    }

    public void setChild(GameObject child) {
        // The visual goes under the child named "ItemHolder", and its Image becomes the Button's
        // target so the button's color transitions apply to it.
        child.transform.SetParent( this.gameObject.transform.Find("ItemHolder"), false);
          gameObject.GetComponent<Button>().targetGraphic = child.GetComponent<Image>();
    }

    public void setId(int id) { this.id = id; }

    public void setHightCost(bool value)
    {
        hightCost = value;
        // A high-cost tile hides its count, and setCount then skips the text, so call setHightCost
        // before setCount.
        _countParent.gameObject.SetActive(!hightCost);
    }

    public bool gethightCost() { return hightCost; }

    public int getId() { return id; }

    public void setCount(int val) { count = val;
        if(!hightCost)
        _count.text = val.ToString();
    }
    public int getCount() { return count; }

    public void SetOnclick(onClickHendle onClick) { this.onClick = onClick; }
    public void onClickItem()
    {
        // Passes the tile's GameObject, not this component, as the sender.
        if (onClick != null)
            onClick(this.gameObject);
    }
    public void setCost(int val)
    {
        cost = val;
        // A coin price clears strCost, so getCostText returns an empty string.
        strCost = String.Empty;
        _costCoin.text = val.ToString();
    }
    public void setTextCostOnly(string  val)
    {
        // A cost of -1 marks a tile priced only by the text shown in _costReal.
        cost = -1;
        strCost = val;
         _costReal.text= val;
    }


    public int getCost() { return cost; }
    public string getCostText() { return strCost; }
}
