/*
 * Shows a thought bubble on a timer: after waitSeconds with no bubble, Update shows it as if
 * clicked, and after hideSecond it, or any mouse press, hides it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class clickraccon : MonoBehaviour
{
    [SerializeField] public GameObject think;

    /// <summary>
    /// True while the bubble is up; keeps onClick from restarting it.
    /// </summary>
    private bool animationPlay = false;
    [SerializeField] private float lastTime;
    [SerializeField] private float currentTime;
    [SerializeField] private float waitSeconds = 15;
    [SerializeField] private float hideSecond = 5;
    // Start is called before the first frame update
    void Start()
    {
      lastTime = Time.timeSinceLevelLoad;
    }

    public void onClick()
    {
        if (!animationPlay)
        {
            thinkStart();
            MusicSoundController.current.PlaySound(MusicSoundController.current.think);
            animationPlay = true;
        }
    }

    public void setrayCastOn()
    {
        think.GetComponent<Image>().raycastTarget = true;
    }
    public void setRayCastOff()
    {
        think.GetComponent<Image>().raycastTarget = false;
    }


    void thinkStart()
    {
        think.SetActive(true);
        gameObject.GetComponent<Animator>().SetTrigger("startThink");
    }
    public void endAnimation()
    {
        animationPlay = false;
        think.SetActive(false);
    }


    /// <summary>
    /// Resets lastTime even when no bubble is shown, so every mouse press restarts the waitSeconds
    /// countdown.
    /// </summary>
    void hideBable()
    {
        lastTime = Time.timeSinceLevelLoad;
        if (animationPlay)
        {
            gameObject.GetComponent<Animator>().SetTrigger("hied");
        }
        animationPlay = false;
    }

    // Update is called once per frame
    void Update()
    {
        currentTime = Time.timeSinceLevelLoad;
        // Example with defaults: from load at 0 the bubble appears just after 15 s with lastTime
        // reset to 15, hides just after 20, and next shows just after 35 unless a press comes in
        // between.
        if ((Time.timeSinceLevelLoad - lastTime) > (waitSeconds) && (!animationPlay))
        {
            onClick();
            lastTime = Time.timeSinceLevelLoad;
        }
        if ((Time.timeSinceLevelLoad - lastTime) > (hideSecond) && (animationPlay))
        {
            hideBable();
        }
        if (Input.GetMouseButtonDown(0))
        {
            hideBable();
        }
    }
}
