/*
 * Shows the tens digit of the submarine's battery percentage on a text mesh, skipping frames where
 * the truncated percent equals the cached one.
 */
using UnityEngine;
using System;

public class BatteryLeftDigit : MonoBehaviour {

	private Submarine _submarine;

	private tk2dTextMesh _text;

	private int _lastBatteryPercent;

	// Use this for initialization
	void Start () {
        this._submarine = GameObject.Find("us_balao").GetComponent<Submarine>();


		_text = GetComponent<tk2dTextMesh>();
		_text.text = String.Empty;
		_text.Commit ();
		// -1 lies outside the 0–99 display range, so the first Update writes a digit.
		_lastBatteryPercent = -1;
	}
	
	// Update is called once per frame
	void Update () {
		int newBatteryPercent = (int) _submarine.getBatteryPercent();
		if (newBatteryPercent == _lastBatteryPercent) {
			return;
		}

		// The clamp keeps the value at two digits. Example: 100 becomes 99 and shows "9"; below 10
		// the digit is "0".
		if (newBatteryPercent > 99) {
			newBatteryPercent = 99;
		}


		_lastBatteryPercent = newBatteryPercent;

		String digitString = "0";
		if (newBatteryPercent > 9) {
			String stringValue = newBatteryPercent.ToString();
			digitString = stringValue.Substring(0, 1);
		}

		_text.text = digitString;
		_text.Commit ();
	}
}
