using UnityEngine;

/// <summary>
/// Shows the hint object while a "Player" or "Player2" tagged collider stays inside this trigger,
/// and hides it when one leaves.
/// </summary>
public class detector : MonoBehaviour
{
    public GameObject gb;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Player2")
        {
            gb.SetActive(true);
            // The object is activated before fading so the tween runs on a visible object; fade
            // reaches full alpha over half a second.
            iTween.FadeTo(gb, iTween.Hash("alpha", 1, "time", 0.5));
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Player2")
        {
            iTween.FadeTo(gb, iTween.Hash("alpha", 1, "time", 0.5));
            gb.SetActive(false);
        }
    }


}
