/*
 * Shows the ones digit of the session clock's month, rewriting the text only when the month
 * changes.
 */
using UnityEngine;

public class ClockMonthRightDigit : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	private int _lastMonth;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
		// -1 starts the cache outside any month value, so the first Update writes a digit.
		_lastMonth = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockMonth = _session.getClockMonth();
		
		if (newClockMonth == _lastMonth) {
			return;
		}
		
		_lastMonth = newClockMonth;
		
		
		
		string digitString;
		// Single-digit months show as they are; two-digit months use the second character.
		// Example: 3 gives "3" and 11 gives "1".
		if (newClockMonth < 10) {
			digitString = newClockMonth.ToString();
		} else {
			string stringValue = newClockMonth.ToString();
			digitString = stringValue.Substring(1, 1);
		}
		
		
		
		_text.text = digitString;
		_text.Commit ();
		
	}
	
}
