/*
 * Shows or hides up and down arrow markers for a vertical scroll view. It rechecks on every scroll
 * change and whenever any Cell reports a count change through the static Cell.OnChangeCount event,
 * which is unsubscribed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowController : MonoBehaviour {
	[SerializeField]
	RectTransform _top;
	[SerializeField]
	RectTransform _botton;
	[SerializeField]
	Cell[] _fillItems;
	[SerializeField]
	ScrollRect _scroll;
	// Use this for initialization
	void Awake () {
		Cell.OnChangeCount += OnChangeCount;
		_scroll.onValueChanged.AddListener(OnScroll);
		
		_top.gameObject.SetActive(false);
		_botton.gameObject.SetActive(false);
	}

	void OnScroll(Vector2 pos){
		Check();
	}

	void OnChangeCount(Cell sender, int count){
		Check();
	}

	/// <summary>
	/// verticalNormalizedPosition runs from 1 at the top to 0 at the bottom. Below 0.8 the up arrow
	/// shows; near the top the down arrow shows only when some tracked cell has a nonzero count.
	/// </summary>
	void Check(){
		if(_scroll.verticalNormalizedPosition < 0.8){
			_top.gameObject.SetActive(true);
			if(_scroll.verticalNormalizedPosition < 0.1){
				_botton.gameObject.SetActive(false);
			}
		}
		else{
			_top.gameObject.SetActive(false);
			for(int j = 0; j < _fillItems.Length; j++){
				if(_fillItems[j]._count != 0){
					_botton.gameObject.SetActive(true);	
					break;
				}
			}
			
		}
	}
	void OnDestroy(){
		Cell.OnChangeCount -= OnChangeCount;
		}
}
