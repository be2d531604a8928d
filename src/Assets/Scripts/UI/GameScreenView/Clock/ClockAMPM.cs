/*
 * Shows "A" or "P" for the session clock hour, rewriting the text only when the hour changes.
 */
using UnityEngine;

public class ClockAMPM : MonoBehaviour {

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
		// -1 starts the cache outside any hour value, so the first Update writes the text.
		_lastHour = -1;
	}
	
	// Update is called once per frame
	void Update () {
		
		int newClockHours = _session.getClockHours();
		
		if (newClockHours == _lastHour) {
			return;
		}
		
		_lastHour = newClockHours;
		
		// Hours above 11 give "P" and lower hours give "A". Example: 12 shows "P" and 0 shows "A".
		if (newClockHours > 11) {
			_text.text = "P"; 
		} else {
			_text.text = "A"; 
		}
		
		_text.Commit ();
		
	}
	
}
