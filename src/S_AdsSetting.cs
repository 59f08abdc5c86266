/*
 * Configures the Tapdaq ads SDK and relays its events. OnEnable runs once per process, guarded by
 * a static flag; it writes the Android app ID and client key into TDSettings and subscribes the
 * event handlers. Start then calls AdManager.Init once and keeps the object across scenes. When
 * the config loads, ads are requested, and validated rewards go to the static reward_obj. The
 * Inspector banner position is copied into a static field so S_Ads can read it without a
 * reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Tapdaq;

[RequireComponent(typeof(Sdkbox.IAP))]
public class S_AdsSetting : MonoBehaviour {

	private static bool init = false;
	private static bool Setting_Instant;
	public static S_Rewardedvideo reward_obj=null;
	private static bool Is_R_VideoAvailable;

	[SerializeField]
	public enum Banner_Pos
	{
		Top,
		Bottom
	}

	public Banner_Pos Banner_Position=Banner_Pos.Top;
	private static Banner_Pos Ban_Pos;
	public string App_ID = "YOUR_TAPDAQ_APP_ID";
	public string Client_Key= "YOUR_TAPDAQ_CLIENT_KEY";


	// Use this for initialization
	void Start () 
	{
		// Every instance's Start overwrites the shared position, so the last one to start wins.
		Ban_Pos = Banner_Position;

		if (!Setting_Instant) 
		{
			print ("ads init");
			Tapdaq.AdManager.Init();
			Setting_Instant = true;
			DontDestroyOnLoad (this);
		}
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start, so the handlers are attached before Init runs. The
		// static flag stops later copies from adding duplicate handlers.
		if (!init)
		{
			init = true;
			Tapdaq.TDSettings.getInstance().android_applicationID = App_ID;
				Tapdaq.TDSettings.getInstance().android_clientKey = Client_Key;
				Tapdaq.TDSettings.getInstance().autoReloadAds = true;	
				Tapdaq.TDCallbacks.TapdaqConfigLoaded += OnTapdaqConfigLoaded;
				Tapdaq.TDCallbacks.AdAvailable += OnAdAvailable;
				 Tapdaq.TDCallbacks.TapdaqConfigFailedToLoad += OnTapdaqConfigFailToLoad;
				 Tapdaq.TDCallbacks.RewardVideoValidated += OnRewardVideoValidated;
		}
	}
		
	void OnApplicationPause(bool pauseStatus)
	{
		Tapdaq.AdManager.OnApplicationPause(pauseStatus);
	}

	#region Tapdaq_events
	private void OnTapdaqConfigLoaded()
	{
		// Interstitial, video and banner are requested only for users without removead; rewarded
		// video is loaded in either case.
		if (PlayerPrefs.GetInt ("removead") != 1) 
		{
			Tapdaq.AdManager.LoadInterstitial ("default");
			Tapdaq.AdManager.LoadVideo ("default");
			Tapdaq.AdManager.RequestBanner (Tapdaq.TDMBannerSize.BANNER);
		}
		Tapdaq.AdManager.LoadRewardedVideo ("default");
	}

	public static string GetBannerPosition()
	{			
		print (Ban_Pos + ".....");
		if (Ban_Pos == Banner_Pos.Top) 
		{
			return "Top";
		} 
		else if(Ban_Pos == Banner_Pos.Bottom)
		{
			return "Bottom";
		}

		return string.Empty;
	}

	void OnAdAvailable(TDAdEvent e)
	{
		print ("ad ready"+e.adType+": "+e.tag == "ḿain_menu");
		if(e.adType=="REWARD_AD")
		{ 
			Is_R_VideoAvailable = true;
		}
	}

	void OnTapdaqConfigFailToLoad(TDAdError error)
	{
		print ("failed to init" + error.message);
	}

	void OnRewardVideoValidated(TDVideoReward videoReward)
	{
		if (videoReward.RewardValid) 
		{
			// A valid reward is dropped if no S_Rewardedvideo has placed itself in reward_obj.
			if (S_AdsSetting.reward_obj != null) 
			{
				S_AdsSetting.reward_obj.RewardSuccess ();
			}
		} 
	}

    #endregion
}
