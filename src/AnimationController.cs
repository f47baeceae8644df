/*
 * Runs the follow-up logic when item animations finish. It keeps a list of spawned item objects
 * and destroys them when an animation ends. It then decides whether to close the door, spawn
 * another item, start the finale animation or cook a special item. A single instance registers
 * itself in a static field on Start and is reached through GetController, so it is null before
 * Start runs. It reads shared state from GameController.current, LevelController and MenuScene,
 * and saves the game at the end of OnAnimationEnd.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationController : MonoBehaviour {

	private static AnimationController _controller;

	public List<GameObject> _items;

	public bool CookSpecialItemAnimationPlay = false;

	public float speedFlyAnimation = 1, deltaSpeedFlyAnimation = 0.1f;

	void Start () {
		_controller = this;
	}

	public void incSpeedFlyAnimation(){
		speedFlyAnimation += deltaSpeedFlyAnimation;
	}

	public static AnimationController GetController() {
		return _controller;
	}

	public void addItem(GameObject item) {
		_items.Add(item);
	}
	public void ShowLastIngredientWindow(){
		if(_items.Count != 0){
			// Walks the list from the end, so the icon comes from the most recently added item
			// that is not null; if the list is empty or every entry is null, the window opens
			// without an icon being set.
			for(int i = _items.Count-1; i >= 0; i--){
				if(_items[i] != null){
					GameController.current.windowLastIngredient.GetComponent<clickToNextLvl>().SetItemIco(_items[i]);
					break;
				}
			}		
		}	
		GameController.current.windowLastIngredient.SetActive(true);
	}

	public void OnLastIngredientAnimationEnd(){
		MusicSoundController.current.PlaySound(MusicSoundController.current.winer);
        // When no disabled items remain the level advances through Baraboom; otherwise the
        // last-ingredient window is shown.
        if(LevelController.GetLevelController()._disabledIemsList.Count == 0 ) {
            Baraboom.GetController().NewxtLvl();
        }
        else {
            ShowLastIngredientWindow();
        }

	}

	public void showWindow(){
	}

	public void OnAnimationEnd(){
		GameController.current.blockPanel.SetActive(false);
        GlobalController.current.ShowInterstitial();
		bool NeedCloseDoor = true;
		// The list keeps its references after Destroy; under Unity's overloaded equality,
		// destroyed entries later compare equal to null, which the check in
		// ShowLastIngredientWindow skips.
		foreach(GameObject go in _items) {
			Destroy(go);
		}

		if(GameController.current._state == GameController.GameState.Default){
			GameController.current._activeItem.GetComponent<Cell>().ActivateItem();	
			GameController.current._activeItem.GetComponent<Cell>().incrementCount();
			// Collects the cells whose _isEmpty flag is set; their count is compared against the
			// ingredient threshold below.
			List<GameObject> filledCells = LevelController.GetLevelController()._cells.Where(t => t.GetComponent<Cell>()._isEmpty).ToList();
            LevelController.GetLevelController()._generatedItemsCount++;
            // Only on Level2 and only right after the first generated item. Random.Range with int
            // bounds returns 0 to 999998, so an odd value is a roughly even chance; in that case
            // another item is created and the door stays open.
            if (LevelController.GetLevelController()._generatedItemsCount == 1 && MenuScene._levelNumber == MenuScene.LevelNumber.Level2 && Random.Range(0, 999999) % 2 == 1) {
                GameController.current.createItemObject(true);
                
                NeedCloseDoor = false;
            }
            // The threshold is ingredients minus disabled items: with 8 ingredients and 2
            // disabled, 6 qualifying cells trigger it.
            if (filledCells.Count >= GameController.current.ingredientsObjects.Count - LevelController.GetLevelController()._disabledIemsList.Count) {
                if (LevelController.GetLevelController()._disabledIemsList.Count == 0) {
                    GameController.current.RunBaraboomAnimation();
                    NeedCloseDoor = false;
                }
                else {
                    GameController.current.CookSpecialItemAnimation();
                    NeedCloseDoor = false;
                }
            }    		
		}	
		else if(GameController.current._state == GameController.GameState.GameOver){
			NeedCloseDoor = false;
		}

		if(NeedCloseDoor){
			Door.getDoor().closeDoor();
		}
		Saver.SaveGameState();
	}

	public void RunNextItemAnimation(){
		foreach(GameObject go in _items) {
			Destroy(go);
		}
		GameController.current.CookSpecialItemAnimation();
	}

	public void closeDoor(){
		Door.getDoor().closeDoor();
	}
}
