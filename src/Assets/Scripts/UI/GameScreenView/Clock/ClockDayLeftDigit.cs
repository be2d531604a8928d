/*
 * Shows the tens digit of the session's day of the month, rewriting the text only when the day
 * changes.
 */
using UnityEngine;

public class ClockDayLeftDigit : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	private int _lastDay;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
		// -1 starts the cache outside any day value, so the first Update writes a digit.
		_lastDay = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockDay = _session.getClockDay();
		
		if (newClockDay == _lastDay) {
			return;
		}
		
		_lastDay = newClockDay;

		string digitString = "0";
		// Days below 10 show "0". Example: day 25 gives "2", and day 7 gives "0".
		if (newClockDay > 9) {
			string stringValue = newClockDay.ToString();
			digitString = stringValue.Substring(0, 1);
		}
		
		_text.text = digitString;
		_text.Commit ();
		
	}
	
}
