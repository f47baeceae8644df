/*
 * Holds up to two ingredients: each one dropped in, or added by a candy, is shown in one of two
 * image slots and counted, and when the count reaches criticalMass the door opens, the two ids are
 * kept and GameController cooks a candy. The static _controller is set in Start so other scripts
 * can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CauldronController : MonoBehaviour
{
    /// <summary>
    /// Items added since the last cook; reset to 0 when criticalMass is reached.
    /// </summary>
    private int currentMass = 0;
    private Animator currentGameObjectAnimatorComponent;
    [SerializeField] private GameObject cauldronItem1;
    [SerializeField] private GameObject cauldronItem2;
    public int criticalMass = 2;
    public int _firstItemId { get; set; }
    public int _secondItemId { get; set; }

    public static CauldronController _controller;

    [SerializeField] private float parentCauldronItemSize = 300;

    /// <summary>
    /// -2 marks an unset id, the same value Start gives.
    /// </summary>
    public void clearCauldronId() {
        _firstItemId = -2;
        _secondItemId = -2;
    }
    void Start()
    {
        _controller = this;
        _firstItemId = -2;
        _secondItemId = -2;
        currentGameObjectAnimatorComponent = GetComponent<Animator>();
    }

    public bool cauldronIsEmpty()
    {
        return currentMass == 0;
    }

    // добавление ингридиентов в отвар
    public void addToCauldronImage(Sprite ingredient, Vector2 size)
    {
        Image imageComponent;
        GameObject currentCauldronItem;

        // The first slot is used while hidden; otherwise the second is reused, even if it already
        // shows something.
        if (cauldronItem1.activeSelf == false)
        {
            currentCauldronItem = cauldronItem1;
        }
        else
        {
            currentCauldronItem = cauldronItem2;
        }

        imageComponent = currentCauldronItem.GetComponent<Image>();

        currentCauldronItem.SetActive(true);

        imageComponent.sprite = ingredient;

        imageComponent.SetNativeSize();

        Vector2 cauldron_item_size = currentCauldronItem.GetComponent<RectTransform>().rect.size;

        // Scales by the incoming size so its larger side fits parentCauldronItemSize: size (150,
        // 600) gives scaleX 2 and scaleY 0.5, so the native size is halved.
        float scaleY = parentCauldronItemSize / size.y;
        float scaleX = parentCauldronItemSize / size.x;

        currentCauldronItem.GetComponent<RectTransform>().sizeDelta *= Mathf.Min(scaleX, scaleY);
    }

    // очистка отвара
    public void clearCauldronContent()
    {
        cauldronItem1.SetActive(false);
        cauldronItem2.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D enterObject)
    {
        // The entering object must carry an IngredientController, or this line throws.
        if (enterObject.GetComponent<IngredientController>()._isTriggerEnabled)
        {
            MusicSoundController.current.PlaySound(MusicSoundController.current.lightning);
            LevelController._gameState = LevelController.GameState.AnimationStarted;
            bool IsWaitedIngredient = GameController.current.getHelpController().checkIfWaitItem(enterObject.GetComponent<IngredientController>()._Id);
            if (IsWaitedIngredient == false)
            {
                GameController.current.getHelpController().clearTips();
            }
            else
            {
            }
            currentGameObjectAnimatorComponent.SetTrigger("bigSplash");
            GameController.current.RandomLightning();
            addToCauldronImage(enterObject.gameObject.GetComponent<Image>().sprite, enterObject.gameObject.GetComponent<RectTransform>().sizeDelta);
            AddItem(enterObject.gameObject.GetComponent<IngredientController>()._Id);
            // Decrementing the source cell spawns its next ingredient if any remain, before the
            // dragged one is destroyed.
            enterObject.gameObject.GetComponent<IngredientController>()._parentCell.decrementCount();
            GameController.current.RemoveIngredientFromList(enterObject.gameObject.GetComponent<IngredientController>());
            DestroyObject(enterObject.gameObject);
        }
    }

    public void AddItem(int id)
    {
        currentMass++;
        // With criticalMass 2, the first call stores _firstItemId and the second stores
        // _secondItemId, so both are in place when CookCandy runs.
        if (currentMass == criticalMass)
        {
            Door.getDoor().openDoor();
            currentMass = 0;
            _secondItemId = id;
            GameController.current.CookCandy();
        }
        else
        {
            _firstItemId = id;
        }
    }
}
