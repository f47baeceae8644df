/*
 * Highlights tabs like radio buttons. The static selectBtn is shared by every tab, so a click
 * restores the last selected tab's normal look before marking this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class tabBtnClick : MonoBehaviour {

  static tabBtnClick selectBtn;
  public Sprite selectSprite;
  public Sprite normalSprite;
  public Color selectTexColor;
  public Color normalTextColor;

  // Use this for initialization
  void Start() {
  }

  public void OnClick()
  {    
    MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);

    if(selectBtn != null)
      selectBtn.setNormalBtn();

    setSelectBtn();
    selectBtn = this;   
  }

  public void setSelectBtn()
  {
    var image = gameObject.GetComponent<Image>();
    // Gives the image a nonzero alpha, so a tab made transparent by setNormalBtn shows again.
    image.color = new Color(image.color.r, image.color.g, image.color.b, 255);
    image.sprite = selectSprite;
    // Only Simple images resize to the sprite; sliced or tiled ones keep their layout size.
    if(image.type == Image.Type.Simple)
      image.SetNativeSize();

    gameObject.GetComponentInChildren<Text>().color = selectTexColor;
  }

  public void setNormalBtn()
  {	  
    var image = gameObject.GetComponent<Image>();
    // Without a normal sprite the tab is faded out and keeps its selected sprite.
    if (normalSprite == null) {
      image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
    } else {
      image.sprite = normalSprite;
    }



    if (image.type == Image.Type.Simple)
        image.SetNativeSize();

    gameObject.transform.GetComponentInChildren<Text>().color = normalTextColor;
  }

}
