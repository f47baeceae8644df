/*
 * Shares level-selection state between scenes through static fields and keeps the unlocked-level
 * count in PlayerPrefs. From a menu button it starts a level: a level with saves opens a window,
 * and any other loads GameScene fresh.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScene : MonoBehaviour
{
    public enum LevelNumber
    {
        Tutorial,
        Level1,
        Level2,
        Level3
    }

    private const string _unlockedLevelsCountName = "unlockedLevelsCount";

    public static LevelNumber _levelNumber = LevelNumber.Level1;
    public static int _unlockedLevelsCount = PlayerPrefs.GetInt(_unlockedLevelsCountName, 1);
    public static int _AllLvlCount = 3;
    public static bool _needOpenMenu = true;
    public static bool _createNewLvl = true;
    public static bool _isLoad = false;

    public static void Save()
    {
        PlayerPrefs.SetInt(_unlockedLevelsCountName, _unlockedLevelsCount);
    }

    public static void incUnlockCountIfNeed()
    {
        // The count grows only when the current level is the highest unlocked one: with count 1
        // and Level1 (index 1), it becomes 2 and is saved.
        if ((int)_levelNumber == _unlockedLevelsCount)
        {
            _unlockedLevelsCount++;
            Save();
        }
    }

    public void LevelClick(int level)
    {
        // Locked levels are ignored: with count 1, only Tutorial (0) and Level1 (1) pass.
        if (level > _unlockedLevelsCount)
            return;

        _levelNumber = (LevelNumber)level;
        if (Saver.checkExistSaves(_levelNumber))
        {
            showWindow.instance().showNewLvl(GameObject.Find("GameCanvas")).GetComponent<windowNewLvl>().setCloseWindowOnClick(gameObject);
        }
        else
        {
            _createNewLvl = true;
            _isLoad = false;
            _needOpenMenu = false;
            SceneManager.LoadScene("GameScene");
        }
    }
}
