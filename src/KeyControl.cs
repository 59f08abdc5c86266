/*
 * Handles a key pickup. When an object tagged Player or Player2 enters the trigger, the key hides
 * itself and its minimap item and turns on a camera. One second later the gate objects are
 * swapped, and after another second a message opens with play paused. The message's button then
 * resumes play, fades the screen and destroys the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyControl : MonoBehaviour
{
    public GameObject toOpen, toClose, Camera;
    public GameObject messageDialouge;
    // Start is called before the first frame update
    void Start()
    {
        // The listener goes on the button found at the dialog's first child's first child, so that
        // hierarchy must exist.
        messageDialouge.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Button>().onClick.AddListener(getBack);
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Player2")
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<bl_MiniMapItem>().GraphicPrefab = null;
            GetComponent<bl_MiniMapItem>().Icon = null;
            GetComponent<bl_MiniMapItem>().enabled = false;
            Camera.SetActive(true);
            // These delays run on scaled time; they finish before showMessage pauses the game.
            Invoke("openGate", 1);
        }
    }
    void openGate()
    {
        toOpen.SetActive(true);
        toClose.SetActive(false);
        Invoke("showMessage", 1);
    }
    void showMessage()
    {
        messageDialouge.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Destroying the key here also removes this listener's owner, so the dialog's button does
    /// nothing once the key is gone.
    /// </summary>
    void getBack()
    {
        GameManager.obj.fadeIn(0.3f);
        messageDialouge.SetActive(false);
        Camera.SetActive(false);
        Time.timeScale = 1;
        Destroy(gameObject);
    }

}
