/*
 * Runs one gameplay scene: it pauses and resumes play through Time.timeScale, watches health, fuel
 * and the level timer each frame, and opens a revive dialog with a draining countdown when one of
 * them runs out. When the player accepts a revive, afterWatchVideo restores that value and reopens
 * all checks. If they decline, or the countdown empties, levelFailMethod shows the failure dialog.
 * The counter a lets only the first complete or fail dialog appear per scene load, and the static
 * health, fuel and obj fields let other scripts reach this state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for the singleton; Awake claims it for the first instance, and the instance
    /// getter fills it lazily.
    /// </summary>
    public static GameManager obj = null;
    public LevelManager lm;    
    /// <summary>
    /// Health runs 0 to 100 and feeds the bar as health / 100. Fuel starts at 270 and triggers the
    /// revive at 450 or more, so it is treated as a value that climbs.
    /// </summary>
    public static float health, fuel;
    private bool isFailed, isComplete, canRevive, ishealthCheck, isTimeCheck, isFuelCheck;
    public GameObject Dialoges, healthBar, timer, RCCCamera, RCCCanvas, fade, fadeRed, loading;
    public GameObject novidDialoge;
    public AudioClip ButtonSound, DialogeSound;
    /// <summary>
    /// a stays 1 until a complete or fail dialog opens, and each of those bumps it; after that,
    /// further complete or fail calls do nothing until the scene reloads.
    /// </summary>
    private int level, unlockedLevels, a = 1;
    public Scrollbar gearBox;
    /// <summary>
    /// Sprites shown on the gear knob for gearBox values 0, 0.5 and 1 respectively.
    /// </summary>
    public Sprite d, n, r;
    public static int gear;
    public static GameManager instance
    {
        get
        {
            if (obj == null)
            {
                obj = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (obj == null)
                {
                    GameObject container = new GameObject("GameManager");
                    obj = container.AddComponent<GameManager>();
                }
            }
            return obj;
        }
    }
    /// <summary>
    /// Keeps the first GameManager as obj and destroys the whole GameObject of any later copy, so
    /// only one runs per scene.
    /// </summary>
    private void Awake()
    {
        if (obj == null)
        {
            obj = gameObject.GetComponent<GameManager>();
        }
        else if (this != obj)
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The scene starts frozen. onResume, onHome, onRestart and onNext are the calls here that
        // set the time scale back to 1.
        Time.timeScale = 0;
        isComplete = isFailed = ishealthCheck = isTimeCheck = isFuelCheck = false;
        canRevive = true;

        health = 100;
        fuel = 270;
        // Requires a CustomControls component on this GameObject; without it GetComponent returns
        // null and this line throws.
        CustomController(false);
        // LevelNo is zero-based: dialogs show level + 1, and index 19 is treated as the final
        // level.
        level = PlayerPrefs.GetInt("LevelNo");
        unlockedLevels = PlayerPrefs.GetInt("UnlockedLevels");
        a = 1;
        music = PlayerPrefs.GetInt("music");
        sound = PlayerPrefs.GetInt("sound");
    }
    AudioSource[] audioSources;
    int music, sound;
    int i;
    // Update is called once per frame
    void Update()
    {
        // Exact float compares: only a scrollbar value of exactly 0, 0.5 or 1 swaps the knob
        // sprite, and any value in between keeps the last one.
        if (gearBox.value == 0 && gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite != d) 
        {
            gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = d;
        }
        if (gearBox.value == 0.5f && gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite != n)
        {
            gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = n;
        }
        if (gearBox.value == 1f && gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite != r)
        {
            gearBox.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().sprite = r;
        }

        audioSources = GameObject.FindObjectsOfType<AudioSource>();
        if (sound == 1 && i<audioSources.Length)
        {
            i = 0;
            while (i < audioSources.Length)
            {
                audioSources[i].GetComponent<AudioSource>().clip = null;
                i++;
            }
        }


        // Refreshes the health bar every frame, so outside changes to the static health show
        // without a separate call.
        healthMethod();
        // Health, time and fuel share one revive: canRevive plus the three flags allow only the
        // first condition met to open the dialog, and the others stay blocked until a revive or
        // failure.
        if (health <= 0 && canRevive && !ishealthCheck && !isTimeCheck && !isFuelCheck)
        {
            canRevive = false;
            health = 0;
            watchVideoEnabler(true, "Health");
            timerRevive = true;
            ishealthCheck = true;
        }

        // Same gate as the health check, so a timer end that happens while a health revive is
        // pending is ignored until afterWatchVideo clears the flags.
        if (timer.GetComponent<timeReverse>().isEnd() && canRevive && !ishealthCheck && !isTimeCheck && !isFuelCheck)
        {
            canRevive = false;
            watchVideoEnabler(true, "Time");
            timerRevive = true;
            isTimeCheck = true;
        }

        // Clamps fuel to 450 so the stored value does not run past the threshold while the dialog
        // is open.
        if (fuel >= 450 && canRevive && !ishealthCheck && !isTimeCheck && !isFuelCheck)
        {
            canRevive = false;
            fuel = 450;
            watchVideoEnabler(true, "Fuel");
            timerRevive = true;
            isFuelCheck = true;
        }

        if(timerRevive)
        {
            // Drains the countdown by 0.007 for each 1/60 s of real time, so it empties in about
            // 2.4 s whatever the frame rate or time scale.
            Dialoges.transform.Find("WatchVideo").Find("filler").gameObject.GetComponent<Image>().fillAmount -= 0.007f * Time.unscaledDeltaTime * 60f;
        }

        // Image clamps fillAmount to 0..1, so the repeated subtraction lands on exactly 0 and this
        // equality test fires once the countdown empties.
        if(Dialoges.transform.Find("WatchVideo").Find("filler").gameObject.GetComponent<Image>().fillAmount == 0 && timerRevive)
        {
            timerRevive = false;
            Dialoges.SetActive(false);
            Dialoges.transform.Find("WatchVideo").gameObject.SetActive(false);
            levelFailMethod(true);
        }
    }


    /// <summary>
    /// Opens the revive dialog for type "Health", "Time" or "Fuel" with only that type's button; the
    /// children "now" + each type must exist under WatchVideo.
    /// </summary>
    void watchVideoEnabler(bool v, string type)
    {
        Dialoges.SetActive(v);
        Dialoges.transform.Find("WatchVideo").gameObject.SetActive(v);
        foreach (string t in new string[] { "Health", "Time", "Fuel" })
            Dialoges.transform.Find("WatchVideo").Find("now" + t).gameObject.SetActive(t == type);
        Dialoges.transform.Find("WatchVideo").Find("msg").gameObject.GetComponent<Text>().text = "Revive Your "+ type;
    }
    /// <summary>
    /// True while the revive countdown runs; the accept, decline and timeout paths each clear it.
    /// </summary>
    public static bool timerRevive;
    /// <summary>
    /// Expects lowercase "health", "time" or "fuel". Any other name only hides the dialog and
    /// refills the countdown, leaving timerRevive and the check flags set, so the countdown runs
    /// again unseen and then fails the level.
    /// </summary>
    public void afterWatchVideo(string name)
    {
        Dialoges.SetActive(false);
        Dialoges.transform.Find("WatchVideo").gameObject.SetActive(false);

        switch (name)
        {
            case "health":
                health = 100;
                healthMethod();
                timerRevive = false;
                canRevive = true;
                ishealthCheck = false;
                isFuelCheck = false;
                isTimeCheck = false;
                break;
            case "time":
                // The time case hands the current level index to lm.setTime, while health and fuel
                // are reset here directly.
                lm.setTime(level);
                timerRevive = false;
                canRevive = true;
                ishealthCheck = false;
                isFuelCheck = false;
                isTimeCheck = false;
                break;
            case "fuel":
                fuel = 270;
                timerRevive = false;
                canRevive = true;
                ishealthCheck = false;
                isFuelCheck = false;
                isTimeCheck = false;
                break;
        }
        // Refills the countdown so the next revive starts from a full 1.
        Dialoges.transform.Find("WatchVideo").Find("filler").gameObject.GetComponent<Image>().fillAmount = 1;

    }
    /// <summary>
    /// Declining skips the remaining countdown and fails at once; levelFailMethod still shows
    /// nothing if an end dialog already opened.
    /// </summary>
    public void onLaterVid()
    {
        timerRevive = false;
        Dialoges.SetActive(false);
        Dialoges.transform.Find("WatchVideo").gameObject.SetActive(false);
        levelFailMethod(true);
    }

    public void onNovidOk()
    {
        print("ara hy yahan");
        timerRevive = false;
        Dialoges.SetActive(false);
        Dialoges.transform.Find("WatchVideo").gameObject.SetActive(false);
        novidDialoge.SetActive(false);
        levelFailMethod(true);
    }
    /// <summary>
    /// Ignored while any revive check is pending, so a finish during an open revive dialog does not
    /// count, and ignored after any end dialog has opened.
    /// </summary>
    public void levelCompleteMethod(bool v)
    {

        if (!ishealthCheck && !isTimeCheck && !isFuelCheck && a == 1)
        {
            Time.timeScale = 1;
            if (PlayerPrefs.GetInt("music") == 1)
            {
                GetComponent<AudioSource>().PlayOneShot(DialogeSound);
            }
            Dialoges.SetActive(v);
            if (level == 19)
            {
                Dialoges.transform.Find("LevelCompleteFinal").gameObject.SetActive(v);
                Dialoges.transform.Find("LevelCompleteFinal").Find("t").Find("level").gameObject.GetComponent<Text>().text = "Level " + (level + 1) + ": Well Played";

            }
            else
            {
                Dialoges.transform.Find("LevelComplete").gameObject.SetActive(v);
                Dialoges.transform.Find("LevelComplete").Find("t").Find("level").gameObject.GetComponent<Text>().text = "Level " + (level + 1) + ": Well Played";
            }
            // Unlocks only when the player is on the highest unlocked level: with 4 unlocked,
            // finishing level 4 saves 5, replaying level 2 leaves 4, and level 19 never unlocks
            // further.
            if (unlockedLevels == level && level != 19)
            {
                PlayerPrefs.SetInt("UnlockedLevels", unlockedLevels + 1);
            }
            Time.timeScale = 0;
            a++;
        }


    }
    /// <summary>
    /// Unlike levelCompleteMethod, this does not look at the revive flags, only at a.
    /// </summary>
    public void levelFailMethod(bool v)
    {
        if (a == 1)
        {
            if (PlayerPrefs.GetInt("music") == 1)
            {
                GetComponent<AudioSource>().PlayOneShot(DialogeSound);
            }
            Dialoges.SetActive(v);
            Dialoges.transform.Find("LevelFailed").gameObject.SetActive(v);
            Dialoges.transform.Find("LevelFailed").Find("t").Find("level").gameObject.GetComponent<Text>().text = "Level " + (level + 1) + ": Bad Luck";
            Time.timeScale = 0;
            a++;

        }
    }

    IEnumerator delayForTimeScale(float t)
    {
        yield return new WaitForSeconds(t);
        Time.timeScale = 0;
    }

    public void healthMethod()
    {
        // Float division: health 45 gives a fill of 0.45.
        healthBar.transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = health / 100;
    }

    public void RCCCameraOnOff(bool v)
    {
        RCCCamera.SetActive(v);
    }
    public void RCCCanvasOnOff(bool v)
    {
        RCCCanvas.SetActive(v);
    }

    /// <summary>
    /// Invoke counts scaled time, so if the time scale is 0 the overlay stays up until play
    /// resumes.
    /// </summary>
    public void fadeIn(float t)
    {
        fade.SetActive(true);
        Invoke("fadeOut", t);
    }

    private void fadeOut()
    {
        fade.SetActive(false);
    }


    public void fadeInR(float t)
    {
        fadeRed.SetActive(true);
        Invoke("fadeOutR", t);
    }

    private void fadeOutR()
    {
        fadeRed.SetActive(false);
    }

    public void CustomController(bool value)
    {
        GetComponent<CustomControls>().enabled = value;
    }
    /// <summary>
    /// Freezes play after opening the dialog; onResume is the matching call that hides it and
    /// restores a time scale of 1.
    /// </summary>
    public void onPause()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        Dialoges.SetActive(true);
        Dialoges.transform.Find("PauseD").gameObject.SetActive(true);
        Dialoges.transform.Find("PauseD").Find("t").Find("level").gameObject.GetComponent<Text>().text = "Level " + (level + 1) + ": Playing";
        Dialoges.transform.Find("PauseD").Find("msg").gameObject.GetComponent<Text>().text = ""+LevelManager.objectiveMsg;
        Time.timeScale = 0;
    }

    public void onResume()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        Dialoges.SetActive(false);
        Dialoges.transform.Find("PauseD").gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// The time scale carries across scene loads, so it is reset to 1 before leaving or the next
    /// scene would start frozen.
    /// </summary>
    public void onHome()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        loading.SetActive(true);
         Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    public void onRestart()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        loading.SetActive(true);
        Time.timeScale = 1;
        SceneManager.LoadScene("GamePlay");
    }

    /// <summary>
    /// Saves the next level index first, then loads after one second. The time scale is set to 1
    /// first because Invoke never fires while time is stopped.
    /// </summary>
    public void onNext()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        Time.timeScale = 1;
        PlayerPrefs.SetInt("LevelNo", (PlayerPrefs.GetInt("LevelNo") + 1));
        loading.SetActive(true);
        Invoke("next", 1f);
    }
    void next()
    {
        SceneManager.LoadScene("GamePlay");
    }

    public void rateUs()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.drivinggame");
    }

    public void moreGame()
    {
        if (PlayerPrefs.GetInt("music") == 1)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSound);
        }
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.drivinggame");
    }
}
