/*
 * Flies a scripted aircraft around the scene as a timed state machine, active only while the
 * object tagged Midway exists and is active and the game is past the patrol welcome state. Each
 * frame Update runs one flight-path step, whose elapsed wall-clock time decides which banks and
 * turns apply, then always moves the plane forward along its local negative z axis. Hiding the
 * Midway parks the plane at y -1000 and silences the engine, and that height later signals a full
 * reset to the recorded start pose. A fly-by sound plays once per pass when the plane comes within
 * 20 units of the submarine, and is re-armed at set points in the route.
 */
using UnityEngine;

public class AmericanAirplane : MonoBehaviour {
	public AudioSource _flyBySound;
	public AudioSource _engineSound;

	private GameObject _midway;
	private Submarine _submarine;
	private StateManager _stateManager;
	private bool _flyBySoundStarted;

	/// <summary>
	/// Odd legs PATH_1 to PATH_11 bank, turn and level out; even legs PATH_2 to PATH_12 only hold
	/// course for a fixed time; PATH_13 pitches, waits and restarts the route.
	/// </summary>
	private enum FLIGHTPATH {
		INIT,
		PATH_1,
		PATH_2,
		PATH_3,
		PATH_4,
		PATH_5,
		PATH_6,
		PATH_7,
		PATH_8,
		PATH_9,
		PATH_10,
		PATH_11,
		PATH_12,
		PATH_13
	};

	private FLIGHTPATH _flightPathState;
	/// <summary>
	/// Wall-clock moment the current leg began, taken from Time.realtimeSinceStartup, so leg
	/// lengths ignore Time.timeScale while the rotations below still use the scaled deltaTime.
	/// </summary>
	private float _startTimeInCurrentState;
	/// <summary>
	/// Pose captured in Start and restored both when the Midway reappears and after the final leg.
	/// </summary>
	private Vector3 _startPosition;
	private Vector3 _startAngle;


	// Use this for initialization
	void Start () {
		_midway = GameObject.FindWithTag("Midway");
		
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		
		_flyBySoundStarted = false;  
		_flightPathState = FLIGHTPATH.INIT;
		
		_startTimeInCurrentState = Time.realtimeSinceStartup;
		
		_startPosition = transform.position;
		_startAngle = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// With no Midway found in Start the plane never moves.
		if (_midway == null) {
			return;
		}
		
		// Parks the plane far below the scene and stops the engine once; later frames see y at
		// -1000 and return without touching it.
		if (!_midway.activeSelf) {
			if (transform.position.y > -1000.0f) {
				transform.position = new Vector3(transform.position.x, -1000.0f, transform.position.z);
				_engineSound.Stop();
			} 
			return;
		} 
		
		// A plane still at the parking height has just been re-enabled, so it restarts the route
		// from its start pose.
		if (transform.position.y <= -1000.0f) {
			transform.position = _startPosition;
			transform.eulerAngles = _startAngle;
			_flightPathState = FLIGHTPATH.INIT;
		}
		
		StateManager.State state = _stateManager.getCurrentState();
		// During the welcome state the plane stays still and silent; since leg timing is
		// wall-clock, the current leg's elapsed time keeps growing meanwhile.
		if (state == StateManager.State.GAME_PATROL_WELCOME) {
			if (_engineSound.isPlaying) {
				_engineSound.Stop();
			}
			return;
		}  
		
		if (!_engineSound.isPlaying) {
			_engineSound.Play();
		}
		
		// The flag keeps the sound from restarting on every frame spent inside the 20-unit range.
		if (!_flyBySoundStarted) {
			float subAirplaneDist = Vector3.Distance(transform.position, _submarine.getLocalPosition());
			if ( subAirplaneDist < 20.0f) {
				_flyBySound.Play();
				_flyBySoundStarted = true;
			}
		}
		
		float timeInState;
		switch (_flightPathState) {
		// INIT lasts one frame and only stamps the start time for PATH_1.
		case FLIGHTPATH.INIT:
			_startTimeInCurrentState = Time.realtimeSinceStartup;
			_flightPathState = FLIGHTPATH.PATH_1;
			break;
		case FLIGHTPATH.PATH_1:
			// Turn pattern: roll at 20 degrees per second for 2 s, yaw at 10 degrees per second
			// about world up in an overlapping window, then roll back for 2 s; here yaw runs from
			// 16 to 18 s, about 20 degrees.
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 15.0f && timeInState < 17.0f) {
				transform.Rotate(0,0,20.0f*Time.deltaTime);
			} 
			if ( timeInState > 16.0f && timeInState < 18.0f) {
				transform.Rotate(0.0f, 10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 18.0f && timeInState < 20.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 20.0f) {
				// Zeroes pitch and roll left over from frame-rate-dependent rotation and keeps
				// only heading, so errors don't build up across legs.
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_2;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			
			break;
		case FLIGHTPATH.PATH_2: 
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 10.0f) {
				_flightPathState = FLIGHTPATH.PATH_3;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_3:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(0.0f, 0.0f, 20.0f*Time.deltaTime);
			} 
			// Yaw runs from 1 to 9 s, about 80 degrees of heading change.
			if ( timeInState > 1.0f && timeInState < 9.0f) {
				transform.Rotate(0.0f, 10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 8.0f && timeInState < 10.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 10.0f) {
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_4;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_4:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 10.0f) {
				_flightPathState = FLIGHTPATH.PATH_5;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_5:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(0.0f, 0.0f, 20.0f*Time.deltaTime);
			} 
			// Yaw runs from 1 to 17 s, about 160 degrees.
			if ( timeInState > 1.0f && timeInState < 17.0f) {
				transform.Rotate(0.0f, 10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 16.0f && timeInState < 18.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 18.0f) {
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_6;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
				// Re-arms the fly-by sound after the three positive turns, which total about 20 +
				// 80 + 160 = 260 degrees.
				_flyBySoundStarted = false;
			} 
			break;
		case FLIGHTPATH.PATH_6:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 30.0f) {
				_flightPathState = FLIGHTPATH.PATH_7;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_7:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			// Mirrors PATH_1 with opposite signs (about -20 degrees); PATH_9 and PATH_11 mirror
			// PATH_3 and PATH_5, so the six turns cancel to roughly no net heading change.
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 1.0f && timeInState < 3.0f) {
				transform.Rotate(0.0f, -10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 3.0f && timeInState < 5.0f) {
				transform.Rotate(0.0f, 0.0f, 20.0f*Time.deltaTime);
			} 
			if ( timeInState > 5.0f) {
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_8;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;	
		case FLIGHTPATH.PATH_8:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 10.0f) {
				_flightPathState = FLIGHTPATH.PATH_9;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_9:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 1.0f && timeInState < 9.0f) {
				transform.Rotate(0.0f, -10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 8.0f && timeInState < 10.0f) {
				transform.Rotate(0.0f, 0.0f, 20.0f*Time.deltaTime);
			} 
			if ( timeInState > 10.0f) {
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_10;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_10:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 10.0f) {
				_flightPathState = FLIGHTPATH.PATH_11;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;
		case FLIGHTPATH.PATH_11:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(0.0f, 0.0f, -20.0f*Time.deltaTime);
			} 
			if ( timeInState > 1.0f && timeInState < 17.0f) {
				transform.Rotate(0.0f, -10.0f*Time.deltaTime, 0.0f, Space.World);
			} 
			if ( timeInState > 16.0f && timeInState < 18.0f) {
				transform.Rotate(0.0f, 0.0f, 20.0f*Time.deltaTime);
			} 
			if ( timeInState > 18.0f) {
				transform.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
				_flightPathState = FLIGHTPATH.PATH_12;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
				// Re-arms the fly-by sound for the return pass.
				_flyBySoundStarted = false;
			} 
			break;	
		case FLIGHTPATH.PATH_12:
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 30.0f) {
				_flightPathState = FLIGHTPATH.PATH_13;
				_startTimeInCurrentState = Time.realtimeSinceStartup;
			} 
			break;	
			
			
		case FLIGHTPATH.PATH_13:
			// Pitches about 20 degrees in the first 2 s, then flies on until 30 s before snapping
			// back to the start pose.
			timeInState = Time.realtimeSinceStartup - _startTimeInCurrentState;
			if ( timeInState > 0.0f && timeInState < 2.0f) {
				transform.Rotate(10.0f*Time.deltaTime, 0.0f, 0.0f);
			} 
			if ( timeInState > 30.0f) {
				_flyBySoundStarted = false;
				transform.position = _startPosition;
				transform.eulerAngles = _startAngle;
				_flightPathState = FLIGHTPATH.INIT;
			} 
			break;
		}
		
		// Constant 4 units per second, applied in every leg including the INIT frame.
		transform.Translate(0, 0, -4.0f*Time.deltaTime);
	}
}
