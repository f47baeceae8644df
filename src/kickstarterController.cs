/*
 * Downloads a property-list description of in-house promotional banners and decodes its base64
 * images into a large sprite, a small banner texture and an interstitial sprite, published with
 * their links through static properties that GlobalController reads. Start saves the instance and
 * begins the first download. Later downloads start only while none is running and none has
 * succeeded, tracked by kickstarterCorout and isLoaded.
 */
using System.Collections;
using UnityEditor.iOS.Xcode;
using UnityEngine;
using UnityEngine.UI;

public class kickstarterController : MonoBehaviour
{
    private string dynamicBannerURLDefaultAndroid = "https://play.google.com/store/apps/details?id=by.cyrarel.CleverKidPuzzle";
    private string dynamicBannerURLDefaultIOS = "https://itunes.apple.com/us/app/diggers-easy-puzzles-for-babies/id1185454048";
    private Sprite dynamicBannerSprite;
    private string dynamicBannerURL;

    public static Texture2D ourBanner { get; private set; }
    public static string ourBanerUrl { get; private set; }
    public static Sprite ourInterstitial { get; private set; }
    public static string ourinterstitialUrl { get; private set; }
    public static System.Action<Sprite> OnChange;

    private bool isLoaded = false;
    private Coroutine kickstarterCorout = null;

    public static kickstarterController instance()
    {
        return _instance;
    }

    void Start()
    {
        _instance = this;       
        kickstarterCorout = StartCoroutine(GetDynamicBanner());
    }

    public void OpenKickStartetBanner()
    {
        Debug.LogError("url :" + dynamicBannerURL);
        // With no URL loaded yet, the default Android store link opens, whatever the platform.
        if (dynamicBannerURL == null)
            Application.OpenURL(dynamicBannerURLDefaultAndroid);
        else
        {
            Application.OpenURL(dynamicBannerURL);

            Debug.Log("Open KickStarterGameURL");
        }
    }

    IEnumerator GetDynamicBanner()
    {
        string platform = "android";

        string lang = "eng";
        // Ukrainian, Russian and Belarusian system languages request Russian content; every other
        // language requests English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Ukrainian:
            case SystemLanguage.Russian:
            case SystemLanguage.Belarusian:
                lang = "ru";
                break;
        }

        string url = string.Format("https://api.solvalio-games.com/smartBanner/?game={0}&os={1}&type=multiple&lang={2}", Application.identifier, platform, lang);

        using WWW www = new WWW(url);

        yield return www;

        // An empty body or the literal no ends the download without setting isLoaded, so a later
        // checkOurBanners call can try again.
        if (string.IsNullOrEmpty(www.text) || www.text == "no")
        {
            kickstarterCorout = null;
            yield break;
        }

        PlistDocument doc = new PlistDocument();
        doc.ReadFromString(www.text);

        if (doc.root.values.ContainsKey("ImageInterstitialFrequency"))
        {
            int frequency = doc.root.values["ImageInterstitialFrequency"].AsInteger();

            // Values under 60 are read as minutes and turned into seconds: 3 becomes 180, while
            // 120 stays 120 seconds. Needs GlobalController.current to be set.
            if (frequency < 60)
                frequency *= 60;

            GlobalController.current.delayBetweenInterstitialAd = frequency;
        }

        // Without both the large image and its link nothing more is loaded; an interval read above
        // stays applied and isLoaded stays false.
        if (!doc.root.values.ContainsKey("image") || !doc.root.values.ContainsKey("actionUrl"))
        {
            kickstarterCorout = null;
            yield break;
        }

        byte[] bytes = System.Convert.FromBase64String(doc.root.values["image"].AsString());

        Texture2D texture = new Texture2D(0, 0);

        texture.LoadImage(bytes);

        dynamicBannerSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        dynamicBannerURL = doc.root.values["actionUrl"].AsString();
        if (doc.root.values.ContainsKey("imageSmall"))
        {
            bytes = System.Convert.FromBase64String(doc.root.values["imageSmall"].AsString());
            texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.LoadImage(bytes);
            // ourBanner can be set while ourBanerUrl stays null or keeps an earlier value, since
            // the link key is optional.
            ourBanner = texture;
            if (doc.root.values.ContainsKey("actionUrlSmall"))
                ourBanerUrl = doc.root.values["actionUrlSmall"].AsString();
        }

        if (doc.root.values.ContainsKey("imageInterstitial"))
        {
            bytes = System.Convert.FromBase64String(doc.root.values["imageInterstitial"].AsString());
            texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            texture.LoadImage(bytes);
            ourInterstitial = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (doc.root.values.ContainsKey("actionUrlInterstitial"))
                ourinterstitialUrl = doc.root.values["actionUrlInterstitial"].AsString();
        }
               
        // Subscribers hear only about the large sprite; the small banner and interstitial are read
        // from the static properties.
        if (OnChange != null && dynamicBannerSprite != null)
        {
            OnChange(dynamicBannerSprite);            
        }

        // Marks success so checkOurBanners and setDynamicBanner stop starting downloads.
        isLoaded = true;
        kickstarterCorout = null;
    }

    public void checkOurBanners() {
        if (!isLoaded && kickstarterCorout == null)
        {
            kickstarterCorout = StartCoroutine(GetDynamicBanner());
        }
    }

    public void setDynamicBanner(Image image)
    {
        // Applies the sprite when it exists; otherwise it may start a download and leaves the
        // image unchanged, so callers must call again or use OnChange to get it.
        if (dynamicBannerSprite != null)
        {
            image.sprite = dynamicBannerSprite;
        }
        else  if (!isLoaded && kickstarterCorout == null)
        {
            kickstarterCorout = StartCoroutine(GetDynamicBanner());
        }
    }
    
    private static kickstarterController _instance;
}
