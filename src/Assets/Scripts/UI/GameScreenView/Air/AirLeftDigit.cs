/*
 * Shows the tens digit of the submarine's air percentage on a text mesh, skipping frames where the
 * truncated percent equals the cached one.
 */
using UnityEngine;
using System;

public class AirLeftDigit : MonoBehaviour {

	private Submarine _submarine;

	private tk2dTextMesh _text;

	private int _lastAirPercent;

	
	// Use this for initialization
	void Start () {
        this._submarine = GameObject.Find("us_balao").GetComponent<Submarine>();

		_text = GetComponent<tk2dTextMesh>();
		_text.text = String.Empty;
		_text.Commit ();
		// -1 lies outside the 0–99 display range, so the first Update writes a digit.
		_lastAirPercent = -1;
	}
	
	// Update is called once per frame
	void Update () {
		int newAirPercent = (int) _submarine.getAirPercent();
		if (newAirPercent == _lastAirPercent) {
			return;
		}
		if (newAirPercent > 99) {
			newAirPercent = 99;
		}

		_lastAirPercent = newAirPercent;

		String digitString = "0";
		// Values below 10 show "0". Example: 47 gives "4", and 150 is clamped to 99 and gives "9".
		if (newAirPercent > 9) {
			String stringValue = newAirPercent.ToString();
			digitString = stringValue.Substring(0, 1);
		}

		_text.text = digitString;
		_text.Commit ();

	}
}
