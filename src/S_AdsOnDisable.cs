/*
 * Runs ad actions when its GameObject is disabled. It shows an interstitial when Select_Ad is
 * Show, and shows or hides the banner according to Select_Banner. Everything is skipped once the
 * removead preference is 1.
 */
using UnityEngine;

public class S_AdsOnDisable : MonoBehaviour 
{

	public Interstitial_Ads Select_Ad = Interstitial_Ads.Nill;
	public Banner_Ad Select_Banner = Banner_Ad.Nill;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	//For Interstitial Ads
	private void OnDisable()
	{
		if(PlayerPrefs.GetInt("removead")==1)
			return;
		
		if (Select_Ad == Interstitial_Ads.Show) 
		{
			S_Ads.instance.Showinterstitial();
		}
		// Nill leaves the banner untouched; the banner choice is independent of the interstitial
		// one.
		if (Select_Banner == Banner_Ad.Show) 
		{
			S_Ads.instance.ShowBannerAd();
		} 
		else if (Select_Banner == Banner_Ad.Hide) 
		{
			S_Ads.instance.HideBannerAd();	
		}

	}



	public enum Interstitial_Ads
	{
		Nill,Show
	}
	public enum Banner_Ad
	{
		Nill,Show,Hide
	}
}
