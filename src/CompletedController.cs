/*
 * Drives the level-complete screen: buttons store the chosen level in MenuScene and reload
 * GameScene, go back to the menu, rate, or share a localized message that depends on the level
 * just played. On Start the level 3 button is locked or unlocked from
 * MenuScene._unlockedLevelsCount.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class CompletedController : MonoBehaviour
{
    [SerializeField] private GameObject _rate;
    [SerializeField] private GameObject _share;

    [SerializeField] private GameObject _level1;
    [SerializeField] private GameObject _level2;
    [SerializeField] private GameObject _level3;
    [SerializeField] private GameObject _thirdImage;

    [SerializeField] public string ImageSharePath = null;

    /// <summary>
    /// MenuScene._levelNumber is static, so the chosen level survives the scene load.
    /// </summary>
    public void GenerateLevel1()
    {
        MenuScene._levelNumber = MenuScene.LevelNumber.Level1;
        SceneManager.LoadScene("GameScene");
    }
    public void GenerateLevel2()
    {
        MenuScene._levelNumber = MenuScene.LevelNumber.Level2;
        SceneManager.LoadScene("GameScene");
    }
    public void GenerateLevel3()
    {
        MenuScene._levelNumber = MenuScene.LevelNumber.Level3;
        SceneManager.LoadScene("GameScene");
    }
    public void clickSound()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
    }

    public void GoToMenu()
    {
        SceneManager.LoadScene("MenuScene");
    }

    public void RateController()
    {
        clickSound();
        GlobalController.current.RateGame();
        analyticController.rate();
    }

    public void ShareController()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        string currentGoing;
        string androidLink = GlobalController.current.androidGameLink;
        NativeShare ns = new NativeShare();
        // Level1 picks shareGetLvl2; Level2 and every other level, including Level3 and Tutorial,
        // pick shareLvl3.
        switch (MenuScene._levelNumber)
        {
            case MenuScene.LevelNumber.Level1:
                currentGoing = NativeShare.shareKeys.shareGetLvl2;
                break;

            case MenuScene.LevelNumber.Level2:
                currentGoing = NativeShare.shareKeys.shareLvl3;
                break;

            default:
                currentGoing = NativeShare.shareKeys.shareLvl3;
                break;

        }
        ns.Share(localizationController.instance().GetText(currentGoing)._text, ImageSharePath, androidLink);
        analyticController.share(string.Empty);
    }

    /// <summary>
    /// Runs once at startup so the level 3 button matches the unlocked count.
    /// </summary>
    void Start()
    {
        ChangeGameState();
    }


    public void otherChangegameState()
    {
        // 1 or 2 unlocked levels: level 3 shows the locked image and its Button is disabled, and 2
        // also fires the Button2 animation. 3: the override is set back to the button's own
        // sprite, it is enabled and Button3 fires. Any other count changes nothing.
        switch (MenuScene._unlockedLevelsCount)
        {
            case 1:
                _level3.GetComponent<Button>().image.overrideSprite = _thirdImage.GetComponent<Image>().sprite;
                _level3.GetComponent<Button>().enabled = false;
                break;

            case 2:
                _level3.GetComponent<Button>().image.overrideSprite = _thirdImage.GetComponent<Image>().sprite;
                _level3.GetComponent<Button>().enabled = false;
                GetComponent<Animator>().SetTrigger("Button2");
                break;

            case 3:
                _level3.GetComponent<Button>().image.overrideSprite = _level3.GetComponent<Button>().image.sprite;
                _level3.GetComponent<Button>().enabled = true;

                _level3.GetComponent<Button>().image.SetNativeSize();
                GetComponent<Animator>().SetTrigger("Button3");
                break;
        }
    }


    public void ChangeGameState()
    {
        otherChangegameState();
        // Resizes the level 3 image after any sprite change above.
        _level3.GetComponent<Button>().image.SetNativeSize();
    }


    void Update()
    {
    }
}
