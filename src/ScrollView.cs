/*
 * Drives a ScrollRect to its top or bottom for LevelController.createItem and plays a click sound.
 * The static instance is set in Start, and callers reach it through GetController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour
{
    private static ScrollView _controller = null;
    
    [SerializeField] ScrollRect _scrollArea;
    
    /// <summary>
    /// Sets the normalized position to 0, the bottom, while the object is inactive, then re-enables
    /// it and notifies onValueChanged listeners.
    /// </summary>
    public void ScrollDown()
    {
        _scrollArea.gameObject.SetActive(false);
        _scrollArea.verticalNormalizedPosition = 0;
        Debug.Log(_scrollArea.verticalNormalizedPosition);    
        _scrollArea.gameObject.SetActive(true);
        _scrollArea.onValueChanged?.Invoke(_scrollArea.normalizedPosition);

    }
    
    public void SoundClick()
    {
        MusicSoundController.current.PlaySound(MusicSoundController.current.clickBtn);
    }

    /// <summary>
    /// Uses 1, the top, and notifies listeners before reactivating, which is the reverse of
    /// ScrollDown's order.
    /// </summary>
    public void ScrollUp()
    {
        _scrollArea.gameObject.SetActive(false);
        _scrollArea.verticalNormalizedPosition = 1;
        _scrollArea.onValueChanged?.Invoke(_scrollArea.normalizedPosition);
        
        Debug.Log(_scrollArea.verticalNormalizedPosition);
        _scrollArea.gameObject.SetActive(true);
    }
    
    public void onScroll(Vector2 position)
    {
    }

    void Start()
    {
        _controller = this;
    }

    public static ScrollView GetController()
    {
        return _controller;
    }

    void Update()
    {
        
    }
}
