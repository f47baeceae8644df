/*
 * Controls one candle per child transform. Start numbers the children by index, and other code
 * uses that index to add a ray, set a candle's flame colour from a count, or show only the candles
 * that are not on the disabled list.
 */
using UnityEngine;

public class CandieController : MonoBehaviour {
	private static CandieController _candieController;
	public GameObject rayPrefab;
	void Start(){
		_candieController = this;
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).GetComponent<Candle>()._Id = i;
		}
	}

	public static CandieController getController() {
		return _candieController;
	}

	public void addray(int cellId) {
		GameObject inst = Instantiate(rayPrefab);
        inst.transform.SetParent(transform.GetChild(cellId), false);
	}

	public void candieController(int cellId, int count) {
		// Counts above 2 give blue fire, 1 or 2 give yellow fire, and zero or negative counts hide
		// the fire.
		if(count > 2){
			transform.GetChild(cellId).GetComponent<Candle>().ShowBlueFire();
			                                                  
		}
		else if (count <= 2 && count > 0){
			transform.GetChild(cellId).GetComponent<Candle>().ShowYellowFire();
		}
		else{
			transform.GetChild(cellId).GetComponent<Candle>().hideAllFire();
		}
	}

	public void activateCandie(){
		for(int i  = 0; i < transform.childCount; i++){
			var candle =  transform.GetChild(i).GetComponent<Candle>();

			candle.hideCandle();
            // Every candle is hidden first, so only ids absent from the disabled list end up
            // visible.
            if (!LevelController.GetLevelController()._disabledIemsList.Contains(candle._Id)) {
                candle.showCandle();
            }

		}
	}

	void Update(){
	}
}
