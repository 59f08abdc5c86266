/*
 * Sets up one of twenty levels from a saved index, runs the objective dialog and drives the fuel
 * needle. Start reads LevelNo from PlayerPrefs and shows the matching level object, car and
 * progress marker. It points the camera and minimap at that car, then sets the countdown and
 * objective text for that level and types the text into the dialog one letter at a time. When the
 * dialog is closed, onCloseObjective starts the timer and sets fuelstart, and from then on Update
 * moves the needle each frame. The level index is used as both an array index and a child index,
 * so cars, levels and the marker children each need an entry for every level in use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public GameObject levels;
    /// <summary>
    /// Indexed by the level number, so cars[level] is the car that the camera, the minimap and
    /// engineOff all act on.
    /// </summary>
    public GameObject[] cars;
    public GameObject miniMapTarget;
    public GameObject RCCCamera;
    public GameObject timer;
    public GameObject levelno;
    public GameObject mode;

    public GameObject objectiveDialoge;
    /// <summary>
    /// Static, so it keeps its text across scene loads. Start overwrites it for levels 0 to 19
    /// before typing it out.
    /// </summary>
    public static string objectiveMsg;


    public GameObject fuelneedle;

    int level;
    /// <summary>
    /// Static, so it would keep its value from an earlier scene; Start resets it to false,
    /// onCloseObjective sets it true, and Update uses fuel only while it is true.
    /// </summary>
    public static bool fuelstart;

    public Scrollbar gearBox;

    public void onEngine()
    {
        // Invoke finds the method by its name string, so renaming engineOff stops this call
        // without any compile error. One second after the call, the current car stops taking
        // input.
        Invoke("engineOff", 1f);
    }

    void engineOff()
    {
        // With canControl false the car stays in the scene but no longer reacts to input.
        cars[level].GetComponent<RCC_CarControllerV3>().canControl = false;
    }

    void Start()
    {
        fuelstart = false;
        // GetInt returns 0 when the key has never been saved, so a first run starts at level 0.
        level = PlayerPrefs.GetInt("LevelNo");
        // Fraction of twenty levels: level 4 gives (5 % 20) / 20 = 0.25. For level 19 the modulo
        // wraps 20 to 0, and the check below replaces that with a full bar.
        levelno.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = ((level + 1) % 20) / 20f;
        if (level == 19)
        {
            levelno.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = 1f;
        }
        // Turns on the child at the level's index under the progress image, so that image needs at
        // least as many children as there are levels.
        levelno.transform.GetChild(0).transform.GetChild(0).transform.GetChild(level).gameObject.SetActive(true);
        // Level objects are children of levels in index order. Only the current one is turned on
        // here; the rest keep their state from the scene.
        levels.transform.GetChild(level).gameObject.SetActive(true);

        // The camera and the minimap both follow the same cars[level] object, so they stay matched
        // to the active car.
        RCCCamera.GetComponent<RCC_Camera>().SetPlayerCar(cars[level]);
        miniMapTarget.GetComponent<bl_MiniMap>().SetTarget(cars[level]);

        objectiveDialoge.SetActive(true);
        // Each case sets the timer length as minutes and seconds, plus the objective text. All
        // but case 2 also turn on the car canvas, the car camera and the custom controller. Case 2
        // turns off the car canvas and camera, and PassangerControl turns them back on after the
        // pickup.
        switch (level)
        {
            // Cases differ only in the time, the message, the reverse label and, for case 2, the
            // controls. An index outside 0 to 19 sets no time or message here.
            case 0:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                // setTime takes minutes and then seconds, so (1, 30) is a 90 second countdown. The
                // countdown does not run until onCloseObjective calls start.
                timer.GetComponent<timeReverse>().setTime(1, 30);
                objectiveMsg = "Park the car at river side road.";
                GameManager.obj.CustomController(true);
                break;
            case 1:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);

                timer.GetComponent<timeReverse>().setTime(1, 30);
                objectiveMsg = "Lady needs taxi, Reach there Immediately.";
                GameManager.obj.CustomController(true);
                break;
            case 2:
                GameManager.obj.RCCCanvasOnOff(false);
                GameManager.obj.RCCCameraOnOff(false);
                timer.GetComponent<timeReverse>().setTime(1, 0);
                objectiveMsg = "pick lady and drop her to destination.";
                break;
            case 3:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(2, 10);
                objectiveMsg = "Your duty is complete, go back to the police station.";
                GameManager.obj.CustomController(true);
                break;
            case 4:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Park the car in reverse position";
                // Only the reverse levels 4, 9, 12, 14, 18 and 19 write this label. Other levels
                // keep whatever text it has in the scene.
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
            case 5:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(2, 0);
                objectiveMsg = "Park the car at market side road parking.";
                GameManager.obj.CustomController(true);
                break;
            case 6:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Park the ambulance at hospital parking.";
                GameManager.obj.CustomController(true);
                break;
            case 7:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Park the car at near garden parking lot.";
                GameManager.obj.CustomController(true);
                break;
            case 8:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Park the car at near market parking lot.";
                GameManager.obj.CustomController(true);
                break;
            case 9:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Park the car at river side road in reverse position.";
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
            case 10:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Unlock the parking place and Park the car";
                GameManager.obj.CustomController(true);
                break;
            case 11:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 0);
                objectiveMsg = "Unlock the parking place and Park the car";
                GameManager.obj.CustomController(true);
                break;
            case 12:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Unlock the parking place and Park the car in reverse";
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
            case 13:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Unlock the parking place and Park the car ";
                GameManager.obj.CustomController(true);
                break;
            case 14:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Unlock the parking place and Park the car in reverse";
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
            case 15:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Avoid prop , Park the car.";
                GameManager.obj.CustomController(true);
                break;
            case 16:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Avoid prop , Park the car.";
                GameManager.obj.CustomController(true);
                break;
            case 17:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(3, 30);
                objectiveMsg = "Avoid prop , Park the car.";
                GameManager.obj.CustomController(true);
                break;
            case 18:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(4, 0);
                objectiveMsg = "Avoid prop , Park the car in reverse.";
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
            case 19:
                GameManager.obj.RCCCanvasOnOff(true);
                GameManager.obj.RCCCameraOnOff(true);
                timer.GetComponent<timeReverse>().setTime(4, 30);
                objectiveMsg = "Avoid prop , Park the car in reverse.";
                mode.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Reverse";
                GameManager.obj.CustomController(true);
                break;
        }

        // Runs after the switch so it types the message just chosen.
        StartCoroutine(TypeObjective(objectiveMsg));

        // eulerAngles returns a copy, so the angle is changed on temp and then assigned back. The
        // needle sits at 270 degrees on z until Update takes over.
        temp = fuelneedle.transform.eulerAngles;
        temp.z = 270;
        fuelneedle.transform.eulerAngles = temp;

    }

    /// <summary>
    /// Scratch vector shared by Start and Update for the needle rotation, reused each frame.
    /// </summary>
    Vector3 temp;

    /// <summary>
    /// While fuelstart is set, fuel grows by a fixed 0.001 plus speed divided by 1000 for each
    /// 1/60 s of real time, so at 60 kph that is 3.66 per second whatever the frame rate. Real time
    /// goes on while the game is paused, and so does fuel use.
    /// </summary>
    void Update()
    {
        if (fuelstart == true)
        {
            GameManager.fuel += (0.001f + VehicleControl.kph / 1000f) * Time.unscaledDeltaTime * 60f;
            temp = fuelneedle.transform.eulerAngles;
            // The z angle is set straight to the fuel total, so fuel reads as degrees: each point
            // of fuel turns the needle one degree.
            temp.z = GameManager.fuel;
            fuelneedle.transform.eulerAngles = temp;
        }
    }

    public void onCloseObjective()
    {

        GameManager.obj.fadeIn(0.5f);
        objectiveDialoge.SetActive(false);
        // The countdown starts only here, once the objective is dismissed, and fuel use starts on
        // the next line.
        timer.GetComponent<timeReverse>().start();
        fuelstart = true;
        // Restores normal time, which a level object may have paused in its own Start.
        Time.timeScale = 1;
    }

    IEnumerator TypeObjective(string objectiveText)
    {
        for (int i = 0; i < objectiveText.Length; i++)
        {
            // WaitForSecondsRealtime ignores timeScale, so a 40 letter message takes 40 × 0.07 =
            // 2.8 s even while time is paused.
            yield return new WaitForSecondsRealtime(0.07f);
            // Appends to the existing text, so anything already in the field stays in front of the
            // message.
            objectiveDialoge.transform.GetChild(0).transform.GetChild(1).gameObject.GetComponent<Text>().text += objectiveText[i];

        }
        // The Button on the panel's first child becomes interactable only after the last letter is
        // in.
        objectiveDialoge.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Button>().interactable = true;

    }



    /// <summary>
    /// The parameter hides the field of the same name. Times are set per the level index passed in,
    /// and the countdown starts at once. Each level gets the same time as in Start.
    /// </summary>
    public void setTime(int level)
    {
        switch (level)
        {
            case 0:
                timer.GetComponent<timeReverse>().setTime(1, 30);
                break;
            case 1:
                timer.GetComponent<timeReverse>().setTime(1, 30);
                break;
            case 2:
                timer.GetComponent<timeReverse>().setTime(1, 0);
                break;
            case 3:
                timer.GetComponent<timeReverse>().setTime(2, 10);
                break;
            case 4:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 5:
                timer.GetComponent<timeReverse>().setTime(2, 0);
                break;
            case 6:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 7:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 8:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 9:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 10:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 11:
                timer.GetComponent<timeReverse>().setTime(3, 0);
                break;
            case 12:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 13:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 14:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 15:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 16:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 17:
                timer.GetComponent<timeReverse>().setTime(3, 30);
                break;
            case 18:
                timer.GetComponent<timeReverse>().setTime(4, 0);
                break;
            case 19:
                timer.GetComponent<timeReverse>().setTime(4, 30);
                break;

        }
        // start is called even for an index with no case, and then the timer runs with whatever
        // time it held before.
        timer.GetComponent<timeReverse>().start();
    }

}
