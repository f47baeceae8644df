/*
 * Sets up the level intro: it hides the level images that do not apply and starts the skull
 * animation on later levels.
 */
using UnityEngine;

public class ScullStartAnimationController : MonoBehaviour
{

    [SerializeField] private GameObject _scullAnimation;
    [SerializeField] private GameObject _level2Image;
    [SerializeField] private GameObject _level3Image;

    /// <summary>
    /// Plays the skull sound effect; it can be hooked to an animation event.
    /// </summary>
    public void soundScull()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.flewSkull);
    }

    /// <summary>
    /// Level1 hides both images and plays no animation. Level2 keeps its own image and Level3 keeps
    /// its own, and both start the animation through the "startAnimation" trigger.
    /// </summary>
    void Start()
    {
        switch (MenuScene._levelNumber)
        {
            case MenuScene.LevelNumber.Level1:
                _level2Image.SetActive(false);
                _level3Image.SetActive(false);
                break;
            
            case MenuScene.LevelNumber.Level2:
                _level3Image.SetActive(false);
                _scullAnimation.GetComponent<Animator>().SetTrigger("startAnimation");
                break;
            
            case MenuScene.LevelNumber.Level3:
                _level2Image.SetActive(false);
                _scullAnimation.GetComponent<Animator>().SetTrigger("startAnimation");
                break;
            
            
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
