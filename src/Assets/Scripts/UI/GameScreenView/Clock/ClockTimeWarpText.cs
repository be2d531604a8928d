/*
 * Shows the session's time warp factor as text, rebuilt every frame, for example "50x".
 */
using UnityEngine;

public class ClockTimeWarpText : MonoBehaviour {
	
	private Session _session;
	
	private tk2dTextMesh _text;
	
	
	// Use this for initialization
	void Start () {
		GameObject sessionObject = GameObject.Find("Session");
		_session = sessionObject.GetComponent<Session>();
		
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit ();
	}
	
	// Update is called once per frame
	void Update () {
		
		int timeWarp = _session.getTimeWarp();
		
		string timeWarpString = string.Empty;
		// Factors of 1000 or more are shown in thousands with a "T", using integer division.
		// Example: 2500 gives "2Tx", while 999 stays "999x".
		if (timeWarp > 999) {
			timeWarp /= 1000;
			timeWarpString = "T";
		}

		_text.text = timeWarp.ToString() + timeWarpString + "x";
		_text.Commit ();
		
	}
	
}
