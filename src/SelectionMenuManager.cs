/*
 * Drives the level selection menu. Start restores the sound and music toggles and the quality
 * slider from PlayerPrefs, unlocks the first UnlockedLevels+1 of 20 level buttons, marks the next
 * one with its "wv" child and fills the progress bar. Picking a level stores LevelNo and loads
 * GamePlay after short Invoke delays behind a loading dialogue; Back loads MainMenu the same way.
 * Arrow buttons slide pages of SecreenList with the Move coroutine, and the static SecreenCount
 * tracks the current page. A music value of 1 means muted: it disables the camera AudioSource and
 * also suppresses button clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class SelectionMenuManager : MonoBehaviour {

	[HideInInspector]
	public static int	SecreenCount=0;
	[HideInInspector]
	public static int	SecreenAnimCount;


	[HideInInspector]
	public RectTransform	objRectTransform;

	[HideInInspector]
	public GameObject	FirstScreen;
	[HideInInspector]
	public List<GameObject>	SecreenList = new List<GameObject>();
	public GameObject[]	musicBtn;
	public GameObject[]	soundBtn;
	public GameObject	LoadingDialogue;
	public GameObject[]	levels;
	public AudioClip	ButtonSound;
	bool	Filler;
	public GameObject settingDialoge;
	public GameObject topBar;
	public GameObject noVideoDialoge;

	public static SelectionMenuManager select ;

	/// <summary>
	/// Finds or creates the manager; unlike S_Ads, a created object is not kept across scene loads.
	/// </summary>
	public static SelectionMenuManager instance
	{
		get
		{
			if (select == null)
			{

				select =  FindObjectOfType(typeof(SelectionMenuManager)) as SelectionMenuManager;

				if (select == null) 
				{
					var obj = new GameObject("SelectionMenuManager");
					select = obj.AddComponent<SelectionMenuManager>();
				} 

			}
			return select;
		}

	}

	void Awake() 
	{
		// The first instance claims the static slot, and later ones destroy their whole
		// GameObject. After a reload the slot may hold a destroyed object, which Unity's == null
		// check treats as null, so the new instance takes over.
		if (select == null)
		{
			select = gameObject.GetComponent<SelectionMenuManager>();
		}
		else if (this != select)
		{

			// Destroy other instances 
			Destroy(gameObject);

		}

	}

	/// <summary>
	/// a lets Escape trigger OnBack only once per scene load; Start resets it to 1.
	/// </summary>
	int a=1;
	public Slider qualitySlider;
	float quality;
	int count;
	int soundToggleCount;
	int musicToggleCount;

	void Start()
	{



		// The stored value's parity picks the visible button: music 1 shows musicBtn[1] and hides
		// musicBtn[0], so each array needs two entries.
		musicBtn[PlayerPrefs.GetInt("music")%2].SetActive(true);
		musicBtn[(PlayerPrefs.GetInt("music")+1)%2].SetActive(false);

		soundBtn[PlayerPrefs.GetInt("sound")%2].SetActive(true);
		soundBtn[(PlayerPrefs.GetInt("sound")+1)%2].SetActive(false);
		// The toggle counters start from the stored parity, so the next press flips it.
		soundToggleCount = PlayerPrefs.GetInt("sound")%2;
		musicToggleCount = PlayerPrefs.GetInt("music")%2;

		quality = PlayerPrefs.GetFloat("quality");
		qualitySlider.value = quality;

		a = 1;
		Time.timeScale = 1;
		SecreenCount = 0;

		// UnlockedLevels is the zero-based index of the highest unlocked level; it is capped at 19
		// to match 20 buttons, so levels needs at least 20 entries.
		int UnLockLevel = PlayerPrefs.GetInt("UnlockedLevels");

		int LvNo = PlayerPrefs.GetInt ("LevelNo");


		if (UnLockLevel == 0) 
		{
			UnLockLevel = 0;
			PlayerPrefs.SetInt ("UnlockedLevels", 0);

		}

		if (UnLockLevel >= 19) 
		{
			UnLockLevel = 19;
			PlayerPrefs.SetInt ("UnlockedLevels", 19);
		}


		// Unlocks indices 0 through UnLockLevel inclusive; for example, UnlockedLevels 3 opens
		// four levels and puts the "wv" marker on level 4.
		for (int i = 0; i <= UnLockLevel; i++) 
		{
			levels [i].transform.Find ("Lock").gameObject.SetActive (false);
			levels [i].transform.Find ("wv").gameObject.SetActive (false);
		}

		if (UnLockLevel < 19) 
		{
			levels [UnLockLevel + 1].transform.Find ("wv").gameObject.SetActive (true);
		}

		// Fill is unlocked count over 20, but at 19 the modulo gives 20 % 20 = 0, hence the
		// override to 1 below.
		topBar.transform.GetChild (0).gameObject.GetComponent<Image> ().fillAmount = ((UnLockLevel+ 1)%20)/20.0f;

		if (UnLockLevel == 19) 
		{
			topBar.transform.GetChild (0).gameObject.GetComponent<Image> ().fillAmount = 1.0f;
		}
		 
		topBar.transform.GetChild (0).transform.GetChild (0).gameObject.GetComponent<Text> ().text = ((UnLockLevel + 1).ToString() + "/20");

		if (PlayerPrefs.GetInt ("music") == 1) 
		{
			Camera.main.GetComponent<AudioSource> ().enabled = false;
		}
			
	}

	void Update()
	{
		// GetKey stays true on every frame the key is held, so the a flag stops OnBack being
		// queued repeatedly.
		if (Input.GetKey (KeyCode.Escape)&&a==1)
		{
			OnBack ();
			a = 2;
		}

		// The quality level follows the slider live only while an object named Setting exists: up
		// to 0.3 gives level 0, above 0.3 and below 0.7 gives 2, and 0.7 to 1 gives 4.
		if (GameObject.Find ("Setting") != null) 
		{
			if (qualitySlider.value >= 0 && qualitySlider.value <= 0.3f) 
			{
				QualitySettings.SetQualityLevel (0);
			}
			if ((qualitySlider.value > 0.3f && qualitySlider.value <= 0.5f) || (qualitySlider.value >= 0.5f && qualitySlider.value < 0.7f)) 
			{
				QualitySettings.SetQualityLevel (2);
			}
			if (qualitySlider.value >= 0.7f && qualitySlider.value <= 1) 
			{
				QualitySettings.SetQualityLevel (4);
			}
		}
	}

	/// <summary>
	/// Shows the loading dialogue; MainMenu then loads after the chained Invoke delays of 0.3 s and
	/// 2 s.
	/// </summary>
	public void OnBack()
	{
		if (PlayerPrefs.GetInt ("music") != 1) 
		{
			Camera.main.GetComponent<AudioSource> ().PlayOneShot (ButtonSound);
		}
		LoadingDialogue.SetActive (true);
		Filler = true;
		Invoke ("OnBackDelay", 0.3f);

	}

	public void OnBackDelay()
	{
		Invoke ("LoadDelay", 2f);
	}
	public void LoadDelay (){
		
		SceneManager.LoadScene("MainMenu");

	}

	public void OnLevelPlayDelay()
	{
		LoadingDialogue.SetActive (true);
		Filler = true;
		Invoke ("LoadSceneDelay", 1f);
	}
	public void LoadSceneDelay ()
	{
		SceneManager.LoadScene("GamePlay");

	}



	/// <summary>
	/// Stores the chosen level under LevelNo before the delayed GamePlay load.
	/// </summary>
	public void SelectLevel(int level)
	{
		print (level);
		if (PlayerPrefs.GetInt ("music") != 1) 
		{
			Camera.main.GetComponent<AudioSource> ().PlayOneShot (ButtonSound);
		}
		PlayerPrefs.SetInt ("LevelNo",level);
		OnNext ();
	}

	public void OnNext()
	{
		if (PlayerPrefs.GetInt ("music") != 1) 
		{
			Camera.main.GetComponent<AudioSource> ().PlayOneShot (ButtonSound);
		}
		// GamePlay loads about 1.3 s after the press: 0.3 s here and 1 s in OnLevelPlayDelay.
		Invoke ("OnLevelPlayDelay", 0.3f);
	}

	/// <summary>
	/// Unlocks one more level as a reward. From 5 it stores 6, opens button 6 and marks button 7
	/// with "wv"; at 19 nothing changes.
	/// </summary>
	public void OnVideoReward()
	{
		int UnLockLevel = PlayerPrefs.GetInt ("UnlockedLevels");

		if (UnLockLevel < 19) 
		{
			UnLockLevel = UnLockLevel + 1;
			levels [UnLockLevel].transform.Find ("Lock").gameObject.SetActive (false);
			levels [UnLockLevel].transform.Find ("wv").gameObject.SetActive (false);
			PlayerPrefs.SetInt ("UnlockedLevels",UnLockLevel);
			int goTo=UnLockLevel + 1;
			if (goTo <= 19) 
			{
				levels [goTo].transform.Find ("wv").gameObject.SetActive (true);
			}
		}
	}

	public void OnOkNoReward()
	{
		noVideoDialoge.SetActive (false);
	}



	/// <summary>
	/// Snaps the slider to 0, 0.5 or 0.9 using the same bands as Update, applies the matching
	/// quality level and saves the value under quality.
	/// </summary>
	public void OnSetting(bool value)
	{
		settingDialoge.SetActive (value);
		if (qualitySlider.value >= 0 && qualitySlider.value <= 0.3f) 
		{
			qualitySlider.value = 0;
			QualitySettings.SetQualityLevel (0);
		}
		if ((qualitySlider.value > 0.3f && qualitySlider.value <= 0.5f) || (qualitySlider.value >= 0.5f && qualitySlider.value < 0.7f)) 
		{
			qualitySlider.value = 0.5f;
			QualitySettings.SetQualityLevel (2);
		}
		if (qualitySlider.value >= 0.7f && qualitySlider.value <= 1) 
		{
			qualitySlider.value = 0.9f;
			QualitySettings.SetQualityLevel (4);
		}
		 

		print (quality + "  " + qualitySlider.value);
		PlayerPrefs.SetFloat ("quality", qualitySlider.value);

		quality = PlayerPrefs.GetFloat ("quality");
		qualitySlider.value = quality;
	}

	/// <summary>
	/// The left arrow slides page SecreenCount-1 in to x -110 and pushes the current page out to x
	/// 1766. The right arrow mirrors this and sends the old page to x -2000. Pages are activated
	/// before sliding and are not deactivated here.
	/// </summary>
	public void OnLeftArrowClick(){
		if (SecreenCount > 0) {
			SecreenCount--;
			SecreenList [SecreenCount].SetActive (true);
			objRectTransform = SecreenList [SecreenCount].gameObject.GetComponent<RectTransform>();
			StartCoroutine (Move (objRectTransform, objRectTransform.anchoredPosition, new Vector2 (-110, 0), 0.5f));
			objRectTransform = SecreenList [SecreenCount+1].gameObject.GetComponent<RectTransform>();
			StartCoroutine (Move (objRectTransform, objRectTransform.anchoredPosition, new Vector2 (1766, 0), 0.5f));

		}
	}

	public void OnRightArrowClick(){
		if (SecreenCount < (SecreenList.Count-1)) {
			SecreenCount++;
			SecreenList [SecreenCount].SetActive (true);
			objRectTransform = SecreenList [SecreenCount].gameObject.GetComponent<RectTransform>();
			StartCoroutine (Move (objRectTransform, objRectTransform.anchoredPosition, new Vector2 (-110, 0), 0.5f));
			objRectTransform = SecreenList [SecreenCount-1].gameObject.GetComponent<RectTransform>();
			StartCoroutine (Move (objRectTransform, objRectTransform.anchoredPosition, new Vector2 (-2000, 0), 0.5f));

		}

	}

	/// <summary>
	/// Interpolates only x over duration seconds of frame time while keeping the current y, then
	/// snaps to newValue, so y jumps to newValue.y at the end; 0.5 s at 60 fps takes about 30
	/// frames.
	/// </summary>
	public IEnumerator Move(RectTransform obj, Vector2 oldValue, Vector2 newValue,  float duration)
	{
		float xVal = 0;
		float yVal = 0;

		float oldXValue = oldValue.x;
		float newXValue = newValue.x;

		float oldYVal = oldValue.y;
		float newYVal = newValue.y;


		for(float t = 0; t < duration; t += Time.deltaTime)
		{
			xVal = Mathf.Lerp (oldXValue, newXValue, t / duration);
			yVal = Mathf.Lerp (oldYVal, newYVal, t / duration);

			obj.anchoredPosition = new Vector2 (xVal,obj.anchoredPosition.y);
			yield return null; 
		}

		obj.anchoredPosition = newValue;
	}

	/// <summary>
	/// Stores (count+1) % 2 and then advances the counter; for example, count 0 stores sound 1 and
	/// shows soundBtn[1].
	/// </summary>
	public void soundOnOff()
	{
		soundBtn [soundToggleCount % 2].SetActive (false);
		soundBtn [(soundToggleCount + 1) % 2].SetActive (true);
		PlayerPrefs.SetInt ("sound", (soundToggleCount + 1) % 2);
		soundToggleCount++;
	}

	/// <summary>
	/// Flips music the same way as sound, then disables the camera AudioSource for 1 and enables it
	/// for 0.
	/// </summary>
	public void musicOnOff()
	{
		musicBtn [musicToggleCount % 2].SetActive (false);
		musicBtn [(musicToggleCount + 1) % 2].SetActive (true);
		PlayerPrefs.SetInt ("music", (musicToggleCount + 1) % 2);
		musicToggleCount++;
		if (PlayerPrefs.GetInt ("music") == 1) 
		{
			Camera.main.GetComponent<AudioSource> ().enabled = false;
		} 
		else 
		{
			Camera.main.GetComponent<AudioSource> ().enabled = true;
		}
	}

	/// <summary>
	/// rateUs and moreGame both open the same store listing after the click sound.
	/// </summary>
	public void rateUs()
	{
		if (PlayerPrefs.GetInt ("music") != 1) 
		{
			Camera.main.GetComponent<AudioSource> ().PlayOneShot (ButtonSound);
		}
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.racinggame");
	}

	public void moreGame()
	{
		if (PlayerPrefs.GetInt ("music") != 1) 
		{
			Camera.main.GetComponent<AudioSource> ().PlayOneShot (ButtonSound);
		}
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.racinggame");
	}

}
