using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMob : MonoBehaviour {

	private static InterstitialAd _interstitial;
	private static BannerView _bannerView;

	[SerializeField]
	private string _Interestitial_Android_Id;
	[SerializeField]
	private string _Interestitial_iOS_Id;
	[SerializeField]
	private string _Banner_Android_Id;
	[SerializeField]
	private string _Banner_iOS_Id;

	private static int _waitRepeatrequest = 90;
    [SerializeField]
    private AdPosition _bannerPosition;

	 
	private static string _InterestitialId;
	private static string _BannerId;
	private static AdPosition _BannerPosition;
	private static bool bannerLoader;
	private static RepeatRequest _repeatRequestObj;
	
	// Use this for initialization
	void Start () {
		
		

		#if UNITY_ANDROID
		_InterestitialId = _Interestitial_Android_Id;
		_BannerId = _Banner_Android_Id;
		#elif UNITY_IOS
		_InterestitialId = _Interestitial_iOS_Id;
		_BannerId = _Banner_iOS_Id;
		#endif
		_BannerPosition = _bannerPosition;

		RequestBanner();
		RequestInterstitial();
	}

	/// <summary>
	/// Загрузить баннер
	/// </summary>
	public static void RequestBanner() {
		if(_bannerView == null) {							
			_bannerView = new BannerView(_BannerId, AdSize.Banner, _BannerPosition);
			_bannerView.OnAdLoaded += BannerViewOnOnAdLoaded;
			_bannerView.OnAdFailedToLoad += BannerViewOnOnAdFailedToLoad;
		}
        


		AdRequest request = new AdRequest.Builder().Build();
		_bannerView.LoadAd(request);
		HideBanner();	//оставать баннер выключеным

	}

	private static void BannerViewOnOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
	{
		bannerLoader = false;
	}

	private static void BannerViewOnOnAdLoaded (object sender, EventArgs eventArgs)
	{
		bannerLoader = true;
	}

	/// <summary>
	/// Загрузить межстраничку
	/// </summary>
	private static void RequestInterstitial() {

		if(_interstitial == null) {
			_interstitial = new InterstitialAd(_InterestitialId);
			_interstitial.OnAdFailedToLoad += InterstitialOnOnAdFailedToLoad;
			_interstitial.OnAdLoaded += InterstitialOnOnAdLoaded;
			_interstitial.OnAdClosed += OnAdClose;
            
		}
        
		AdRequest request = new AdRequest.Builder().Build();
		_interstitial.LoadAd(request);
	}

	private static void InterstitialOnOnAdFailedToLoad (object sender, AdFailedToLoadEventArgs adFailedToLoadEventArgs)
	{		
		Debug.Log ("!admob interstitial not load: "+adFailedToLoadEventArgs.Message);
		DelayInterstitialRequest();
	}

	private static void InterstitialOnOnAdLoaded (object sender, EventArgs eventArgs)
	{
		BreakinterstitialRequest();
		Debug.LogError ("!admob interst ok");
	}

	private static void OnAdClose(object sender, EventArgs e) {
        _interstitial.Destroy();
		_interstitial = null;
		RequestInterstitial();		
	}

	/// <summary>
	/// Показать межстраничку, если она загружена
	/// </summary>
	public static bool ShowInterstitial() {
        bool result = _interstitial.IsLoaded();
		if(_interstitial.IsLoaded()) {
			_interstitial.Show();
            
		} 
		RequestInterstitial();
        return result;
	}

	public static bool ShowBanner() {
		if(bannerLoader) {						
			_bannerView.Show();
			return true;
		} else {
			RequestBanner ();
			return false;
		}		
	}

	/// <summary>
	/// Прерываем запрос на показ межстранички
	/// </summary>
	private static void BreakinterstitialRequest() {
		if(_repeatRequestObj != null) {
			_repeatRequestObj.Stop ();
		}
	}

	/// <summary>
	/// Отложенный вызов на показ межстранички 
	/// </summary>
	private static void DelayInterstitialRequest() {
		if(Application.internetReachability != NetworkReachability.NotReachable) {			
			Debug.Log("!Request Interstitial admob after "+_waitRepeatrequest+" sec");
			if(_repeatRequestObj == null) {
				GameObject obj = new GameObject("RepeatRequestObj(Code)");							
				DontDestroyOnLoad (obj);
				_repeatRequestObj = obj.AddComponent<RepeatRequest> ();
			}
			if(_interstitial != null && !_interstitial.IsLoaded() && !_repeatRequestObj.Refresh()) {
				_repeatRequestObj.Repeat(_waitRepeatrequest, RequestInterstitial);
			}
		}
	}

	public static void HideBanner() {
		_bannerView.Hide();
	}
}
