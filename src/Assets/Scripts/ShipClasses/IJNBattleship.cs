/*
 * Sets up a battleship on top of the shared Ship behaviour. Awake runs the base initialize,
 * creates hidden map icons, finds hull parts including a second funnel and propeller, and sets
 * warship stats. Update runs the base update, then spins the second propeller and manages the
 * second smoke plume.
 */
using UnityEngine;

public class IJNBattleship : Ship {
	
	public ParticleSystem _bubbles2;
	public ParticleSystem _bubblesTrail2;
	public ParticleSystem _pipeSmoke2;

	protected Transform _pipe2;
	protected Transform _propeller2;

	void Awake() {
		
		// Base initialization runs first so the fields set below are not overwritten.
		initialize ();
		
		// Both map icons are created with their renderers off, so they stay hidden until something
		// else enables them.
		_mapIconPosition        = (GameObject) Instantiate (Resources.Load ("Map Warship Position", typeof(GameObject)));
		_mapIconPositionSprite  = _mapIconPosition.GetComponent <tk2dSprite> ();
		_mapIconPosition.GetComponent <Renderer> ().enabled = false;
		
		_mapIconCourse         = (GameObject) Instantiate (Resources.Load ("Map Ship Course", typeof(GameObject)));
		_mapIconCourseSprite   = _mapIconCourse.GetComponent <tk2dSprite> ();
		_mapIconCourse.GetComponent <Renderer> ().enabled = false;
		
		_bow  = transform.Find ("ROOT/bug");
		_tail = transform.Find ("ROOT/heck");
		_pipe = transform.Find ("ROOT/schornstein1");
		_pipe2 = transform.Find ("ROOT/schornstein2");
		
		_propeller2 = transform.Find ("ROOT/schraube2/ijn_freighter_schraube");

		// base class properties
		_class                 = "Battleship";
		// 900 hull points and 28 maximum velocity; the maximum hit points are copied from the
		// starting value so damage percentages start at 100.
		_isWarShip             = true;
		_maxVelocity           = 28;
		_maxPossibleVelocity   = _maxVelocity;
		_hullHitpoints         = 900;
		_maxHullHitPoints      = _hullHitpoints;
		_tons                  = 35000;
		_removalDepth          = -2.5f;

	}
	
	void Update () {
		
		update ();
		
		// additional movement
		
		float rps = 10 * _newVelocity / _maxVelocity;
		// Spin is per frame, not per second: at full speed 28 the propeller turns 10 degrees each
		// frame, at half speed 5.
		_propeller2.Rotate (new Vector3 (0, 0, -rps));
		
		updateAdditionalParticles ();
	}

	private void updateAdditionalParticles() {
		
		// Keeps only the yaw of the second smoke plume so it stays upright while the hull rolls or
		// pitches.
		_pipeSmoke2.transform.eulerAngles = new Vector3 (0, _pipeSmoke2.transform.eulerAngles.y, 0);
		
		float hp = 100f * _hullHitpoints / _maxHullHitPoints;
		// Smoke stops when the second funnel goes below sea level or hull health falls under 40
		// percent, for example 350 of 900 points is 38.9 percent. Nothing here restarts it.
		if ((_pipe2.position.y < 0) || (hp < 40)) {
			_pipeSmoke2.Stop ();
		}
	}
}
