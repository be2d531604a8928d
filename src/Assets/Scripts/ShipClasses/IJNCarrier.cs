/*
 * Sets up an aircraft carrier on top of the shared Ship behaviour: base initialize, hidden map
 * position and course icons, and carrier stats. Update only runs the base update.
 */
using UnityEngine;

public class IJNCarrier : Ship {
	
	void Awake() {
		
		// Base initialization runs before the icons and stats are set.
		initialize ();

		_mapIconPosition        = (GameObject) Instantiate (Resources.Load ("Map Warship Position", typeof(GameObject)));
		_mapIconPositionSprite  = _mapIconPosition.GetComponent <tk2dSprite> ();
		_mapIconPosition.GetComponent <Renderer> ().enabled = false;
		
		_mapIconCourse         = (GameObject) Instantiate (Resources.Load ("Map Ship Course", typeof(GameObject)));
		_mapIconCourseSprite   = _mapIconCourse.GetComponent <tk2dSprite> ();
		_mapIconCourse.GetComponent <Renderer> ().enabled = false;
		
		// base class properties
		_class                 = "Carrier";
		_isWarShip             = true;
		_maxVelocity           = 28;
		_maxPossibleVelocity   = _maxVelocity;
		// 600 hull points, fewer than the battleship's 900, with the same 28 maximum velocity and
		// removal depth.
		_hullHitpoints         = 600;
		_maxHullHitPoints      = _hullHitpoints;
		_tons                  = 34000;
		_removalDepth          = -2.5f;
	}
	
	void Update () {
		
		update ();
	}
}
