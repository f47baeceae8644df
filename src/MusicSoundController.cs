/*
 * Plays background music and sound effects through a single AudioSource. Clips are loaded from
 * Resources by joining a path prefix with one of the clip-name fields. An on/off sound mode is
 * kept in PlayerPrefs and decides whether music starts and whether effects play. The static
 * current instance is set in Start, so other scripts must not call in before then.
 */
using UnityEngine;

/*
 * class controll music and sound
 */
public class MusicSoundController : MonoBehaviour
{
    /// <summary>
    /// The clip-name fields hold names, not clips; they are joined to soundPath or
    /// backgroundMusicPath when played.
    /// </summary>
    [SerializeField] public string bgMenu;

    [SerializeField] public string bgBasement;

    public string bgMain;
    public string tuchIngredient;
    public static MusicSoundController current;
    public string lightning;
    public string stirring;

    public string createIngredient;

    public string clickBtn;

    public string winer;

    public string LevelBtn;

    public string think;
    public string getCandy;
    public string magicCurtain;
    public string boom;
    public string allItemsMove;
    public string flewSkull;
    public string baraboom;
    public string getScull;
    public string noMoney;
    public string showCake;
    public string showEggСake;
    public string showMenuСake;
    public string premBtn;
    public string flyScull;
    
    /// <summary>
    /// Resources path prefix for effects, joined directly to the clip name, so it needs its own
    /// trailing separator.
    /// </summary>
    public string soundPath;

    public string backgroundMusicPath;
    AudioSource currentMusicSoundController;

    // control sound
    private const string _soundModeVariableName = "soundMode";
    /// <summary>
    /// 1 means sound on and 0 means off, persisted under _soundModeVariableName.
    /// </summary>
    private int _soundMode;

    void Start()
    {
        current = this;
        currentMusicSoundController = gameObject.GetComponent<AudioSource>();

        if (PlayerPrefs.HasKey(_soundModeVariableName))
        {
            _soundMode = PlayerPrefs.GetInt(_soundModeVariableName);
        }
        else
        {
            // A first run defaults to on and stores that choice at once.
            _soundMode = 1;
            PlayerPrefs.SetInt(_soundModeVariableName, _soundMode);
        }
    }


    /// <summary>
    /// A missing clip is logged but still assigned, which leaves the source with no clip. Playback
    /// starts only in mode 1, though the clip is assigned either way, so SoundOn can start it
    /// later.
    /// </summary>
    public void PlayGameBackgroundMusic(string currentGameBackgroundMusic)
    {
        AudioClip myClip = Resources.Load<AudioClip>(
            string.Format("{0}{1}", backgroundMusicPath, currentGameBackgroundMusic));
        
        if(myClip == null)
        {
            Debug.LogError("sound: " + string.Format("{0}{1}", backgroundMusicPath, currentGameBackgroundMusic) + " not found");
        }
         

        if (currentMusicSoundController != null)
        {
            currentMusicSoundController.clip = myClip;

            if (_soundMode == 1)
            {
                currentMusicSoundController.Play();
            }
        }
    }

    /// <summary>
    /// Unmuting alone would not resume a source that was never started while the mode was off, so
    /// it also calls Play when nothing is playing.
    /// </summary>
    public void SoundOn()
    {
        currentMusicSoundController.mute = false;
        if (currentMusicSoundController.isPlaying == false)
        {
            currentMusicSoundController.Play();
        }

        _soundMode = 1;
        PlayerPrefs.SetInt(_soundModeVariableName, _soundMode);
    }

    /// <summary>
    /// Muting silences the music, and mode 0 also stops PlaySound, because it checks the mode.
    /// </summary>
    public void SoundOff()
    {
        currentMusicSoundController.mute = true;
        _soundMode = 0;
        PlayerPrefs.SetInt(_soundModeVariableName, _soundMode);
    }

    /// <summary>
    /// "Pause" only halves the volume; UnPause restores it to full.
    /// </summary>
    public void Pause()
    {
        currentMusicSoundController.volume = 0.5f;
    }

    public void UnPause()
    {
        if (currentMusicSoundController != null)
        {
            currentMusicSoundController.volume = 1;
        }
    }

    public int GetSoundMode()
    {
        return _soundMode;
    }

    //-----SFX (Sound Effect)------

    public AudioClip LoadClip(string currentSound)
    {
        // Loads the effect clip without playing it or checking the sound mode.
        return Resources.Load<AudioClip>(string.Format("{0}{1}", soundPath, currentSound));
    }

    /// <summary>
    /// Effects share the music AudioSource, so muting it also silences one-shots.
    /// </summary>
    public void PlaySound(string currentSound)
    {
        if (_soundMode == 1)
        {
            currentMusicSoundController.PlayOneShot(
                Resources.Load<AudioClip>(string.Format("{0}{1}", soundPath, currentSound)));
        }
    }
}
