/*
 * Confirmation dialog for leaving a level: it saves, empties the cauldron, reports the exit to
 * analytics and shows the main menu.
 */
using UnityEngine;

public class window_sure : MonoBehaviour
{
    public void CloseWindow() { Destroy(gameObject); }

    public void goToMenu()
    {
        Destroy(gameObject);
        Saver.SaveGameState();
        CauldronController._controller.clearCauldronContent();
        // For example, one disabled item reports 3.
        analyticController.leavLvl(MenuScene._levelNumber.ToString(), 4 - LevelController.GetLevelController()._disabledIemsList.Count);
        showWindow.instance().showMainMenu(GameObject.Find("GameCanvas"));
    }
}
