/*
 * Drives the cake finale. RunCakeAnimation switches the background music, shows the cake and fires
 * its animator trigger, and EndCakeAnimation adds a buttons prefab under a parent window. On Start
 * it registers itself as the static instance and picks the win-text sprite that matches the device
 * language.
 */
using UnityEngine;
using System;

public class CakeController : MonoBehaviour {

	[SerializeField]
	GameObject _cake, _ray, _ListButtonsPrefab, _parentWindow;

    [SerializeField]
    UnityEngine.UI.Image textWin;

    [Serializable]
    public struct localizationImageStruct{
        [SerializeField]
        public SystemLanguage lang;
        [SerializeField]
        public Sprite sprite;
        public localizationImageStruct(SystemLanguage lang, Sprite sprite){
            this.lang = lang;
            this.sprite = sprite;
        }
    }
    [SerializeField]
    localizationImageStruct[] lang;

    [SerializeField]
    Sprite defaultSprite;

    static CakeController _current;
    public static CakeController getCakeController() {
        return _current;
    }
	// Use this for initialization
	void Start () {
        _current = this;
        SetWinLocalization();
        
	}
	public void EndCakeAnimation() {
		// SetParent with false keeps the prefab's local layout relative to the window instead of
		// its world position.
		Instantiate(_ListButtonsPrefab).transform.SetParent(_parentWindow.transform, false);
	}
	public void RunCakeAnimation() {
		MusicSoundController.current.PlayGameBackgroundMusic(MusicSoundController.current.showMenuСake);
		_cake.SetActive(true);
		MusicSoundController.current.PlaySound(MusicSoundController.current.showEggСake);
		_cake.GetComponent<Animator>().SetTrigger("CakeAnimation");
    }

    public void RunRotateAnimation() {

		MusicSoundController.current.PlaySound(MusicSoundController.current.showCake);
		Debug.LogError("RunRotateAnimation");
	}

    void SetWinLocalization() {
        Debug.LogError("localizationWin set localizat");
        bool isSet = false;
        if(lang != null){
            // The loop has no break, so if several entries share the system language the last one
            // wins; with no match, or a null array, the default sprite is used.
            for (int i = 0; i < lang.Length; i++) {
                if (lang[i].lang == Application.systemLanguage) {
                    textWin.sprite = lang[i].sprite;
                    isSet = true;
                }
            }
        }
        
        if(!isSet){
            textWin.sprite = defaultSprite;
        }
		// SetNativeSize resizes the image to the chosen sprite's pixel size, since sprites for
		// different languages can differ in size.
		textWin.SetNativeSize();
	}

	// Update is called once per frame
	void Update () {
		
	}
}
