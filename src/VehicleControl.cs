/*
 * Each frame, copies the car's speed from RCC_CarControllerV3 into the static kph and shows it on
 * the kphMeter slider as speed / 100. A collision with any object not tagged road takes 5 from
 * GameManager.health, vibrates the device and starts GameManager's fadeInR.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleControl : MonoBehaviour {
	
	public static float kph;
	private GameObject kphmeter;

	// Use this for initialization
	void Start () {
		kphmeter = GameObject.Find ("kphMeter");
	}

	// Update is called once per frame
	void Update () {
		
		kph = GetComponent<RCC_CarControllerV3> ().speed;
		kphmeter.GetComponent<Slider> ().value = kph / 100.0f;


	}

	void OnCollisionEnter(Collision col){
		if (col.gameObject.tag != "road") {
			GameManager.health -= 5;
			Handheld.Vibrate ();
			GameManager.obj.fadeInR (0.2f);
		}
	}

	void OnTriggerEnter(Collider col){
		
	}

	void OnTriggerStay(Collider col){
		
	}

	void OnTriggerExit(Collider col){
		
	}


}
