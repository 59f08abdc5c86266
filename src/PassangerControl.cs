/*
 * Pauses game time when it starts and plays its walk animation. When the Player-tagged object hits
 * it, it fades, shows the in-car passenger and hides itself, and control then turns the car
 * canvas, camera and controller back on and turns off its own camera.
 */
using UnityEngine;

public class PassangerControl : MonoBehaviour
{


    public GameObject InCarPassenger;
    public GameObject camera;


    void Start()
    {
        Time.timeScale = 0;
        GetComponent<Animator>().Play("walk");
    }


    void Update()
    {

    }
    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameManager.obj.fadeIn(0.5f);
            InCarPassenger.SetActive(true);
            Invoke("control", 1f);
            this.gameObject.SetActive(false);
        }

    }
    void control()
    {
         GameManager.obj.RCCCanvasOnOff(true);
            GameManager.obj.RCCCameraOnOff(true);
            GameManager.obj.CustomController(true);
            camera.SetActive(false);
    }

}
