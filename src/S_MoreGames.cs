/*
 * Shows a cross-promotion button fed by a remote campaign. Start hides the button and fetches JSON
 * keyed by user ID, bundle identifier and platform, which is parsed into RootObject. If the JSON
 * has an icon, the icon is downloaded, turned into the button's sprite, and the button is shown.
 * Impression and click requests are sent to the tracking endpoints with the stored campaign id,
 * and a click opens the campaign link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.UI;


	
public class S_MoreGames : MonoBehaviour 
{
	Texture2D downloadedImage;
	public Button Promotion_Button;
	private string campaignid;
	private string gameLink;


	string Platform="android";
	string UserId = "YOUR_USER_ID";
	string url = "http://promo.example/urlmanager/public/get-campaign/";
	string imp = "http://promo.example/urlmanager/public/campaigns-promo/";
	string click = "http://promo.example/urlmanager/public/campaigns-promo/";

		[System.Serializable]
		public class RootObject
		{
			public int campaign_id;
			public string url;
			public string icon;
			public int status;
			public string message;
		}




	// Use this for initialization
	void Start () 
	{
		Promotion_Button.gameObject.SetActive (false);
		StartCoroutine (FetchJson ());
	}

	IEnumerator FetchJson () 
	{
		string bundleId = Application.identifier;
		// The request path is base, UserId, bundle identifier and platform joined by slashes, so
		// it ends in /YOUR_USER_ID/<bundle id>/android.
		string url_ = url+UserId+"/"+ bundleId+"/"+ Platform;
		WWW www = new WWW (url_);

		yield return www;

		if (www.error == null) {
			DeserializeJson (www.text);
		} else {
			print ("ERROR: " + www.error);
		}
	}


	void DeserializeJson(string dataAsJson) 
	{
			S_MoreGames.RootObject json= JsonUtility.FromJson<S_MoreGames.RootObject>(dataAsJson);
			campaignid = json.campaign_id.ToString ();
			// A missing icon leaves the button hidden and gameLink unset, and the server's message
			// is printed instead.
			if (json.icon == null) 
			{
			print ("ERROR, in fetching icon" + json.message);
			} 
			else 
			{
				StartCoroutine (DownloadImageFromServer (json.icon));
				gameLink = json.url;
			}
	}

	public IEnumerator DownloadImageFromServer(string downloadUrl) 
	{
		WWW www = new WWW(downloadUrl);
		yield return www;

		if (www.error == null)
		{ 
			downloadedImage = new Texture2D(512, 512);
			www.LoadImageIntoTexture(downloadedImage);

			// The pivot (1,1) places the sprite's pivot at its top-right corner.
			Sprite newsprite = Sprite.Create(downloadedImage, new Rect(0, 0, 512, 512),new Vector2(1.0f,1.0f));
			Promotion_Button.image.sprite = newsprite;

			// The listener is attached only once the icon has loaded; by then DeserializeJson has
			// already stored gameLink.
			Promotion_Button.onClick.AddListener(OnButtonClink);
			Promotion_Button.gameObject.SetActive (true);

			string impUrl = imp+campaignid+"/impression";
			WWW impressionUrl = new WWW (impUrl);

		}

		else
		{
			print ("ERROR icon : " + www.error);
		}

	}

	public void OnButtonClink()
	{
		Application.OpenURL (gameLink);
		// The click path is the tracking base, campaign id and /click, built like the /impression
		// request.
		string clickUrl = click+campaignid+"/click";
		WWW clickurl = new WWW (clickUrl);
	}

}
