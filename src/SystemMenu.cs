/*
 * Menu button handlers that switch scenes, reload the saved board, or open a confirmation window.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemMenu : MonoBehaviour
{
    public void HomeBtnPressed()
    {
        SceneManager.LoadScene("MenuScene");
    }

    /// <summary>
    /// Restores the current level from its save in place, with every cell filled.
    /// </summary>
    public void SaveAndLoad()
    {
        Saver.LoadGameState(false);
    }
    
    void Start()
    {
    
    }
    
    /// <summary>
    /// Setting _needOpenMenu makes the reloaded GameScene show the main menu instead of generating
    /// a new board.
    /// </summary>
    public void GoToMenuWhenGameOver()
    {
 
            MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
 
        MenuScene._needOpenMenu = true;
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Opens the confirmation window and marks the next level creation to resume from the save.
    /// </summary>
    public void goToMenu()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        GameObject gameCanvas = GameObject.Find("GameCanvas");
        showWindow.instance().showWindowSure(gameCanvas);
        MenuScene._isLoad = true;
    }
    
    void Update()
    {
        
    }
}
