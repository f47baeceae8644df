/*
 * Lays out a horizontal grid sized for three visible columns and pages it with left and right
 * buttons. Start derives spacing and padding from the viewport width, hides the left button, and
 * after the frame's layout hides both buttons if the content fits. FillContent lazily creates one
 * cell per itemsObjects entry and yields it so the caller can configure it. ScrollRight and
 * SrollLeft move the content by one page and clamp it to the ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class scrollController : MonoBehaviour
{
    public GameObject btnRight;
    public GameObject btnLeft;
    public ScrollRect scrollRect;
    public GameObject contentScroll;
    private GridLayoutGroup contentScrollRect;
    public float widthColumn;
    public GameObject cellObjPrefab;
    public GameObject[] itemsObjects;
    public float widthScrollOneCol = -1;
    public GameObject viewObj;
    public float viewWidht;
    public float space;

    private void Start()
    {
        contentScrollRect = contentScroll.GetComponent<GridLayoutGroup>();
        widthColumn = contentScrollRect.cellSize.x;

        viewWidht = viewObj.GetComponent<RectTransform>().rect.width;
        // Four equal gaps around three columns. Example: view 900 and column 240 give (900-720)/4
        // = 45.
        space = (viewWidht - 3 * widthColumn) / 4;

        contentScrollRect.spacing  = new Vector2(space, contentScrollRect.spacing.y);

        // Convert.ToInt32 rounds to nearest (halves to even), because padding is an integer.
        contentScrollRect.padding.left = Convert.ToInt32(space);     
        contentScrollRect.padding.right = Convert.ToInt32(space);        

        btnLeft.SetActive(false);
        // Waiting to end of frame lets the layout size the content before it is measured.
        StartCoroutine(waitNextFrame(hideLRBtnIfNeed));
    }

    private IEnumerator waitNextFrame(UnityAction callback){
      yield return new WaitForEndOfFrame();
      if(callback != null)
        callback();
    }
    //деактивировать кнопки если не помещаются все поля 
    public void hideLRBtnIfNeed()
    {
      // Both buttons are hidden only when the content fits the view and sits at x 0.
      if (contentScroll.GetComponent<RectTransform>().rect.width <= viewWidht)
      {
        if (contentScroll.transform.localPosition.x == 0)
        {
          btnRight.SetActive(false);
          btnLeft.SetActive(false);
        }
      }
    }

    /// <summary>
    /// With widthScrollOneCol at its -1 default, left shows for any position above -1 and right for
    /// any below 2.
    /// </summary>
    public void OnScrollChange() {
        btnLeft.SetActive(scrollRect.horizontalNormalizedPosition > widthScrollOneCol);
        btnRight.SetActive(scrollRect.horizontalNormalizedPosition < 1 - widthScrollOneCol);
    }

    public void ScrollRight() {

        btnLeft.SetActive(true);


        //скролл кнопкой вперед влево, за раз = viewWidth - widthColumn + space
        contentScroll.transform.localPosition = new Vector2(contentScroll.transform.localPosition.x - viewWidht + space, contentScroll.transform.localPosition.y);

        //контроль правого конца позиции.
        float minPos = -contentScroll.GetComponent<RectTransform>().rect.width + viewWidht;

        // Example: content 2000 and view 900 give minPos -1100. A second press reaches -1710 and
        // is clamped to -1100, hiding the right button.
        if (contentScroll.transform.localPosition.x  < minPos) {
            contentScroll.transform.localPosition = new Vector2(minPos, contentScroll.transform.localPosition.y);

            btnRight.SetActive(false);
        }
    }

    public void SrollLeft() {

        btnRight.SetActive(true);

        // Mirror of ScrollRight, clamped at 0, where the left button hides.
        contentScroll.transform.localPosition = new Vector2(contentScroll.transform.localPosition.x + viewWidht - space, contentScroll.transform.localPosition.y);

        if (contentScroll.transform.localPosition.x > 0) {
            contentScroll.transform.localPosition = new Vector2(0, contentScroll.transform.localPosition.y);
            
            btnLeft.SetActive(false);
        }


        //контроль правого конца позиции.
          float minPos = -contentScroll.GetComponent<RectTransform>().rect.width + viewWidht;


        Debug.LogError("pos:" + contentScroll.transform.localPosition.x + " min pos:" + minPos);

        // Within 1 unit of the right end, the right button stays hidden, for example when the
        // content barely exceeds the view.
        if (Math.Abs(contentScroll.transform.localPosition.x - minPos) < 1) {
          btnRight.SetActive(false);
        }
    }

    public void ClearAllChildContent() {
        foreach (Transform obj in contentScroll.transform) {
            // Destroys every child of the content.
            Destroy(obj.gameObject);
        }
    }

    private void CalculateWidthScrollOneCol() {
    }

    private bool isCoin(GameObject obj) {
        return ((obj.tag != null) && (obj.tag == "coin"));
    }
    private bool isTip(GameObject obj) {
        return ((obj.tag != null) && (obj.tag == "tips"));
    }

    /// <summary>
    /// An iterator: nothing is created until it is enumerated. Each cell is parented with
    /// worldPositionStays false so it keeps its local layout values.
    /// </summary>
    public IEnumerable<GameObject> FillContent() {   // CONTENT
        GameObject bufItem = null;
        GameObject bufItemsObject = null;
        for (int i = 0; i < itemsObjects.Length; i++) {

  
            bufItem = Instantiate(cellObjPrefab);
            bufItem.transform.SetParent(contentScroll.transform, false);

            //тут два типа item- один тип coin, 
            bufItemsObject = null;
            // Coin- and tips-tagged entries are cloned. Other entries become the cell's child
            // directly.
            if (isCoin(itemsObjects[i])) {
                bufItem.GetComponent<item>().setTypeItemObj(item.typeItem.coin);
                bufItemsObject = Instantiate(itemsObjects[i]);
            } else
            if (isTip(itemsObjects[i])) {
                bufItem.GetComponent<item>().setTypeItemObj(item.typeItem.Tip);
                bufItemsObject = Instantiate(itemsObjects[i]);
            } else
            {
                bufItemsObject = itemsObjects[i];
            }

            bufItem.GetComponent<item>().setChild(bufItemsObject);
            // Every entry must carry an itemId component, whose id becomes the cell's id.
            bufItem.GetComponent<item>().setId(bufItemsObject.GetComponent<itemId>().id);

            yield return bufItem;
        }
    }
}
