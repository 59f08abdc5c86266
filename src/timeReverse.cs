/*
 * Counts a minutes:seconds timer down once per second and writes it into this object's Text.
 * InvokeRepeating of timeStart decrements seconds, while Update borrows a minute whenever seconds
 * reach 0. At 0:00, Update cancels the ticks and raises End for isEnd. Flags a and b stop the
 * borrowing and the end handling from running again until start or reStart resets them. setTime
 * saves its values as backups that reStart restores.
 */
using UnityEngine;
using UnityEngine.UI;


public class timeReverse : MonoBehaviour {

	public int minutes;
	public int seconds;
	public bool check;

	private int minutesBackup;
	private int secondsBackup;
	private bool Stop = false;
	private bool End;
	private int mod;

	int a = 1;
	int b = 1;

	public void setTime(int minutes,int seconds){

		this.minutes = minutes;
		this.seconds = seconds;

		this.minutesBackup = minutes;
		this.secondsBackup = seconds;

	}



	/// <summary>
	/// With check set, the Inspector values start counting on their own.
	/// </summary>
	void Start(){
		if (check) {
			this.setTime(minutes,seconds);
			this.start ();
		}
	}


	void Update(){

		if (minutes <= 0 && seconds <= 0 &&b==1) 
		{
			minutes = 0;
			seconds = 0;
			Stop = true;
			End = true;
			a = 2;
			b = 2;
			this.CancelInvoke ("timeStart");
		}
		// The borrow happens in Update, so 2:00 becomes 1:59 on the first frame, and the first
		// tick then displays 01:58.
		if (seconds == 0 && a == 1) 
		{
			seconds = 59;
			minutes--;
		}

	}

	private void timeStart(){

		seconds--;
		this.GetComponent<Text> ().text =  this.getTime ();

	}
	public bool isEnd(){
		return End;
	}

	public void start(){
		b = 1;
		a = 1;
		End = false;
		// The first tick comes after 0.5 s, then one every second.
		this.InvokeRepeating ("timeStart", 0.5f, 1);
	}

	public void reStart(){
		b = 1;
		a = 1;
		this.CancelInvoke ("timeStart");
		minutes = minutesBackup;
		seconds = secondsBackup;
		End = false;
		this.InvokeRepeating ("timeStart", 0.5f, 1);
	}

	public void stop(){
		this.CancelInvoke ("timeStart");
		a = 2;
		b = 2;
	}

	/// <summary>
	/// pause leaves a and b as they are, so Update still ends the timer at 0:00; resume restarts
	/// ticks with the same 0.5 s delay.
	/// </summary>
	public void pause(){
		this.CancelInvoke ("timeStart");
	}

	public void resume(){
		Stop = false;
		this.InvokeRepeating ("timeStart", 0.5f, 1);
	}

	public void reset(){

		minutes = 0;
		seconds = 0;

	}

	public int getSecond(){
		return seconds;
	}

	public int getMinute(){
		return minutes;
	}

	/// <summary>
	/// Pads each part to two digits; for example, 1 minute 5 seconds gives "Time: 01 : 05".
	/// </summary>
	public string getTime(){
		string min,sec;

		if (getMinute () < 10) {
			min = "0" + getMinute ();
		} else {
			min =""+ getMinute ();
		}

		if (getSecond () < 10) {
			sec = "0" + getSecond ();
		} else {
			sec =""+ getSecond ();
		}

		// In the last 30 seconds, each tick hides the text and fade restores it 0.3 s later, which
		// makes it blink.
		if (getSecond () < 30 && getMinute() == 0) {
			Color newColor = this.GetComponent<Text> ().color;
			newColor.a = 0;
			GetComponent<Text> ().color = newColor;
			Invoke ("fade", 0.3f);
		} 

		return  "Time: "+ min +" : " + sec;
	}

	void fade()
	{
		Color newColor = this.GetComponent<Text> ().color;
		newColor.a = 1;
		GetComponent<Text> ().color =newColor ;
	}



}
