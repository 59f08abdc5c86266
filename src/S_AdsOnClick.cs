/*
 * Parameterised button handlers that forward ad requests to the S_Ads singleton, load a scene by
 * build index, wipe every PlayerPrefs key (including removead and progress) or open a URL.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_AdsOnClick : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void ShowInterstitialAd()
	{
		S_Ads.instance.Showinterstitial();
	}
	public void ShowBannerAd()
	{
		S_Ads.instance.ShowBannerAd();
	}

	public void loadScene(int no)
	{
		SceneManager.LoadScene (no);
	}

	public void ClearPlayPref()
	{
		PlayerPrefs.DeleteAll ();
	}
	public void OpenURL(string url)
	{
		Application.OpenURL (url);
	}
}
