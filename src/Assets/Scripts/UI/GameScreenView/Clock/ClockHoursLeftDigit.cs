/*
 * Shows the tens digit of the session hour in 12-hour form, recomputed only when the raw hour
 * changes.
 */
using UnityEngine;

public class ClockHoursLeftDigit : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	private int _lastHour;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
		_lastHour = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockHours = _session.getClockHours();
		
		if (newClockHours == _lastHour) {
			return;
		}
		
		// The cache holds the raw hour, before the 12-hour conversion below.
		_lastHour = newClockHours;
		
		string digitString = "0";

		// Hours 13–23 become 1–11 and 0 becomes 12, so the tens digit is "1" only for 10–12.
		// Example: 22 → 10 → "1", and 13 → 1 → "0".
		if (newClockHours > 12) {
			newClockHours -= 12;
		}

		if (newClockHours == 0) {
			newClockHours = 12;
		}
		
		if (newClockHours > 9) {
		 digitString = "1";
		}

		_text.text = digitString;
		_text.Commit ();
		
	}
	
}
