/*
 * Draws a clickable image banner with IMGUI. ini stores the texture and link and computes a screen
 * rectangle from the banner's RectTransform. While the banner is shown, OnGUI draws the texture
 * and an invisible button over it.
 */
using UnityEngine;
using UnityEngine.UI;

public class bannerController : MonoBehaviour {

    Texture2D texture;
    string url;
    public System.Action onClick;
    private bool showBanner = false;
    private Rect rect;
    private void Start(){

    }
    public bool isShow(){
        return showBanner;
    }
    public void show(bool val){
        showBanner = val;
    }
    public void destroy(){
        Destroy(gameObject);
    }
    public void ini(Texture2D sprite, string url){
        this.url = url;
        texture = sprite;
        RectTransform bannerRect = gameObject.transform.GetComponent<RectTransform>();
        CanvasScaler canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        float scaleWidthScreen = Screen.width / canvasScaler.referenceResolution.x;
        float scaleHeightScreen = Screen.height / canvasScaler.referenceResolution.y; 
        Vector2 pos = Camera.main.WorldToScreenPoint(bannerRect.transform.position);
        float newWidth = bannerRect.rect.width * scaleWidthScreen;
        float scale = newWidth / sprite.width;
        float newHeight = texture.height * scale;
        // GUI coordinates start at the top left while screen points start at the bottom left,
        // hence the flipped y. Width follows the canvas scale and height keeps the texture's
        // aspect: a reference width of 1080 on a 2160 screen doubles a 300-unit rect to 600, and a
        // 600x100 texture then gets height 100.
        this.rect = new Rect(pos.x, Screen.height - pos.y, newWidth, newHeight);
        show(true);
    }
    public void click(){
        Application.OpenURL(url);
        // The link opens first, then onClick is invoked only if a handler is assigned.
        if(onClick != null){
            onClick();
        }
    }
    void OnGUI(){
        if(texture != null && showBanner){
            GUI.DrawTexture(rect, texture);
            if (GUI.Button(rect, string.Empty, string.Empty))
            {
                click();
            }
        }

    }
}
