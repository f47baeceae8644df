/*
 * Handles the end of a level or level part. A single static instance, set in Start, decides in
 * NewxtLvl whether the whole level is done or the next part should start. It also tracks spawned
 * item objects and destroys them on Start and on RunNextItemAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Baraboom : MonoBehaviour {

	private static Baraboom _baraboom;

	[SerializeField]
	public GameObject _ingredientHolder, _self;
	public List<GameObject> _items;

	public void NewxtLvl() {
		_self.SetActive(false);
        // With no disabled items, the save is cleared and MenuScene is flagged to build a fresh
        // level before the level-specific finale plays.
        if(LevelController.GetLevelController()._disabledIemsList.Count == 0) {
			Saver.clearSave(MenuScene._levelNumber);
			MenuScene._createNewLvl = true;
			MenuScene._isLoad = false;
			switch(MenuScene._levelNumber) {
				case MenuScene.LevelNumber.Level1:
				case MenuScene.LevelNumber.Level2:
					MusicSoundController.current.PlaySound(MusicSoundController.current.getScull);
					GameController.current._scull.GetComponent<Animator>().SetTrigger("ScullAnimation");
					MenuScene.incUnlockCountIfNeed();
					break;
				case MenuScene.LevelNumber.Level3:
					GameController.current._cake.SetActive(true);
					GameController.current._cake.GetComponent<CakeController>().RunCakeAnimation();
					break;
			}
		}
        else {
			// The part number is 4 minus the disabled items, so with one disabled item left the
			// event name ends in part3.
			analyticController.startLvl(MenuScene._levelNumber+" part"+(4-LevelController.GetLevelController()._disabledIemsList.Count));
			LevelController.GetLevelController().restart();
        }

    }

	public void BaraboomAnimationEnded() {
		StartCoroutine(GameController.current.ShuffleCandy());
	}

	// Use this for initialization
	void Start () {
		_baraboom = this;
		DeleteAllItems();
	}

	// Update is called once per frame
	void Update () {

	}
	public void RunNextItemAnimation(){
		DeleteAllItems();
	}
	public void DeleteAllItems(){
		foreach(GameObject go in _items) {
			Destroy(go);
		}
	}

	public static Baraboom GetController() {
		return _baraboom;
	}

	public void addItem(GameObject item) {
		_items.Add(item);
	}

}
