/*
 * Cycles the vehicle control scheme and shows the on-screen buttons that go with it. Start finds
 * the scene's RCC_MobileButtons and selects scheme 0; each ChangeControl call applies the current
 * index, advances it, then applies the new index and toggles the buttons to match.
 */
using UnityEngine;

public class CustomControls : MonoBehaviour {

	public GameObject SteeringButton;
	public GameObject LeftRightButton;
	public GameObject MobileTiltButton;
	public GameObject SteeringWheel;
	public GameObject LeftMove;
	public GameObject RightMove;

	RCC_MobileButtons rcc;

	/// <summary>
	/// Current scheme number; after each ChangeControl call it is 1, 2 or 0.
	/// </summary>
	int index;

	// Use this for initialization
	void Start () {

		// A RCC_MobileButtons must exist in the scene, or rcc is null and the next line throws.
		rcc = FindObjectOfType (typeof(RCC_MobileButtons)) as RCC_MobileButtons;
		index = 0;
		rcc.ChangeController (index);

	}
	
	// Update is called once per frame
	void Update () {

		



	}

	public void ChangeControl(){ //버튼클릭하면 컨트롤 바꾸기 

		if (index < 0 || index > 2) {
			index = 0;
		}
		// Applies the old index, then advances it: from 0, repeated clicks give 1, 2, 3.
		rcc.ChangeController (index++);
		if (index == 0) {
			SteeringButton.SetActive (false);
			LeftRightButton.SetActive (true);
			MobileTiltButton.SetActive (false);
			rcc.ChangeController (index);
		}

		if (index == 1) {
			SteeringButton.SetActive (true);
			LeftRightButton.SetActive (false);
			MobileTiltButton.SetActive (false);
			rcc.ChangeController (index);
		}
		if (index == 2) {
			SteeringButton.SetActive (false);
			LeftRightButton.SetActive (true);
			MobileTiltButton.SetActive (false);
			rcc.ChangeController (index);
		}
		// Index 3 shows the tilt buttons and wraps to 0, so the next click lands on 1 again.
		if (index == 3) { //tilt
			index = 0;
			LeftMove.SetActive (true);
			RightMove.SetActive (true);
			LeftRightButton.SetActive (false);
			MobileTiltButton.SetActive (true);
			rcc.ChangeController (index);
			print (index);
		}

	}
}
