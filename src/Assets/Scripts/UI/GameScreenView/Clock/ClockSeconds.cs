/*
 * Rotates an analog seconds hand from the session clock and shows it only in the periscope, UZO
 * and map views.
 */
using UnityEngine;

public class ClockSeconds : MonoBehaviour {
	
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
	
		// Checked every frame, so the hand hides as soon as another view becomes current.
		if (!showItBool) {
            this.gameObject.GetComponent<Renderer>().enabled = false;
		} else {
			this.gameObject.GetComponent<Renderer>().enabled = true;
		}

		// 6 degrees per second, with no finer fraction. Example: 45 seconds gives 270 degrees.
		float degrees = (_session.getClockSeconds()) * 6f;
		// The angle is negated so that the hand turns clockwise for a camera looking along +z.
		transform.eulerAngles =  new Vector3(0, 0, -degrees);
	}
}
