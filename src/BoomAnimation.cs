/*
 * Relays parameterless public calls to other objects: closing the door, firing the doShake trigger
 * on the shaker's Animator, and starting the flying cups.
 */
using UnityEngine;

public class BoomAnimation : MonoBehaviour {

	[SerializeField]
	GameObject shakerObj;
	[SerializeField]
	flyingCups flyCups;
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public void BoomEnded(){
	}

    public void CloseDoor() {
        Door.getDoor().closeDoor();
    }

	public void startShake(){
		Debug.Log("doShake");
		shakerObj.GetComponent<Animator>().SetTrigger("doShake");
	}

	public void startBanksAnimation(){
		flyCups.startAnim();
	}
}
