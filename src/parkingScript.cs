/*
 * Fills a parking gauge while the player stays inside this trigger and completes the level once
 * the gauge is full. Leaving resets the gauge and restores the zone's scale. A wrong-tagged object
 * shows a warning while inside.
 */
using UnityEngine;
using UnityEngine.UI;

public class parkingScript : MonoBehaviour
{

    public GameObject parkingSignImage;
    public GameObject wrongMsg;

    bool isPark;


    void Start()
    {
        isPark = false;
    }



    void Update()
    {


    }

    private void OnTriggerEnter(Collider col)
    {
    }
    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            parkingSignImage.SetActive(true);
            // Grows by 0.009 on each OnTriggerStay call, and fillAmount is clamped to 1, so the
            // gauge reaches exactly 1 on the 112th call in a row.
            parkingSignImage.GetComponent<Image>().fillAmount += 0.009f;
            isPark = true;
            iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.2, "y", 0.2, "time", 1.5));
            if (parkingSignImage.GetComponent<Image>().fillAmount == 1 && isPark == true)
            {
                isPark = false;
                GameManager.obj.levelCompleteMethod(true);
            }
        }

        if (col.gameObject.tag == "wrong")
        {
            wrongMsg.SetActive(true);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            parkingSignImage.SetActive(false);
            parkingSignImage.GetComponent<Image>().fillAmount = 0;
            isPark = false;
            // Restores the zone's size after it shrank to 0.2 while the player was inside.
            iTween.ScaleTo(this.gameObject, iTween.Hash("x", 2.5, "y", 1.427, "time", 1));
        }


        if (col.gameObject.tag == "wrong")
        {
            wrongMsg.SetActive(false);
        }


    }
}
