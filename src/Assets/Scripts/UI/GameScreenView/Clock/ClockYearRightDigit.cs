/*
 * Shows the fourth character of the session year, rewriting the text only when the year changes.
 */
using UnityEngine;

public class ClockYearRightDigit : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	private int _lastYear;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
		// -1 starts the cache outside any year value, so the first Update writes a digit.
		_lastYear = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockYear = _session.getClockYear();
		
		if (newClockYear == _lastYear) {
			return;
		}
		
		_lastYear = newClockYear;
		
		string yearString = newClockYear.ToString();
		// The year text needs at least four characters, or Substring throws. Example: 1943 gives
		// "3".
		string digitString = yearString.Substring(3, 1);

		_text.text = digitString;
		_text.Commit ();
		
	}
	
}
