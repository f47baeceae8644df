/*
 * Notice window that destroys itself, with a click sound, when its OK or close button is pressed;
 * Ini sets its message.
 */
using UnityEngine;
using UnityEngine.UI;

public class InternetNotFoundWnd : MonoBehaviour
{
    [SerializeField]
    Text _mainText;
    [SerializeField]
    Button _close;
    [SerializeField]
    Button _ok;

    private void Start()
    {
        _ok.onClick.AddListener(Destroy);
        _close.onClick.AddListener(Destroy);
    }

    public void Ini(string mainText)=> _mainText.text = mainText;

    /// <summary>
    /// A parameterless overload so it can serve as a button listener; it calls Object.Destroy on
    /// the whole window.
    /// </summary>
    void Destroy()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
        Destroy(gameObject);
    }
}
