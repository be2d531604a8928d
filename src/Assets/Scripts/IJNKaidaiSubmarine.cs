/*
 * Runs one enemy submarine that fights the player's submarine on the surface. Awake loads the map
 * icons, finds the model parts by hierarchy path and sets the ship's stats. Each frame, Update
 * runs the base update first. It then checks for ramming and, while the player's bridge is above
 * water and within detection range, steers the ship; collision avoidance can override that
 * steering. turnGuns slews the deck gun, sets its pitch from the range and decides whether to
 * shoot. fireGuns enforces a reload interval that depends on difficulty and launches the bullet.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;


public class IJNKaidaiSubmarine : Ship
{

    protected Transform _propeller2;

    public ParticleSystem _bubbles2;
    public ParticleSystem _bubblesTrail2;

	private UnityEngine.Object _bullet;
	private Transform _gunYaw;
	public GameObject _gunMuzzleFire;
	public ParticleSystem _gunMuzzleFireSmoke;
	private Transform _gunMuzzleFirePosition;
	private GameObject _gunMuzzleFireInstance;
	private ParticleSystem _gunMuzzleFireSmokeInstance;
	private float _gunPitch;
	private float _gunFireStartTime;
	private bool _fireGun = false;
	float _gunDeltaPosition;


    private void Awake()
    {
        initialize();
		// Both map icons start with their renderers switched off.
		_mapIconPosition = (GameObject) Instantiate(Resources.Load("Map Enemy Submarine Position", typeof(GameObject)));
		_mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		
		_mapIconCourse = (GameObject) Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
		_mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
		_mapIconCourse.GetComponent<Renderer>().enabled = false;

		_gunYaw = transform.Find("ROOT/kanone1/ijn_kaidai_sub_canon");
		_gunMuzzleFirePosition = transform.Find("ROOT/kanone1/ijn_kaidai_sub_canon/ROOT/schuss1");
		_bullet = Resources.Load("Destroyer Bullet");
		// Starting pitch; it is kept until turnGuns first sees the submarine closer than 2600
		// yards.
		_gunPitch = 10.0f;
		
		_bow = transform.Find("ROOT/bug");
        _tail = transform.Find("ROOT/heck");

		_propeller2 = transform.Find("ROOT/schraube2/ijn_freighter_schraube");

		// The attack run starts out as finished, so the first approach closer than 500 yards
		// begins a new run.
		_newAttackRunPreparationStarted = false;
		_newAttackRunPreparationFinished = true;
		 
        _class = "Submarine";
        
        _isWarShip = true;
        _isSubmarine = true;
		
        _maxVelocity = 20.0f;
        _maxPossibleVelocity = _maxVelocity; 
        
        _hullHitpoints = 100;
        _maxHullHitPoints = _hullHitpoints;

        _tons = 2000;

        _removalDepth = -1.5f;

    }

	
	/// <summary>
	/// These two flags are always opposite: started is true and finished is false while a run is
	/// under way, and both flip back once the distance grows past 500 yards.
	/// </summary>
	protected bool _newAttackRunPreparationStarted;
	protected bool _newAttackRunPreparationFinished;
		
    private void Update()
    {
        update();

        if (_isSinking)
            return;

		float timeWarp = _session.getTimeWarp(); // real "timeWarp"
		if (timeWarp > 4000.0f) // timeWarp higher than 4000 indicates session is paused, -> set to normal
			timeWarp = 1.0f;
		
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		
		bool isMapViewState = viewState == ViewStateManager.State.MapView;
		bool isSubmarineInDetailMap = _submarine.isInDetailMap();
		
		Vector3 submarinePosition;
		Vector3 ourPosition;
		int distance;
		
		EstimatedSubmarinePosition posFix = _submarine.getEstimatedPosition();
		// In map view with the submarine in the detail map, positions are map-local with the
		// submarine at the origin, so distance is measured in that space.
		if (isMapViewState && isSubmarineInDetailMap)
		{
			Vector2 estimatedSubmarineMapPos = posFix.getLastKnownMapPosition();
			Vector2 submarinePositionMap = Vector2.zero;
			Vector2 ourPositionMap = Utils.mapToLocalCoordinates(_mapPos, estimatedSubmarineMapPos);
			
			submarinePosition = new Vector3(submarinePositionMap.x, 0.0f, submarinePositionMap.y);
			ourPosition = new Vector3(ourPositionMap.x, 0.0f, ourPositionMap.y);
			distance = (int) (Constants.UNIT_TO_YARD * Vector3.Distance(submarinePosition, ourPosition));
		}
		else
		{
			submarinePosition = posFix.getLastKnownRealPosition();
			ourPosition = transform.position; // set actual position
			distance = (int) (Constants.UNIT_TO_YARD * Vector3.Distance(submarinePosition, ourPosition));
		}

		// Closer than 60 yards in periscope view counts as being rammed; checking the WRECKED
		// status makes the damage happen only once.
		if (distance < 60 && _viewStateManager.getCurrentState() == ViewStateManager.State.PeriscopeView && // sub has been rammed 
			_submarine.getSystems().getConningTowerStatus() != Systems.Status.WRECKED)
		{
			_submarine.getSystems().setConningTowerStatus(Systems.Status.WRECKED); // break observation equipment
			_submarine.movePeriscopeDown(true);
			_viewStateManager.requestState(ViewStateManager.State.SystemView, 0.25f, false);
			
			_submarine.shakeScreens(1.0f);
		}
	
		// While the bridge is under water the ship stops hunting and keeps its last rudder, unless
		// collision avoidance below changes it.
		if (_submarine.isBridgeUnderWater())
		{
			_isHuntingSubmarine = false;
		}
		else
		{
			if (isSubmarineInDetectionRange(submarinePosition, ourPosition, distance))
			{
				_isHuntingSubmarine = true;
				
				setMaxVelocity();
				
				Vector3 directionToSubmarine = submarinePosition - ourPosition;
				Vector3 shipOrientation = transform.forward;
				// Facing straight at the submarine gives an Angle of 0 and a deltaAngle of 180;
				// facing directly away gives 0.
				float deltaAngle = Mathf.Abs(Vector3.Angle(directionToSubmarine, shipOrientation) - 180);
				float shipRotationDirection = Utils.angleDirection(shipOrientation, directionToSubmarine, transform.up);
				 
				Vector3 submarinePositionToShip = ourPosition - submarinePosition;
				Vector3 submarineOrientation = _submarine.transform.forward;
				
				if (!_newAttackRunPreparationStarted && _newAttackRunPreparationFinished && distance < 500)
				{
					_newAttackRunPreparationStarted = true;
					_newAttackRunPreparationFinished = false;
				}
				
				if (_newAttackRunPreparationStarted && distance > 500)
				{
					UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000.0f));
					
					float rotPos = UnityEngine.Random.Range(0.0f, 0.0f);
					
					_newAttackRunPreparationStarted = false;
					_newAttackRunPreparationFinished = true;
				}
				
				// Outside a run, the ship steers by the side value until deltaAngle is 1 or less.
				// During a run it holds -0.5 rudder; otherwise it keeps its course.
				if (_newAttackRunPreparationFinished && deltaAngle > 1.0f)
				{
					_currentRudder = shipRotationDirection;
				}
				else if (_newAttackRunPreparationStarted)
				{
					_currentRudder = -0.5f;
				}
				else
				{
					_currentRudder = 0.0f;
				}
			}
		}
 
		// Any nonzero result from collision avoidance replaces the rudder chosen above.
		int result = avoidCollisionWithOtherShips();
		if (result != 0)
		{
			_currentRudder = result;
		}
		
		
		// The propeller turns 10 degrees per frame at full speed and 5 at half speed.
		float RPM = 10.0f * _newVelocity / _maxVelocity;
		_propeller2.Rotate(new Vector3(0.0f, 0.0f, -RPM));

		turnGuns();  
    }
	
	
	private void turnGuns()
	{
		Vector3 submarinePosition = _submarine.transform.position;
		Vector3 shipPosition = transform.position;
			
		Vector3 directionToSubmarine = submarinePosition - shipPosition;
		Vector3 gunOrientation = _gunYaw.forward;
		
		// Same measure as in Update, but for the gun. Fire needs a value below 3.
		float deltaAngle = Mathf.Abs(Vector3.Angle(directionToSubmarine, gunOrientation) - 180);
		float gunRotationDirection = -Utils.angleDirection(gunOrientation, directionToSubmarine, transform.up);
		
		int distanceToSubmarine = (int) (Constants.UNIT_TO_YARD * Vector3.Distance(submarinePosition, shipPosition));
		
		// Pitch is piecewise linear: 0 below 200 yards, up to 5.6 at 1200, 12.2 at 1900 and 29 at
		// 2600. For example, 1550 yards gives 5.6 + 6.6*350/700 = 8.9. At 2600 yards or more the
		// previous pitch stays.
		if (distanceToSubmarine < 2600)
		{
			if (distanceToSubmarine < 200)
			{
				_gunPitch = 0.0f; // emperical data
			}
			else if	(distanceToSubmarine < 1200)
			{
				_gunPitch = (5.6f * distanceToSubmarine / 1200);
			}
			else if (distanceToSubmarine < 1900)
			{
				_gunPitch = 5.6f + (6.6f * (distanceToSubmarine - 1200) / (1900 - 1200));
			} 
			else
			{
				_gunPitch = 12.2f + (16.8f * (distanceToSubmarine - 1900) / (2600 - 1900));
			}
		}
		
		// The gun yaws at up to 25 degrees per second, scaled by the direction value.
		_gunYaw.Rotate(Vector3.up, gunRotationDirection * Time.deltaTime * 25.0f);

		
		// fire
		bool clearAngle = false;
		Vector3 ramOrigin = transform.position;
		Vector3 ramDirection = _submarine.transform.position;
		// Only the middle 60% of the line between the two ships is tested, so the segment stops
		// short of both endpoints.
		Vector3 ramStart = Vector3.Lerp(ramOrigin, ramDirection, 0.20f);
		Vector3 ramEnd = Vector3.Lerp(ramOrigin, ramDirection, 0.80f);
		if (!Physics.Linecast(ramStart, ramEnd))
		{
			clearAngle = true;
		}
		// The gun holds fire when the ship nearest the submarine is within 200 yards of it.
		Ship closestShip = _shipsManager.getClosestShipToSubmarine(_id);
		if (closestShip != null)
		{
			int targetDistance = (int) (Constants.UNIT_TO_YARD * Vector3.Distance(_submarine.transform.position, closestShip.transform.position));
			if (targetDistance < 200)
			{
				clearAngle = false;
			}
		}
		if (_submarine.isBridgeUnderWater())
		{
			clearAngle = false;
		}

		// Below half hull strength the gun never fires; for example, 40 of 100 hitpoints gives 40.
		float normalizedHullHitpoints = 100.0f * _hullHitpoints / _maxHullHitPoints;
		if (normalizedHullHitpoints < 50.0f)
		{
			clearAngle = false;
		}
		
		if (deltaAngle < 3.0f && distanceToSubmarine > 100 && distanceToSubmarine < 2600 && clearAngle)
		{
			fireGuns();
		}
	}
	
	
	private void fireGuns()
	{
		// The gun reloads in real time: 15 s on EASY, 10 s on MEDIUM, 8 s on HARD.
		// _gunFireStartTime starts at 0, so the first shot waits for that long after startup.
		float time = (Time.realtimeSinceStartup - _gunFireStartTime);
		int addTime = 0;
		switch (Preferences._instance._difficulty)
		{
			case Preferences.Difficulty.EASY:
				addTime = 5;
				break;
			case Preferences.Difficulty.MEDIUM:
				addTime = 0;
				break;
			case Preferences.Difficulty.HARD:
				addTime = -2;
				break;
		}
		if (time < 10.0f + addTime)
		{
			return;
		}

		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		// Muzzle effects are only spawned outside map view, but the bullet below is fired in every
		// view.
		if (viewState != ViewStateManager.State.MapView)
		{
			_gunMuzzleFireInstance = GameObject.Instantiate(_gunMuzzleFire);
			Vector3 muzzleFlashPosition = new Vector3(_gunMuzzleFirePosition.position.x, _gunMuzzleFirePosition.position.y, _gunMuzzleFirePosition.position.z); 
			_gunMuzzleFireInstance.transform.position = muzzleFlashPosition;
	
			_gunMuzzleFireSmokeInstance = ParticleSystem.Instantiate(_gunMuzzleFireSmoke);
			_gunMuzzleFireSmokeInstance.transform.position = muzzleFlashPosition;
			_gunMuzzleFireSmokeInstance.Play();
	
			// The flash is removed after 2 seconds and the smoke after 3.
			GameObject.Destroy(_gunMuzzleFireInstance, 2.0f);
			GameObject.Destroy(_gunMuzzleFireSmokeInstance.gameObject, 3.0f);
		}

		_gunFireStartTime = Time.realtimeSinceStartup;

		// Reseeds Unity's global random generator from real time in milliseconds.
		UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000.0f));

		float xAddition = Random.Range(-0.0f, 0.0f);
		// Euler X takes the range-based pitch and Y takes the gun's current world yaw.
		Vector3 position = new Vector3(_gunPitch, _gunYaw.rotation.eulerAngles.y, 0.0f);
		GameObject clone = (GameObject) Instantiate(_bullet, _gunMuzzleFirePosition.position, Quaternion.Euler(position));
		clone.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());
		// The push runs along the bullet's local backward axis, with an impulse between 9.7 and
		// 10.3.
		Vector3 bulletDirection = clone.transform.TransformDirection(-Vector3.forward);
		clone.GetComponent<Rigidbody>().AddForce((10.0f + Random.Range(-0.3f, 0.3f)) * bulletDirection, ForceMode.Impulse);
	}

}
