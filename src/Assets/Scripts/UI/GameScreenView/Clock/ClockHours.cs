/*
 * Rotates an analog hour hand from the session clock and shows it only in the periscope, UZO and
 * map views.
 */
using UnityEngine;

public class ClockHours : MonoBehaviour {

	private Session _session;
	private ViewStateManager _viewStateManager;



	// Use this for initialization
	void Start () {
		this._session = GameObject.Find ("Session").GetComponent<Session>();
		this._viewStateManager = GameObject.Find ("ViewStateManager").GetComponent<ViewStateManager>();

		transform.eulerAngles =  new Vector3(0, 0, 000);
	}
	
	// Update is called once per frame
	void Update () {
		ViewStateManager.State state = _viewStateManager.getCurrentState ();
		
		bool mapBool = state == ViewStateManager.State.MapView;
		bool periscopeBool = state == ViewStateManager.State.PeriscopeView;
		bool uzoBool = state == ViewStateManager.State.UZOView;
		
		bool showItBool = periscopeBool || uzoBool || mapBool;
		
		// Visibility is re-evaluated every frame, so the hand hides as soon as another view
		// becomes current.
		if (!showItBool) {
            this.gameObject.GetComponent<Renderer>().enabled = false;
		} else {
			this.gameObject.GetComponent<Renderer>().enabled = true;
		}



		int clockHour = _session.getClockHours();
		// Hours above 12 wrap down by 12, so 14 becomes 2. Hour 12 stays 12, and 12 × 30 = 360
		// degrees, the same position as 0.
		if (clockHour > 12) {
			clockHour -= 12;
		}

		// 30 degrees per hour plus the minute fraction. Example: 2:30 gives (2 + 30/60) × 30 = 75
		// degrees.
		float degrees = (clockHour + _session.getClockMinutes() / 60f) * 30f;
		// The angle is negated so that the hand turns clockwise for a camera looking along +z.
		transform.eulerAngles =  new Vector3(0, 0, -degrees);
	}
}
