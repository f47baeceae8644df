/*
 * Moves a candy to a shelf spot in fixed steps, then removes the spot marker and lets
 * GameController count the candy; CandyAnimationEnded instead feeds the candy's sprite and id into
 * the cauldron as an ingredient.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CandyController : MonoBehaviour, IPointerClickHandler
{

    public Sprite shadowSprite;
    public List<float> shadowsXCoordinates;
    public List<float> shadowsYCoordinates;

    public GameObject _candyImage;
    public int _id;


    public float returnSpeed = 6;


    public void MoveToShelf(Transform currentCandyShadowNodeObjectsTransform)
    {
        StartCoroutine(CandyMoveToShelf(currentCandyShadowNodeObjectsTransform));
    }

    /// <summary>
    /// AddItem counts toward the cauldron's critical mass, so this can trigger another cook.
    /// </summary>
    public void CandyAnimationEnded()
    {
        CauldronController._controller.addToCauldronImage(_candyImage.GetComponent<Image>().overrideSprite, _candyImage.GetComponent<RectTransform>().sizeDelta);
        CauldronController._controller.AddItem(_id);
    } 

    IEnumerator CandyMoveToShelf(Transform currentCandyShadowNodeObjectsTransform)
    {
        while ((Mathf.Abs(this.transform.position.x - currentCandyShadowNodeObjectsTransform.position.x) > 0.01f) || (Mathf.Abs(this.transform.position.y - currentCandyShadowNodeObjectsTransform.position.y) > 0.01f))
        {
            // The step ignores frame time: 6 units every 0.02 s is about 300 units per second, and
            // MoveTowards never overshoots, so the loop ends.
            float step = returnSpeed;
            this.transform.position = Vector3.MoveTowards(this.transform.position, currentCandyShadowNodeObjectsTransform.position, step);
            yield return new WaitForSeconds(0.02f);
        }
        Destroy(currentCandyShadowNodeObjectsTransform.gameObject);
        GameController.current.CountCandy();
    }

    public void CloseDoor() {
        Door.getDoor().closeDoor();
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }
}
