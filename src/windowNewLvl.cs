/*
 * Dialog for starting a new level or continuing a saved one. Both choices set MenuScene's static
 * flags and then load GameScene, which is how the choice reaches the next scene. An extra window
 * registered through setCloseWindowOnClick is destroyed along with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class windowNewLvl : MonoBehaviour
{
    GameObject closeWindOnClose; 
    public void setCloseWindowOnClick(GameObject obj) {
        closeWindOnClose = obj;
    }

    void Start()
    {
        
    }
    
    public void NewLvl()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        // The two flags are always set as opposites: new level is true here and load is true in
        // LoadLvl.
        MenuScene._createNewLvl = true;
        MenuScene._isLoad = false;
        MenuScene._needOpenMenu = false;
        // The level is recreated before the scene switch is requested.
        LevelController.GetLevelController().recreateLvl();
        SceneManager.LoadScene("GameScene");
        Destroy(gameObject);
        if(closeWindOnClose!=null)
        Destroy(closeWindOnClose);
    }

    public void LoadLvl() {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        MenuScene._createNewLvl = false;
        MenuScene._isLoad = true;
        MenuScene._needOpenMenu = false;
        Destroy(gameObject);
        if (closeWindOnClose != null)
            Destroy(closeWindOnClose);
        SceneManager.LoadScene("GameScene");
    }

    public void Close()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        Destroy(gameObject);
    }
}
