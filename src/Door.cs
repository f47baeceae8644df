/*
 * Single scene door reached through getDoor: openDoor plays the open animation and raises
 * GameController's block panel, closeDoor plays the close animation and lowers it.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] private GameObject _door;

    private static Door _current;
    void Start()
    {
        _current = this;
    }


    /// <summary>
    /// Returns null until some Door's Start has run; the last Door to start wins.
    /// </summary>
    public static Door getDoor()
    {
        return _current;
    }
    void Update()
    {
    }

    public void SoundOpenDoor() {
        MusicSoundController.current.PlaySound(MusicSoundController.current.magicCurtain);
    }

    public void openDoor()
    {
        _door.GetComponent<Animator>().SetTrigger("OpenDoor");
        GameController.current.blockPanel.SetActive(true);
    }

    public void closeDoor()
    {
        _door.GetComponent<Animator>().StopPlayback();
        _door.GetComponent<Animator>().SetTrigger("CloseDoor");
        GameController.current.blockPanel.SetActive(false);
    }
}
