/*
 * Keeps one ad front end that persists across scenes. The instance property finds or creates it,
 * and its methods show or hide the banner, interstitial and rewarded video through Tapdaq's
 * AdManager. A PlayerPrefs "removead" value of 1 suppresses banners and interstitials but not
 * rewarded video.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using Sdkbox;



public class S_Ads : MonoBehaviour  {

	public static S_Ads _instance = null;
	bool instantiated=false;

	/// <summary>
	/// Resolves the singleton lazily, so callers can use it before any S_Ads exists in the scene; a
	/// created object is kept across scene loads.
	/// </summary>
	public static S_Ads instance
	{
		get
		{
			if (_instance == null)
			{

				_instance =  FindObjectOfType(typeof(S_Ads)) as S_Ads;

				if (_instance == null) 
				{
					var obj = new GameObject("S_Ads");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent<S_Ads>();
				} 

			}
			return _instance;
		}

	}

	void Awake() 
	{
		if (_instance == null)
		{
			_instance = gameObject.GetComponent<S_Ads>();
			DontDestroyOnLoad(this);

		}
		else if (this != _instance)
		{

			// Destroy other instances 
			Destroy(gameObject);

		}
	}
	public void ShowBannerAd()
	{
		if(PlayerPrefs.GetInt("removead")==1)
			return;
		
		// The side comes from S_AdsSetting's static position, which defaults to Top even before
		// that component's Start runs.
		if (S_AdsSetting.GetBannerPosition () == "Top") 
		{
			print ("===top"+S_AdsSetting.GetBannerPosition ());
			Tapdaq.AdManager.ShowBanner(Tapdaq.TDBannerPosition.TOP);
		} 
		else if (S_AdsSetting.GetBannerPosition () == "Bottom") 
		{
			Tapdaq.AdManager.ShowBanner(Tapdaq.TDBannerPosition.BOTTOM);
			print ("===bottom");
		}
	}

	public void HideBannerAd()
	{
		Tapdaq.AdManager.HideBanner();
	}

	public void Showinterstitial()
	{
		if(PlayerPrefs.GetInt("removead")==1)
			return;

		// Falls back to a non-rewarded video when no interstitial is loaded; if neither is ready,
		// nothing is shown.
		if (Tapdaq.AdManager.IsInterstitialReady ("default")) 
		{
			Tapdaq.AdManager.ShowInterstitial ("default");
		}
		else if(Tapdaq.AdManager.IsVideoReady("default"))
		{
			Tapdaq.AdManager.ShowVideo ("default");
		}
	}

	/// <summary>
	/// Returns whether a rewarded video was started; the reward itself arrives later through
	/// S_AdsSetting.OnRewardVideoValidated.
	/// </summary>
	public bool ShowRewardedVideo()
	{
		if (Tapdaq.AdManager.IsRewardedVideoReady ("default")) 
		{
			Tapdaq.AdManager.ShowRewardVideo ("default");
			return true;
		} 
		return false;
	}
}
