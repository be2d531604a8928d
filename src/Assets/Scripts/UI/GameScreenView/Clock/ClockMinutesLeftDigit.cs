/*
 * Shows the tens digit of the session clock's minutes, rewriting the text only when the minute
 * changes.
 */
using UnityEngine;

public class ClockMinutesLeftDigit : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	private int _lastMinute;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
		// -1 starts the cache outside any minute value, so the first Update writes a digit.
		_lastMinute = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockMinutes = _session.getClockMinutes();
		
		if (newClockMinutes == _lastMinute) {
			return;
		}
		
		_lastMinute = newClockMinutes;

		string digitString = "0";
		// Minutes below 10 show "0". Example: 42 gives "4", and 5 gives "0".
		if (newClockMinutes > 9) {
			string stringValue = newClockMinutes.ToString();
			digitString = stringValue.Substring(0, 1);
		}
		
		_text.text = digitString;
		_text.Commit ();
		
	}
	
}
