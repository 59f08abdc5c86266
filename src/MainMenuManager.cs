/*
 * Runs the main menu: it restores the saved music, sound and quality choices and the
 * unlocked-level bar, then handles button clicks. Music and sound are stored in PlayerPrefs, and
 * each pair of buttons shows the entry at index value % 2. A stored music value of 1 turns off the
 * camera's AudioSource, and it also silences the click sounds. Most buttons play a click and then
 * act after a short Invoke delay. The settings panel maps the quality slider to three quality
 * levels, applied live in Update while the panel is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public GameObject[] musicBtn;
    public GameObject[] soundBtn;
    public GameObject Background;
    public AudioClip ButtonSound;
    public AudioClip dialogeSound;
    public GameObject loading;
    public GameObject Dialoges;
    public GameObject topBar;
    public GameObject noVideoDialoge;
    public Slider qualitySlider;

    private bool Filler = false;
    private bool checkQuality;
    int q;
    float quality;


    int soundToggleCount = 0;
    int musicToggleCount = 0;

    int a = 1;
    int unlockedLevels;

    void Start()
    {
        // A stored 0 shows button 0 and hides button 1. A stored 1 does the reverse.
        musicBtn[PlayerPrefs.GetInt("music") % 2].SetActive(true);
        musicBtn[(PlayerPrefs.GetInt("music") + 1) % 2].SetActive(false);

        soundBtn[PlayerPrefs.GetInt("sound") % 2].SetActive(true);
        soundBtn[(PlayerPrefs.GetInt("sound") + 1) % 2].SetActive(false);

        // The counters start at the stored value so the first toggle flips from the saved state.
        // With a stored 1, soundOnOff hides button 1, shows button 0 and saves 0.
        soundToggleCount = PlayerPrefs.GetInt("sound") % 2;
        musicToggleCount = PlayerPrefs.GetInt("music") % 2;

        quality = PlayerPrefs.GetFloat("quality");
        qualitySlider.value = quality;

        unlockedLevels = PlayerPrefs.GetInt("UnlockedLevels");
        // Same formula as the in-level bar: with 9 unlocked the fill is 10 / 20 = 0.5 and the
        // label reads 10/20. A value of 19 wraps to 0, which the check below sets to full.
        topBar.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = ((unlockedLevels + 1) % 20) / 20f;
        topBar.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Text>().text = (unlockedLevels + 1) + "/" + 20;
        if (unlockedLevels == 19)
        {
            topBar.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 1;
        }
        a = 1;
        // Resets time in case the menu loads while paused, since the Invoke delays below run on
        // scaled time and would not fire at 0.
        Time.timeScale = 1;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Filler = false;
        if (PlayerPrefs.GetInt("music") == 1)
            Camera.main.GetComponent<AudioSource>().enabled = false;
    }

    void Update()
    {
        // a is set to 1 in Start and in OnNo, so Escape opens the exit dialog once until No is
        // clicked.
        if (Input.GetKey(KeyCode.Escape) == true && a == 1)
        {
            OnExit(true);
            a = 2;
        }

        // Find returns only active objects, so the slider sets quality each frame only while the
        // Setting panel is shown.
        if (GameObject.Find("Setting") != null)
        {
            // Values up to 0.3 give quality 0, values above 0.3 and below 0.7 give 2, and values
            // from 0.7 give 4; for example, 0.6 gives 2.
            if (qualitySlider.value >= 0 && qualitySlider.value <= 0.3f)
            {
                QualitySettings.SetQualityLevel(0);
            }
            if ((qualitySlider.value > 0.3f && qualitySlider.value <= 0.5f) || (qualitySlider.value >= 0.5f && qualitySlider.value < 0.7f))
            {
                QualitySettings.SetQualityLevel(2);
            }
            if (qualitySlider.value >= 0.7f && qualitySlider.value <= 1)
            {
                QualitySettings.SetQualityLevel(4);
            }
        }
    }

    public void OnPlay()
    {
        if (PlayerPrefs.GetInt("music") != 1)
            Camera.main.GetComponent<AudioSource>().PlayOneShot(ButtonSound);

        // PlayDelay shows the loading screen after 0.5 s and loads SelectionMenu 2 s later, 2.5 s
        // after the click in all.
        Invoke("PlayDelay", 0.5f);
    }

    public void PlayDelay()
    {
        Filler = true;
        loading.SetActive(true);
        Invoke("NextSceneLoadDelay", 2f);
    }

    public void NextSceneLoadDelay()
    {
        // Loading by name needs a scene called SelectionMenu in the build.
        SceneManager.LoadScene("SelectionMenu");
    }

    public void OnMoreApps()
    {

        if (PlayerPrefs.GetInt("music") != 1)
            Camera.main.GetComponent<AudioSource>().PlayOneShot(ButtonSound);

        // The store page opens 0.3 s after the click, which leaves time for the click sound.
        Invoke("MoreAppsDelay", 0.3f);
    }

    public void MoreAppsDelay()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Developer");

    }

    public void OnRateUs()
    {
        if (PlayerPrefs.GetInt("music") != 1)
            Camera.main.GetComponent<AudioSource>().PlayOneShot(ButtonSound);

        // The same 0.3 s delay as OnMoreApps, then a fixed store page opens.
        Invoke("RateUsDelay", 0.3f);
    }
    public void RateUsDelay()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");

    }

    /// <summary>
    /// timeScale is set to 0 only after one second, so the dialog sound and opening can run first.
    /// OnYes and OnNo set it back to 1, and OnNo cancels it if it hasn't run yet.
    /// </summary>
    public void OnExit(bool value)
    {
        Dialoges.SetActive(value);
        Dialoges.transform.Find("Exit").gameObject.SetActive(value);

        if (PlayerPrefs.GetInt("music") != 1)
            Camera.main.GetComponent<AudioSource>().PlayOneShot(dialogeSound);
        Invoke("delayForTimeScale", 1f);
    }

    void delayForTimeScale()
    {
        Time.timeScale = 0;
    }

    public void OnYes()
    {
        Time.timeScale = 1;
        Application.Quit();
    }

    public void OnNo()
    {
        CancelInvoke("delayForTimeScale");
        Time.timeScale = 1;
        a = 1;
        // Hides the panel and its Exit child 0.3 s after the click.
        Invoke("ExitDialogueDefaultDelay", 0.3f);
    }

    public void ExitDialogueDefaultDelay()
    {
        Dialoges.SetActive(false);
        Dialoges.transform.Find("Exit").gameObject.SetActive(false);
    }

    public void OnSetting(bool value)
    {
        Dialoges.SetActive(value);
        Dialoges.transform.Find("Setting").gameObject.SetActive(value);

        // Snaps the slider to one of three stops, 0, 0.5 or 0.9; for example, 0.75 becomes 0.9
        // with quality 4. The checks run in order on the value already snapped, and each stop
        // matches only its own range, so every call ends on exactly one stop.
        if (qualitySlider.value >= 0 && qualitySlider.value <= 0.3f)
        {
            qualitySlider.value = 0f;
            QualitySettings.SetQualityLevel(0);
        }
        if ((qualitySlider.value > 0.3f && qualitySlider.value <= 0.5f) || (qualitySlider.value >= 0.5f && qualitySlider.value < 0.7f))
        {
            qualitySlider.value = 0.5f;
            QualitySettings.SetQualityLevel(2);
        }
        if (qualitySlider.value >= 0.7f && qualitySlider.value <= 1)
        {
            qualitySlider.value = 0.9f;
            QualitySettings.SetQualityLevel(4);
        }
        print(quality + "  " + qualitySlider.value);

        // The snapped value is saved on every call, whether the panel opens or closes, and Start
        // reads it back next time.
        PlayerPrefs.SetFloat("quality", qualitySlider.value);
        quality = PlayerPrefs.GetFloat("quality");
        qualitySlider.value = quality;
    }

    /// <summary>
    /// Each call flips the stored flag and swaps which button of the pair is shown. Only the parity
    /// of soundToggleCount and musicToggleCount matters.
    /// </summary>
    public void soundOnOff()
    {
        soundBtn[soundToggleCount % 2].SetActive(false);
        soundBtn[(soundToggleCount + 1) % 2].SetActive(true);
        PlayerPrefs.SetInt("sound", (soundToggleCount + 1) % 2);
        soundToggleCount++;
    }

    public void musicOnOff()
    {
        musicBtn[musicToggleCount % 2].SetActive(false);
        musicBtn[(musicToggleCount + 1) % 2].SetActive(true);
        PlayerPrefs.SetInt("music", (musicToggleCount + 1) % 2);
        musicToggleCount++;
        // A music value of 1 means off: the camera's AudioSource is disabled, and it is enabled
        // again on 0.
        if (PlayerPrefs.GetInt("music") == 1)
            Camera.main.GetComponent<AudioSource>().enabled = false;
        else
            Camera.main.GetComponent<AudioSource>().enabled = true;
    }
}
