using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;


public class GlobalController : MonoBehaviour {

    public static GlobalController current;
    [SerializeField]
    private unityAds unityAds;
    [SerializeField]
    private GameObject interstitialBanerPref;

    private float SIZE_SCREEN = 1.5f;
    private bool _isAdActive = false;
    private const string _NoAdName = "NoAd";
    private float lastShow;



    public const string premiumSKU = "premium";


    /// <summary>
    /// задержка между показами межстранички в секундах
    /// </summary>
    public int delayBetweenInterstitialAd = 180;

    [SerializeField]
    private int delayAdsFirst = 360;
    [SerializeField]
    private int delayOneDay = 1440;
    
    private string firstRunData = "firstStartData";

    public string androidGameLink = "https://play.google.com/store/apps/details?id=by.cyrarel.WoodenTrucksPuzzles";
    public string iOSGameLink = "https://itunes.apple.com/us/app/halloween-raccoon/id1188209886";

    private int chengeDelayTime() {
        if (!PlayerPrefs.HasKey(firstRunData))
            PlayerPrefs.SetString(firstRunData, DateTime.Now.ToString(CultureInfo.InvariantCulture));

        DateTime firstRun = Convert.ToDateTime(PlayerPrefs.GetString(firstRunData), CultureInfo.InvariantCulture);
        if (DateTime.Now - firstRun < new TimeSpan(delayAdsFirst * TimeSpan.TicksPerSecond))
            return -1;
        if (DateTime.Now - firstRun < TimeSpan.FromMinutes(delayOneDay))
            return delayBetweenInterstitialAd * 2;
        return delayBetweenInterstitialAd;
    }

	void OnApplicationFocus(bool hasFocus) {
		Application.targetFrameRate = 60;
	}

	void OnApplicationPause (bool pauseStatus) {
		Application.targetFrameRate = 30;
	}

    /// <summary>
    /// Нет подключения к интернету
    /// </summary>
    public static bool IsInternetNotFound
    {
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
    }

    public bool isPremium() {
        return !_isAdActive;
    }

	public void Awake(){
		current = this;
        DontDestroyOnLoad(this);
		SetApplicationQuality();
        if (PlayerPrefs.HasKey(_NoAdName))
        {
            _isAdActive = false;
        }
        else
        {
            _isAdActive = true;
        }
	}

	public void Start() {
		lastShow = Time.realtimeSinceStartup;
	}

    public void BuyPemiumSKU() {
        PurchaseHandler.current.Purchase(premiumSKU);  
    }


    public void RestorePurchase() {
        PurchaseHandler.current.RestorePurchases();
    }
    
    public void CheckPurchase(string purchaseName) {
        switch (purchaseName) {
            case premiumSKU: {                
                    OffAd();
                    MenuScene._unlockedLevelsCount = MenuScene._AllLvlCount;
                    break;
                }
            case product.coin10:
                coinsController.Instance().AddCoint(10);
                analyticController.buyCoin(purchaseName);
                break;
            case product.coin50:
                coinsController.Instance().AddCoint(50);
                analyticController.buyCoin(purchaseName);
                break;
            case product.coin100:
                coinsController.Instance().AddCoint(100);
                analyticController.buyCoin(purchaseName);
                break;
            default:
                break;
        }
        Saver.SaveGameState();
        MenuScene.Save();
    }

    public struct product {
        public const string coin10 = "10coins";
        public const string coin50 = "50coins";
        public const string coin100 = "100coins";
    }

    private void OffAd()
    {
        if (_isAdActive)
        {
            PlayerPrefs.SetInt(_NoAdName, 1);
            HideBanner();
            _isAdActive = false;            
        }
    }

    void OnDestroy() {
    }

    private void SetApplicationQuality() { 
        int _maxScreenSize = (Screen.width > Screen.height) ? Screen.width : Screen.height;
        if (_maxScreenSize <= 800) {
            QualitySettings.SetQualityLevel(0);
        }
        Application.targetFrameRate = 60;
    }

    
    public void ShowInterstitial() {
        int delay = chengeDelayTime();
        if (delay > 0) {
            if (Time.realtimeSinceStartup - lastShow > delay)
            {
                if (_isAdActive)
                {
                    if (!AdMob.ShowInterstitial())
                    {
                        if (!unityAds.ShowDefaultAd())
                        {
                            showOurInterstitial();
                        }
                    }

                    lastShow = Time.realtimeSinceStartup;
                }               
            }
        }
    }
    

	public void HideBanner()
	{
		AdMob.HideBanner ();
        hideOurBanner();
	}

    public void ShowBanner() {
        if (_isAdActive)
        {
            int delay = chengeDelayTime();
            if (delay > 0)
            {
                if (((float)Screen.currentResolution.width) / Screen.currentResolution.height < SIZE_SCREEN)
                {
                    if (!AdMob.ShowBanner())
                    {
                        showOurBanner();
                    }
                }
            }
        }
    }

    #region ourBanners
    public void showOurInterstitial(){        
        if (GameObject.FindGameObjectWithTag("InterstitialBanner") == null && kickstarterController.ourInterstitial!=null && !string.IsNullOrEmpty(kickstarterController.ourinterstitialUrl))
        {
           # if UNITY_ANDROID
			GameObject sp = Instantiate(interstitialBanerPref);
            interstitialBannerController binterst =sp.GetComponent<interstitialBannerController>();
            binterst.ini(kickstarterController.ourInterstitial, kickstarterController.ourinterstitialUrl);
            #endif
        }
        else
        {
            kickstarterController.instance().checkOurBanners();
        }
    }

    private void hideOurBanner()
    {
        GameObject go = GameObject.FindGameObjectWithTag("banner");
        if(go != null)
        {
            bannerController bannerScipt = go.GetComponent<bannerController>();
            bannerScipt.show(false);
        }
    }

    public void showOurBanner() {
        GameObject go = GameObject.FindGameObjectWithTag("banner");
        Debug.LogError(string.Empty);
        if (go != null)
        {
            # if UNITY_ANDROID
            bannerController bannerScipt = go.GetComponent<bannerController>();

            if (kickstarterController.ourBanner!=null && !string.IsNullOrEmpty(kickstarterController.ourBanerUrl))
            {
                Debug.LogError("show our banner");
                bannerScipt.ini(kickstarterController.ourBanner, kickstarterController.ourBanerUrl);
            }
            else
            {
                kickstarterController.instance().checkOurBanners();
            }
#endif
        }     
    }
    #endregion


    public void RateGame()
    {
        # if UNITY_ANDROID
        Application.OpenURL(androidGameLink);
#elif UNITY_IOS
            UnityEngine.iOS.Device.RequestStoreReview();
#endif		
    }
}
