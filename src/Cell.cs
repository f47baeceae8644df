/*
 * One inventory slot: addItem either fills an empty slot by spawning an ingredient from a prefab
 * or adds to its stack, and each drag into the cauldron calls decrementCount, which spawns the
 * next ingredient or empties the slot at zero. Every count change updates the label and notifies
 * CandieController, and the _count setter also raises OnChangeCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    /// <summary>
    /// Despite its name, true means the cell currently holds an item.
    /// </summary>
    [SerializeField] public bool _isEmpty;
    [SerializeField] public GameObject _countField;
    [SerializeField] public GameObject _itemHolder;
    [SerializeField] private Text _textLabel;

    private GameObject _ingredient;

    public static System.Action<Cell, int> OnChangeCount;

    public GameObject _prefab;
    public int _itemId;


    private bool _isCountEnabled;

    private int _privateCount;
    /// <summary>
    /// Every assignment, including ++ and --, raises OnChangeCount when a listener is attached.
    /// </summary>
    public int _count
    {
        get { return _privateCount; }
        set
        {
            _privateCount = value;
            if (OnChangeCount != null)
            {
                OnChangeCount(this, value);
            }
        }
    }

    void Start()
    {
        _isEmpty = false;
        _countField.SetActive(_isEmpty);

        // Index 1 keeps the count label drawn above the ingredient, which addItem() places at
        // index 0.
        _countField.transform.SetSiblingIndex(1);
    }
    public GameObject addItem(GameObject prefab, int itemId, int count,bool isCountEnabled,bool isAnimated)
    {


        _isCountEnabled = isCountEnabled;

        if (!_isEmpty)
        {
            _prefab = prefab;
            // The tutorial ignores the given count and uses 998.
            if (MenuScene._levelNumber == MenuScene.LevelNumber.Tutorial)
            {
                _count = 998;
            }
            else
            {
                _count = count;
            }
            _itemId = itemId;
            _isEmpty = true;
            _countField.SetActive(_isEmpty);
            _textLabel.text = _count.ToString();
            addItem();

            _prefab.GetComponent<IngredientController>()._Id = itemId;

            // Animated adds keep the ingredient and count hidden until ActivateItem shows them.
            if (isAnimated)
            {
                _countField.SetActive(false);
                _ingredient.SetActive(false);
            }
            if (!_isCountEnabled)
            {
                _countField.SetActive(false);
            }
        }
        else
        {
            // An occupied cell only adds to its stack; prefab and id stay as they were, and the
            // returned prefab is the existing one.
            _count += count;
            _textLabel.text = _count.ToString();
        }


        GameController.current._activeItem = this;


        CandieController.getController().candieController(itemId, _count);


        return _prefab;
    }

    public void ActivateItem()
    {
        if (_isCountEnabled)
        {
            _countField.SetActive(true);
        }
        _ingredient.SetActive(true);
    }


    void addItem()
    {
        // decrementCount calls this again to replace an ingredient taken from the cell.
        _ingredient = Instantiate(_prefab);
        _ingredient.transform.SetParent(_itemHolder.transform);
        _ingredient.GetComponent<IngredientController>()._Id = _itemId;
        _ingredient.GetComponent<IngredientController>()._parentCell = this;

        _ingredient.GetComponent<RectTransform>().localScale = _prefab.GetComponent<RectTransform>().localScale;
        _ingredient.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
        _ingredient.transform.SetSiblingIndex(0);
    }

    public void setCount(int count)
    {
        _count = count;
        _textLabel.text = _count.ToString();
        CandieController.getController().candieController(_itemId, _count);
    }


    public void incrementCount()
    {
        _count++;
        _textLabel.text = _count.ToString();
        CandieController.getController().candieController(_itemId, _count);
    }
    public void decrementCount()
    {
        _count--;
        _textLabel.text = _count.ToString();
        // Example: count 1 becomes 0, so the slot is reset and its children destroyed; count 3
        // becomes 2 and a new ingredient is spawned.
        if (_count > 0)
        {
            addItem();
        }
        else
        {
            _isEmpty = false;
            _prefab = null;
            _countField.SetActive(false);
            DeleteAllItems();
        }
        CandieController.getController().candieController(_itemId, _count);
    }

    public void DeleteAllItems()
    {
        _count = 0;
        _isEmpty = false;
        _prefab = null;
        _countField.SetActive(false);
        foreach (Transform child in _itemHolder.transform)
            Destroy(child.gameObject);
    }
    // Update is called once per frame
    void Update()
    {
    }
}
