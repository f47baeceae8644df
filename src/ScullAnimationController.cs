/*
 * Handles the end of the skull appear animation by triggering the next level button's animation
 * and asking CompletedController to change the game state.
 */
using UnityEngine;

public class ScullAnimationController : MonoBehaviour
{
    [SerializeField] private GameObject _scullObject;
    [SerializeField] private GameObject _scullField;
    [SerializeField] private GameObject _buttons;
    
    void Start()
    {
        
    }

    /// <summary>
    /// Meant as an animation event. Level1 fires the "Button2" trigger and Level2 fires "Button3",
    /// while other levels fire no trigger. Every level then calls otherChangegameState on the
    /// buttons object's CompletedController, and the remaining calls only log.
    /// </summary>
    public void AppearAnimationEnded()
    {
        Debug.LogError("AppearAnimationEnded:" + MenuScene._levelNumber);
        
        switch (MenuScene._levelNumber)
        {
            case MenuScene.LevelNumber.Level1:
                _buttons.GetComponent<Animator>().SetTrigger("Button2");
                Debug.LogError("Button2Trigger:"  );
                break;
            
            case MenuScene.LevelNumber.Level2:
                _buttons.GetComponent<Animator>().SetTrigger("Button3");
                Debug.LogError("Button3  Trigger:");
                break;
            
            
        }
        
        Debug.LogError("unlock befo invoke:" + MenuScene._unlockedLevelsCount);
        _buttons.GetComponent<CompletedController>().otherChangegameState();
        Debug.LogError("Animator is ctive:" + _buttons.GetComponent<Animator>().enabled);
        Debug.LogError("Animator is ctive:" + _buttons.GetComponent<Animator>().isInitialized);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
