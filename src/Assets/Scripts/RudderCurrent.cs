/*
 * Rotates this object each frame to show the submarine's current rudder value, scaled by 85
 * degrees.
 */
using UnityEngine;

public class RudderCurrent : MonoBehaviour {

	private Submarine 	_submarine;
	private float 		_rudderAngle;

	void Start () {
		
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine> ();

		transform.eulerAngles = new Vector3 (0, 0, 0);
	}
	
	void Update () {
	
		float rudder = _submarine.getCurrentRudder ();
		// A rudder value of 0.5 gives a 42.5 degree rotation; the angle is not clamped here.
		float angle = rudder * 85;

		transform.eulerAngles = new Vector3 (0, 0, angle);
	}
}
