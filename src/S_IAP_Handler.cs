/*
 * Bridges Sdkbox IAP to game state. Start looks up the IAP component in the scene. The public
 * methods forward fetch, buy, refresh and restore requests to it, and do nothing if no component
 * was found. The on... methods receive product results. A successful or restored "removead" hides
 * the banner and stores removead=1, and "unlockall" stores unlockall=10; each also hides its own
 * button.
 */
using UnityEngine;

public class S_IAP_Handler : MonoBehaviour {

	public GameObject RemoveAd_Button;
	public GameObject UnlockLevels_Button;
	Sdkbox.IAP _iap;
	// Use this for initialization
	void Start () 
	{
		_iap = FindObjectOfType<Sdkbox.IAP>();
		if ( _iap == null )
		{
			Debug.Log( "Failed to find IAP instance" );
		}
		// Hides the purchase button at start for users who already own ad removal.
		if (PlayerPrefs.GetInt ("removead") == 1 && RemoveAd_Button!=null) 
		{
			RemoveAd_Button.SetActive (false);
		}
	}

	public void getProducts()
	{
		if ( _iap != null )
		{
			Debug.Log( "About to getProducts, will trigger onProductRequestSuccess event" );
			_iap.getProducts();
		}
	}

	public void OnPurchase(string item)
	{
		Debug.Log ("called");
		if (_iap != null) {
			_iap.BuyProduct(item);
		}
	}

	public void Refresh()
	{
		if (_iap != null) {
			_iap.refresh();
		}
	}

	public void OnRestore()
	{
		if (_iap != null) {
			_iap.restore();
		}
	}

	public void onInitialized( bool status )
	{
		Debug.Log("Init " + status);
	}

	/// <summary>
	/// The banner is hidden here because ShowBannerAd checks removead only before showing, not for
	/// a banner that is already visible.
	/// </summary>
	void OnAdRemove()
	{
		S_Ads.instance.HideBannerAd();
		PlayerPrefs.SetInt ("removead",1);
		if (RemoveAd_Button != null) 
		{
			RemoveAd_Button.SetActive (false);
		}
	}

	void UnlockAllLevels()
	{
		PlayerPrefs.SetInt ("unlockall",10);
		if (UnlockLevels_Button != null) 
		{
			UnlockLevels_Button.SetActive (false);
		}
	}

	public void onSuccess(Sdkbox.Product P_name)
	{
		// offerone and offertwo are accepted but change nothing, and unknown names fall through
		// silently.
		switch (P_name.name.ToString()) 
		{
		case "removead":
			OnAdRemove ();
			break;
		case "unlockall":
			UnlockAllLevels ();
			break;
		case "offerone":
			break;
		case "offertwo":
			break;
		}
	}


	public void onFailure(Sdkbox.Product product, string message)
	{
		Debug.Log("onFailure " + message);
	}


	public void onCanceled(Sdkbox.Product product)
	{
		Debug.Log("onCanceled product: " + product.name );
	}


	public void onRestoredCallback(Sdkbox.Product P_name)
	{
		// A restore replays the same grants as a purchase, so both entitlements are re-applied.
		switch (P_name.name.ToString()) 
		{
		case "removead":
			OnAdRemove ();
			break;
		case "unlockall":
			UnlockAllLevels ();
			break;
		}
	}

	public void onProductRequestSuccess(Sdkbox.Product[] products)
		{
		foreach (var p in products) {
			Debug.Log ("Product: " + p.name + " price: " + p.price);
		}
		}

		public void onProductRequestFailure(string message)
		{
		Debug.Log("onProductRequestFailure: " + message);
		}

		public void onRestoreComplete(string message)
		{
		Debug.Log("onRestoreComplete: " + message);
		}
}
