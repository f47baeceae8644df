/*
 * Makes a UI ingredient draggable. Pressing lifts it onto the game canvas, enlarges it and swaps
 * its sprite, dragging keeps it under the pointer with an offset, and releasing returns it to its
 * original parent and position. Each press and release restarts the idle hint countdown in
 * HelpHandController and sets LevelController's game state, and each release saves through Saver.
 * Start caches the Image and Animator that the pointer handlers rely on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IngredientController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private Vector3 _originalPosition;
    public Sprite unDragImage;
    public Sprite dragImage;
    public List<float> XCoordinateList;
    public List<float> YCoordinateList;

    /// <summary>
    /// Cached in Start; the pointer handlers assume Start has already run.
    /// </summary>
    private Image currentGameObjectImageComponent;
    private Animator currentGameObjectAnimatorComponent;

    public int _Id { get; set; }

    public Cell _parentCell { get; set; }

    public float pickScale = 1.5f;

    public float pickOffsetX = -0.6f;
    public float pickOffsetY = 0.6f;


    private Transform _parent;
    private Transform _transform;
    public bool _isTriggerEnabled = true;


    void Start()
    {
        currentGameObjectImageComponent = GetComponent<Image>();
        currentGameObjectAnimatorComponent = GetComponent<Animator>();
    }
    
    public void SetPosition(int positionOnShelf)
    {
       // Places the item at its parent's local origin.
       GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.tuchIngredient);
        LevelController._gameState = LevelController.GameState.AnimationStarted;
        _transform = transform;
        _parent = transform.parent;
        var position = transform.position;

        // Reparenting to the canvas and moving to the last sibling draws the item above all other
        // UI. The world position is read first and reapplied so the item does not jump.
        transform.SetParent(LevelController.GetLevelController()._gameCanvas.transform);
        transform.SetAsLastSibling();
        transform.position = position;
        transform.localScale = transform.localScale * pickScale;
        transform.SetAsLastSibling();
        // Stored as a world position after reparenting, so OnPointerUp can put the item back on
        // the same spot under its old parent.
        _originalPosition = transform.position;
        SetNewImage(dragImage);
        ChangePosition(eventData);

        // The pick animation trigger is only set when the Animator is enabled.
        if (currentGameObjectAnimatorComponent.enabled)
        {
            currentGameObjectAnimatorComponent.SetTrigger("showIngredientAnimation");
        }
        HelpHandController.current.DeactivateDragAndDropHelpHend();
        HelpHandController.current.StartDragAndDropHelpCountdown();
    }

    public void OnDrag(PointerEventData eventData)
    {
        ChangePosition(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SetNewImage(unDragImage);
        transform.SetParent(_parent);
        transform.localScale = new Vector3(1,1, 1);
        transform.position = _originalPosition;
        HelpHandController.current.DeactivateDragAndDropHelpHend();
        HelpHandController.current.StartDragAndDropHelpCountdown();
        LevelController._gameState = LevelController.GameState.WAIT;
        Saver.SaveGameState();
    }

    private void ChangePosition(PointerEventData eventData)
    {
        // Converts the pointer's screen point to world space, adds the pick offsets and keeps the
        // item's z. With the default offsets, a pointer at world (2, 3) puts the item at (1.4,
        // 3.6).
        transform.position = new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,eventData.position.y)).x + pickOffsetX,Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x,eventData.position.y)).y+pickOffsetY,transform.position.z);
    }

    private void SetNewImage(Sprite newImage)
    {
        // overrideSprite changes the shown sprite without replacing Image.sprite, and
        // SetNativeSize resizes the rect to match the new sprite.
        currentGameObjectImageComponent.overrideSprite = newImage;
        currentGameObjectImageComponent.SetNativeSize();
    }
}
