/*
 * Drives one fired torpedo from launch to cleanup. setTarget or Start runs init and then
 * computeSolution, which places _targetPivot at the predicted intercept point. FixedUpdate pushes
 * the body at a constant speed and turns it toward that pivot. Update keeps the foam, bubbles and
 * depth at the surface and draws a track point on the detail map. OnCollisionEnter, the range
 * limit or the miss check calls destroy(), which sets _destructionTriggered; from then on the
 * physics step is frozen, and Update stops and rewinds the matching stopwatch before kill()
 * removes every spawned object after 10 seconds.
 */
using UnityEngine;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class Torpedo : MonoBehaviour 
{
	public GameObject _foamObject;
	public GameObject _propellerObject;
	public GameObject _propellerBubbles;
	public GameObject _explosion;
	public GameObject _explosionFountain;
	
	/// <summary>
	/// Reused buffer for the foam particles, reallocated only when the foam system's maxParticles
	/// grows beyond its length.
	/// </summary>
	private ParticleSystem.Particle[] _foamParticles = null;

	private MainCamera _mainCamera;
	private ViewStateManager _viewStateManager;
	private GameObject _submarine;
	private Submarine _subScript;
	private MapDetail _mapDetail;
	private Session _session;

	/// <summary>
	/// Stays null until setTarget; while it is null, computeSolution leaves the pivot where it is.
	/// </summary>
	private Transform _target = null;
	
	/// <summary>
	/// Empty scene object placed at the intercept point, which is the point the steering in
	/// FixedUpdate turns toward; kill() destroys it.
	/// </summary>
	private GameObject _targetPivot;
	/// <summary>
	/// Accumulated run distance, checked against TORPEDO_MAX_DISTANCE for the range limit and
	/// against TORPEDO_SAFETY_DISTANCE before any explosion or damage.
	/// </summary>
	private float _runningDistance;
	/// <summary>
	/// Starts at 10000 so that the first reading inside 100 m is always smaller and does not count
	/// as moving away.
	/// </summary>
	private float _lastDistToTarget;
	/// <summary>
	/// Set once the distance to the pivot starts growing inside 100 m; steering then stops.
	/// </summary>
	private bool _runStraightForward;

	private GameObject _foamInstance;
	private ParticleSystem _foam;
	private GameObject _propeller;
	private Transform _propellerT;
	private GameObject _bubblesInstance;
	private ParticleSystem _bubbles;
	private GameObject _explosionInstance;
	private GameObject _explosionFountainInstance;
	/// <summary>
	/// Steering in FixedUpdate runs only when this is true, and only Start sets it.
	/// </summary>
	private bool _solutionFound;

	/// <summary>
	/// Begins at the submarine's height and rises 0.1 units per second until it is clamped at 0;
	/// Update sets the torpedo's height from it.
	/// </summary>
	private float _startDepth;
	
	private float _destroyStartTime;
	private bool _destructionTriggered;
	
	/// <summary>
	/// Degrees by which computeSolution rotates the aim around the vertical axis.
	/// </summary>
	private float _targetLeadAngle;
	
	/// <summary>
	/// Seconds to intercept from the last solution that had a real root; otherwise it keeps its
	/// earlier value, 0 if none was ever computed.
	/// </summary>
	private float _hitTime;

	/// <summary>
	/// Selects the stopwatch pair: 0 to 5 are FWD 1 to 6, and 6 to 9 are AFT 1 to 4.
	/// </summary>
	private int _stopWatchNumber;	
	private GameObject _stopWatchRedFWD1;
	private StopWatchRed _swRedFWD1;
	private GameObject _stopWatchRedFWD2;
	private StopWatchRed _swRedFWD2;
	private GameObject _stopWatchRedFWD3;
	private StopWatchRed _swRedFWD3;
	private GameObject _stopWatchRedFWD4;
	private StopWatchRed _swRedFWD4;
	private GameObject _stopWatchRedFWD5;
	private StopWatchRed _swRedFWD5;
	private GameObject _stopWatchRedFWD6;
	private StopWatchRed _swRedFWD6;
	private GameObject _stopWatchRedAFT1;
	private StopWatchRed _swRedAFT1;
	private GameObject _stopWatchRedAFT2;
	private StopWatchRed _swRedAFT2;
	private GameObject _stopWatchRedAFT3;
	private StopWatchRed _swRedAFT3;
	private GameObject _stopWatchRedAFT4;
	private StopWatchRed _swRedAFT4;
	private GameObject _stopWatchBlackFWD1;
	private StopWatchBlack _swBlackFWD1;
	private GameObject _stopWatchBlackFWD2;
	private StopWatchBlack _swBlackFWD2;
	private GameObject _stopWatchBlackFWD3;
	private StopWatchBlack _swBlackFWD3;
	private GameObject _stopWatchBlackFWD4;
	private StopWatchBlack _swBlackFWD4;
	private GameObject _stopWatchBlackFWD5;
	private StopWatchBlack _swBlackFWD5;
	private GameObject _stopWatchBlackFWD6;
	private StopWatchBlack _swBlackFWD6;
	private GameObject _stopWatchBlackAFT1;
	private StopWatchBlack _swBlackAFT1;
	private GameObject _stopWatchBlackAFT2;
	private StopWatchBlack _swBlackAFT2;
	private GameObject _stopWatchBlackAFT3;
	private StopWatchBlack _swBlackAFT3;
	private GameObject _stopWatchBlackAFT4;
	private StopWatchBlack _swBlackAFT4;

	private Vectrosity.VectorLine _trackLine;
	private Color32 _trackLineColor;	
	
	private ScreenShaker _screenShaker;

	/// <summary>
	/// Turns the track point's screen position into a world position for the 3D line.
	/// </summary>
	private Camera _tk2dcamera;
	
	private AudioSource _explosionSound;

	//---------------------------------------------------------
	public void setTarget(Transform target, float leadAngle, int stopWatchNumber)
	{
		_target = target;
		_targetLeadAngle = leadAngle;
		_stopWatchNumber = stopWatchNumber;
		
		init();
		computeSolution();		
	}

	//---------------------------------------------------------
	public float getTimeToTarget()
	{
		return(_hitTime);
	}

	//---------------------------------------------------------
	void Start() 
	{
		// A single-point line of width 3, cleared and refilled every frame while the map is shown.
		_trackLine = new Vectrosity.VectorLine("Torpedo Trackline", new System.Collections.Generic.List<Vector3>(), 3.0f, Vectrosity.LineType.Points);
		_trackLineColor = new Color32(255,255,0,255);
		_trackLine.SetColor(_trackLineColor);

		// Runs init again even after setTarget did; the run counters and depth reset, while the
		// existing pivot is kept.
		init();
		
		_stopWatchRedFWD1 = GameObject.Find("Stop Watch Red FWD 1");
		_swRedFWD1 = _stopWatchRedFWD1.GetComponent<StopWatchRed>();
	
		_stopWatchRedFWD2 = GameObject.Find("Stop Watch Red FWD 2");
		_swRedFWD2 = _stopWatchRedFWD2.GetComponent<StopWatchRed>();
	
		_stopWatchRedFWD3 = GameObject.Find("Stop Watch Red FWD 3");
		_swRedFWD3 = _stopWatchRedFWD3.GetComponent<StopWatchRed>();
	
		_stopWatchRedFWD4 = GameObject.Find("Stop Watch Red FWD 4");
		_swRedFWD4 = _stopWatchRedFWD4.GetComponent<StopWatchRed>();
	
		_stopWatchRedFWD5 = GameObject.Find("Stop Watch Red FWD 5");
		_swRedFWD5 = _stopWatchRedFWD5.GetComponent<StopWatchRed>();
	
		_stopWatchRedFWD6 = GameObject.Find("Stop Watch Red FWD 6");
		_swRedFWD6 = _stopWatchRedFWD6.GetComponent<StopWatchRed>();
	
		_stopWatchRedAFT1 = GameObject.Find("Stop Watch Red AFT 1");
		_swRedAFT1 = _stopWatchRedAFT1.GetComponent<StopWatchRed>();
	
		_stopWatchRedAFT2 = GameObject.Find("Stop Watch Red AFT 2");
		_swRedAFT2 = _stopWatchRedAFT2.GetComponent<StopWatchRed>();
	
		_stopWatchRedAFT3 = GameObject.Find("Stop Watch Red AFT 3");
		_swRedAFT3 = _stopWatchRedAFT3.GetComponent<StopWatchRed>();
	
		_stopWatchRedAFT4 = GameObject.Find("Stop Watch Red AFT 4");
		_swRedAFT4 = _stopWatchRedAFT4.GetComponent<StopWatchRed>();

		_stopWatchBlackFWD1 = GameObject.Find("Stop Watch Black FWD 1");
		_swBlackFWD1 = _stopWatchBlackFWD1.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackFWD2 = GameObject.Find("Stop Watch Black FWD 2");
		_swBlackFWD2 = _stopWatchBlackFWD2.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackFWD3 = GameObject.Find("Stop Watch Black FWD 3");
		_swBlackFWD3 = _stopWatchBlackFWD3.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackFWD4 = GameObject.Find("Stop Watch Black FWD 4");
		_swBlackFWD4 = _stopWatchBlackFWD4.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackFWD5 = GameObject.Find("Stop Watch Black FWD 5");
		_swBlackFWD5 = _stopWatchBlackFWD5.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackFWD6 = GameObject.Find("Stop Watch Black FWD 6");
		_swBlackFWD6 = _stopWatchBlackFWD6.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackAFT1 = GameObject.Find("Stop Watch Black AFT 1");
		_swBlackAFT1 = _stopWatchBlackAFT1.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackAFT2 = GameObject.Find("Stop Watch Black AFT 2");
		_swBlackAFT2 = _stopWatchBlackAFT2.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackAFT3 = GameObject.Find("Stop Watch Black AFT 3");
		_swBlackAFT3 = _stopWatchBlackAFT3.GetComponent<StopWatchBlack>();
	
		_stopWatchBlackAFT4 = GameObject.Find("Stop Watch Black AFT 4");
		_swBlackAFT4 = _stopWatchBlackAFT4.GetComponent<StopWatchBlack>();
		
		_explosionSound = GetComponent<AudioSource>();
		
		// Without a ready fire solution, _solutionFound stays false and the torpedo never steers,
		// so it runs straight along its launch heading.
		if(_subScript.isFireSolutionReady())
		{
			computeSolution();
			_solutionFound = true;
		}
		else
		{
			_solutionFound = false;
		}
		
		// The foam and bubble instances are not children of the torpedo, so Update moves them to
		// it every frame and kill() removes them.
		_foamInstance = Instantiate(_foamObject);
		_foam = _foamInstance.GetComponent("ParticleSystem") as ParticleSystem;
		
		// The child named schraube1 gives the offset for the bubble emitter and the explosion
		// position.
		_propellerT = transform.Find("schraube1");	
	
		_bubblesInstance = Instantiate(_propellerBubbles);
		_bubbles = _bubblesInstance.GetComponent("ParticleSystem") as ParticleSystem;
	}
	
	//---------------------------------------------------------
	void init()
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();	
		_mainCamera = GameObject.FindGameObjectWithTag("Main Camera Script").GetComponent<MainCamera>();
		_submarine = GameObject.FindWithTag("Player");
		_subScript = _submarine.GetComponent<Submarine>();
		_mapDetail = GameObject.Find("Map Detail View").GetComponent<MapDetail>();
		_screenShaker = GameObject.Find("Map View").GetComponent<ScreenShaker>();
		_session = GameObject.Find("Session").GetComponent<Session>(); 
		_tk2dcamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();

		// Keeps the torpedo from colliding with the submarine that launches it.
		Physics.IgnoreCollision(GetComponent<Collider>(), _submarine.GetComponent<Collider>());
	
		if(_targetPivot == null)
		{
			_targetPivot = new GameObject("Torpedo Target Pivot");
		}
	
		_runningDistance = 0;
		_lastDistToTarget = 10000;
		
		_startDepth = _submarine.transform.position.y;
		
		_destroyStartTime = 0.0f;
		_destructionTriggered = false;
		
		_runStraightForward = false;
	}	
	
	//---------------------------------------------------------
	void FixedUpdate() 
	{	
		// After destroy() the torpedo gets no new velocity and no torque.
		if(_destructionTriggered)
		{
			return;
		}
		
		// The time warp multiplies speed, run distance and steering torque alike.
		float timeWarp = _session.getTimeWarp();
		
		// start torpedo	
		GetComponent<Rigidbody>().velocity = transform.TransformDirection(-Vector3.forward * Constants.TORPEDO_SPEED_UNIT * timeWarp);
		
		// Distance covered in this physics step, so at a time warp of 2 each step counts double.
		float runSpeed = Time.fixedDeltaTime * Constants.TORPEDO_SPEED * Constants.KNOTS_TO_YARD_PER_SECOND * timeWarp;
		_runningDistance += runSpeed;
		
		if(_targetPivot && _solutionFound)
		{
			Vector3 targetDir = _targetPivot.transform.position - transform.position;
			Vector3 torpedoDir = transform.forward;
			// The torpedo travels along -forward, so Vector3.Angle returns 180 when the pivot is
			// dead ahead; subtracting 180 gives the deviation, for example 150 becomes 30 degrees.
			float targetAngle = System.Math.Abs(Vector3.Angle(targetDir, torpedoDir) - 180.0f);
	
			// calculate distance to target
			float distanceToTarget = Vector3.Distance(transform.position, _targetPivot.transform.position) * Constants.METER_PER_UNIT;
			// Closest-approach check: inside 100 m, a distance larger than the previous one means
			// the torpedo has passed the pivot.
			if(distanceToTarget < 100.0f)
			{
				if(distanceToTarget > _lastDistToTarget)
				{
					_runStraightForward = true;
				}
				_lastDistToTarget = distanceToTarget;
			}
				
			if(_runStraightForward)
			{
				targetAngle = 0.0f;
			}
			
			// After a pass, the torpedo is removed once it is more than 1000 m from the pivot.
			if(_runStraightForward && distanceToTarget > 1000.0f)
			{
				destroy();
			}	
			
			// Horizontal
			float directionFactor = -Utils.angleDirection(torpedoDir, targetDir, transform.up);
			// Caps the turn rate: any deviation above 10 degrees steers as hard as 10 degrees.
			if(targetAngle > 10.0f)
			{
				targetAngle = 10.0f;
			}
			// The angle is divided by 20, so the full 10 degrees gives half of timeWarp times
			// fixedDeltaTime per step and 4 degrees gives 0.2 of it, times the sign factor.
			Vector3 torque = timeWarp * Time.fixedDeltaTime * directionFactor * transform.up * targetAngle / (10.0f * 2.0f);		
			
			GetComponent<Rigidbody>().AddTorque(torque);
		}
	}
	
	//---------------------------------------------------------
	void Update() 
	{
		// destruction triggered
		if(_destructionTriggered)
		{
			// After destruction the frame-by-frame checks follow the time since destroy(): over 2
			// s the black watch stops, over 5 s both watches rewind, and over 10 s kill() runs;
			// each check repeats every frame once its time has passed.
			_trackLine.active = false;
			if((Time.time - _destroyStartTime) > 2.0f)
			{
				switch(_stopWatchNumber)
				{
				case 0:
					_swBlackFWD1.stop();
					break;
				case 1:
					_swBlackFWD2.stop();
					break;
				case 2:
					_swBlackFWD3.stop();
					break;
				case 3:
					_swBlackFWD4.stop();
					break;
				case 4:
					_swBlackFWD5.stop();
					break;
				case 5:
					_swBlackFWD6.stop();
					break;
				case 6:
					_swBlackAFT1.stop();
					break;
				case 7:
					_swBlackAFT2.stop();
					break;
				case 8:
					_swBlackAFT3.stop();
					break;
				case 9:
					_swBlackAFT4.stop();
					break;
				}
			}
			if((Time.time - _destroyStartTime) > 5.0f)
			{
				switch(_stopWatchNumber)
				{
				case 0:
					_swBlackFWD1.rewind();
					_swRedFWD1.rewind();
					break;
				case 1:
					_swBlackFWD2.rewind();
					_swRedFWD2.rewind();
					break;
				case 2:
					_swBlackFWD3.rewind();
					_swRedFWD3.rewind();
					break;
				case 3:
					_swBlackFWD4.rewind();
					_swRedFWD4.rewind();
					break;
				case 4:
					_swBlackFWD5.rewind();
					_swRedFWD5.rewind();
					break;
				case 5:
					_swBlackFWD6.rewind();
					_swRedFWD6.rewind();
					break;
				case 6:
					_swBlackAFT1.rewind();
					_swRedAFT1.rewind();
					break;
				case 7:
					_swBlackAFT2.rewind();
					_swRedAFT2.rewind();
					break;
				case 8:
					_swBlackAFT3.rewind();
					_swRedAFT3.rewind();
					break;
				case 9:
					_swBlackAFT4.rewind();
					_swRedAFT4.rewind();
					break;
				}			
			}
			if((Time.time - _destroyStartTime) > 10.0f)
			{
				kill();
			}
			
			return;
		}
		
		// Check at which position we are
		if(_runningDistance > Constants.TORPEDO_MAX_DISTANCE)
		{
			// The rest of this frame still runs, and the destroyed branch takes over from the next
			// frame.
			destroy();
		}
		
		// calculate premultiplied color
        float ambientLight = RenderSettings.ambientLight.b;
        // The blue part of the ambient light, clamped to 0.25..1, becomes the foam's alpha, so the
        // foam dims in the dark but never fades below 0.25.
        ambientLight = Mathf.Clamp(ambientLight, 0.25f, 1.0f);
		
		// Foam
		_foam.transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
		_foam.startColor= new Color(1.0f, 1.0f, 1.0f, ambientLight);
		
		// Propeller
		_bubbles.transform.position = transform.position + transform.TransformDirection(_propellerT.localPosition);
		
		// all parts up until surface, up in view of the periscope
		_startDepth += 0.1f * Time.deltaTime;
		// Keeps the torpedo from rising above the surface at y 0.
		if(_startDepth > 0.0f)
		{
			_startDepth = 0.0f;
		}
		
		if(_foamParticles == null || _foamParticles.Length < _foam.maxParticles)
		{
			_foamParticles = new ParticleSystem.Particle[_foam.maxParticles];
		}
		
		// GetParticles returns how many live particles it copied, and only that many are pinned
		// and written back.
		int numParticlesAlive = _foam.GetParticles(_foamParticles);
		
		for (int i=0; i < numParticlesAlive; i++)
		{
			float surfaceY = 0.0f;
			// Flattens every live foam particle onto the water surface.
			_foamParticles[i].position = new Vector3(_foamParticles[i].position.x, surfaceY, _foamParticles[i].position.z);
		}
		
		// Apply the particle changes to the Particle System
		_foam.SetParticles(_foamParticles, numParticlesAlive);
		
		// Set transform for entire torpedo object
		transform.position = new Vector3(transform.position.x, _startDepth - 0.11433798f, transform.position.z);
		
		// Trackline
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		bool mapState = (currentState == ViewStateManager.State.MapView);
		bool submMapState = _subScript.isInDetailMap();		
		// The track point is drawn only in the map view while the submarine is in the detail map;
		// otherwise the line is hidden.
		if(mapState && submMapState)
		{
			float shakeX = _screenShaker.getDX();
			float shakeY = _screenShaker.getDY();
			
			_trackLine.active = true;
			_trackLine.points3.Clear();		
	
			Vector2 submPos = _subScript.getMapPosition();
			Vector2 torpPos = Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), submPos);

			// calculate zoom
			float zoom = _mapDetail.getMapZoom();
			Vector2 finalPos = zoom * Utils.mapToDetailMapCoordinates(torpPos, submPos);
			// The torpedo's offset from the submarine, converted to detail-map coordinates and
			// scaled by the zoom.
			Vector2 subMapPos = zoom * Utils.mapToDetailMapCoordinates(torpPos - submPos, submPos);	
	
			float subMapFinalX = subMapPos.x;
			float subMapFinalY = subMapPos.y;
			// Scales from the reference height SCREEN_Y to real pixels, so a screen twice that
			// height doubles the offset.
			finalPos.x = (subMapFinalX * Screen.height) / Constants.SCREEN_Y;
			finalPos.y = (subMapFinalY * Screen.height) / Constants.SCREEN_Y;
				
			// The screen centre plus the offset plus the current shake; 3.25 is the depth that
			// ScreenToWorldPoint uses.
			Vector3 finalCamPos = new Vector3((Screen.width / 2.0f) + finalPos.x + shakeX, (Screen.height / 2.0f) + finalPos.y + shakeY, 3.25f);
			Vector3 centerCamPos = new Vector3((Screen.width / 2.0f), (Screen.height / 2.0f), 3.25f);
			
			// Points off screen are not added, so the line is empty in that frame.
			if(finalCamPos.x > 0.0f && finalCamPos.x < Screen.width && finalCamPos.y > 0.0f && finalCamPos.y < Screen.height)
			{
				_trackLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(finalCamPos));
			}
	
			_trackLine.SetColor(_trackLineColor);
			_trackLine.Draw3D();
		}
		else
		{
			_trackLine.active = false;
		}
	}

	//---------------------------------------------------------
	void OnCollisionEnter(Collision collision) 
	{
		if(_destructionTriggered)
		{
			return;
		}
		// destroy() runs before the damage check and moves the torpedo down to y -1000.
		destroy();
		
		// If in flight for over 200m, may cause damage
		if(_runningDistance > Constants.TORPEDO_SAFETY_DISTANCE)
		{
			Ship hitShip = collision.collider.GetComponent<Ship>();
			GameObject hittedObject = collision.gameObject;
			Rigidbody hittedBody = hittedObject.GetComponent<Rigidbody>();
			
			Vector3 hitPoint = collision.contacts[0].point;
			// Hits on anything without a Ship component end here, with no count and no damage.
			if(!hitShip)
			{
				return;
			}
			
			GameData._instance._hitTorpedos++;

			// Only the first two hits on a ship push it, with an impulse along the travel
			// direction scaled by 1/5 plus upward, all times 50.
			if(hitShip.getHitsCount() < 2)
			{
				hittedBody.AddForceAtPosition(50.0f * (-transform.forward / 5.0f + transform.up), hitPoint, ForceMode.Impulse);
			}

			hitShip.setTorpedoHitPosition(hitPoint);
		}
	}

	//---------------------------------------------------------
	void destroy()
	{
		// Guarded, so the collision, range and miss paths can all call it and only the first call
		// counts.
		if(!_destructionTriggered)
		{
			// To avoid destroying process
			transform.position = new Vector3(transform.position.x, -1000.0f, transform.position.z);
			
			_destructionTriggered = true;
			// The start time for the 2, 5 and 10 second steps in Update.
			_destroyStartTime = Time.time;
			_foam.Stop();
			_bubbles.Stop();
			
			// If in flight for over 200m
 			if(_runningDistance > Constants.TORPEDO_SAFETY_DISTANCE)			
			{
				// Explosion within zoom-in?
				ViewStateManager.State currentState = _viewStateManager.getCurrentState();
				// Explosion effects and sound appear only past the safety distance and outside the
				// map view; otherwise the fields stay null and kill() skips them.
				if(currentState != ViewStateManager.State.MapView)
				{
					_explosionInstance = Instantiate(_explosion);
					
					// Placed on the surface above the torpedo plus the propeller offset; the
					// height is forced to 0 because the torpedo has already been moved to y -1000.
					Vector3 hitPosition = new Vector3(transform.position.x, 0.0f, transform.position.z) + transform.TransformDirection(_propellerT.localPosition);
					_explosionInstance.transform.position = hitPosition;	
					
					_explosionFountainInstance = Instantiate(_explosionFountain);
					_explosionFountainInstance.transform.position = hitPosition;
					
					_explosionSound.Play();
				}
				else
				{
					_explosionInstance = null;
					_explosionFountainInstance = null;
				}
			}
			else
			{
				_explosionInstance = null;
				_explosionFountainInstance = null;
			}
		}
	}

	//---------------------------------------------------------
	void kill()
	{
		// Decrease counter
		Submarine scr = _submarine.GetComponent<Submarine>();
		// Tells the submarine that one fewer torpedo is running.
		scr.decreaseTorpedosRunning();
	
		// Final destruction
		Object.Destroy(_targetPivot);
		Object.Destroy(_foamInstance);
		Object.Destroy(_bubblesInstance);
		if(_explosionInstance != null)
		{
			Object.Destroy(_explosionInstance);
		}
		if(_explosionFountainInstance != null)
		{
			Object.Destroy(_explosionFountainInstance);
		}
		Object.Destroy(transform.gameObject);
		
		// Final cleanup of vectorline
		Vectrosity.VectorLine.Destroy(ref _trackLine);
	}

	//---------------------------------------------------------
	void computeSolution()
	{
		// With no target, the pivot and _hitTime stay as they were.
		if(!_target)
		{
			return;
		}
			
		// Only the horizontal offset is rotated; with a lead angle of 0, leadDelta is zero and P2
		// is the target's own position.
		Vector3 V = _target.position - transform.position;
		V.y = 0.0f;
		Vector3 V2 = Quaternion.AngleAxis(_targetLeadAngle, new Vector3(0,1,0)) * V;
		Vector3 leadDelta = V2 - V;
		
		Vector3 P1 = transform.position;
		Vector3 P2 = _target.position - leadDelta;
		Vector3 D = P2 - P1;
		
		Vector3 T1 = P2;
		
		// The target's Rigidbody velocity is taken as constant while the torpedo runs.
		Vector3 T2 = _target.GetComponent<Rigidbody>().velocity;
		
		Vector3 Cross1 = Vector3.Cross(D, T2);
		
		float A = D.sqrMagnitude;
		float B = Cross1.sqrMagnitude;
		
		float speedSpeed = Constants.TORPEDO_SPEED_UNIT_SQ;
		// Solving |D + t·T2| = s·t gives (s²−|T2|²)t² − 2(D·T2)t − |D|² = 0, whose discriminant
		// reduces to s²|D|² − |D×T2|²; below zero there is no intercept and the pivot stays at P2.
		float discrim = speedSpeed * A - B;
		
		if(discrim >= 0)
		{
			float DotP1T2 = (D.x * T2.x + D.y * T2.y + D.z * T2.z);
			
			float DotT2T2 = (T2.x * T2.x + T2.y * T2.y + T2.z * T2.z);
			
			// The positive root. For example, with D=(100,0,0), T2=(0,0,3) and s²=25, the
			// discriminant is 250000−90000, so t=(400+0)/16=25, and the target at (100,0,75) is
			// 125 away, which is 5·25.
			_hitTime = ((Mathf.Sqrt(discrim) + DotP1T2) / (speedSpeed - DotT2T2));
			
			T1 = P2 + _hitTime * T2;
		}
		
		_targetPivot.transform.position = T1;
	}
}
