/*
 * Shows a level button as open once the unlocked level count reaches its idLvl, by recoloring its
 * text and swapping its sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class lvlActive : MonoBehaviour
{
    public Sprite openSprite;
    public int idLvl;

    public Color opentTextColor;
    public Color closeTextColor;
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
Debug.LogError("unlockedLevels"+ MenuScene._unlockedLevelsCount);
       
            // For example, an unlocked count of 3 opens the buttons with ids 1 to 3.
            if (MenuScene._unlockedLevelsCount >= idLvl)
            {
                text.color = opentTextColor;
                this.gameObject.GetComponent<Image>().sprite = openSprite;
            }
          
      
    }
}
