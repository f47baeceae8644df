/*
 * Shows a full-screen interstitial image. ini stores the sprite and link and starts a realtime
 * delay before the close button appears. Start sizes the image and mutes sound while hiding the
 * tagged small banner, and Destroy removes the object and restores sound and banner to their
 * earlier state. ini has to run before Start, because Start reads the stored sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class interstitialBannerController : MonoBehaviour {
    Sprite texture;
    string url;
    [SerializeField]
    int waitShowCloseBtn;
    [SerializeField]
    GameObject closeBtn;

    [SerializeField]
    Image image;
    Vector2 poscloseBtn, interstitial;
    bool _show = false;
    private Rect rect;
    private bool needShowSmallBanner = false;
    private bool soundsOn;
    bool bannerShow;
    public void Start(){
        var i = image.GetComponent<Image>();
        i.sprite = texture;
        i.SetNativeSize();
        soundsOn = MusicSoundController.current.GetSoundMode() == 1;
        MusicSoundController.current.SoundOff();
        GameObject banner = GameObject.FindGameObjectWithTag ("banner");
        if (banner != null) {
            bannerShow = banner.GetComponent<bannerController> ().isShow ();
            banner.GetComponent<bannerController> ().show (false);
        }
        // The image is scaled to fill the screen height while keeping its aspect: a 960-pixel-tall
        // sprite on a 1920-pixel screen gives scale 2, and the close button grows by the same
        // factor.
        float scale =  Screen.height / texture.rect.height;
        i.rectTransform.sizeDelta = new Vector2(texture.rect.width * scale, Screen.height);

        var closeImage = closeBtn.GetComponent<Image>().sprite;
        closeBtn.GetComponent<RectTransform>().sizeDelta = closeImage.rect.size * scale;
    }
    public void ini(Sprite texture, string url){
        if(texture != null){
            this.texture = texture;
            this.url = url;
            StartCoroutine(wait(showCloseBtn));
        }        
    }

    
    void showCloseBtn(){
        closeBtn.SetActive(true);
    }

    IEnumerator wait(System.Action callback){
		// The wait uses real time, so the delay still passes when the time scale is zero.
		yield return new WaitForSecondsRealtime(this.waitShowCloseBtn);
        Debug.LogError("waitPLay");
        if(callback != null){
            callback();
        }
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame, so the restore steps below still run.
    /// </summary>
    public void Destroy(){
        Destroy(gameObject);
        if (soundsOn) {
            MusicSoundController.current.SoundOn();
        }
        if (bannerShow) {
            GameObject banner = GameObject.FindGameObjectWithTag ("banner");
            if (banner != null) {
                banner.GetComponent<bannerController> ().show (true);
            }
        }

    }

    /// <summary>
    /// Clicking the image also reveals the close button right away.
    /// </summary>
    public void click(){
        showCloseBtn();
        Application.OpenURL(url);
    }

    
}
