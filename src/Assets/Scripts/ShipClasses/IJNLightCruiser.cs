/*
 * Runs a light cruiser escort. Each frame it runs the shared ship update, estimates its range to
 * the submarine, and then either hunts the submarine or returns to its escort course. While
 * hunting it steers at the estimated position plus a random offset that grows with each run. It
 * drops depth charges on a 2 s cadence when close, loops out past 1000 yards to start each new
 * attack run, and launches flares at night. Once the run limit is reached or contact is lost, it
 * steers back to a pivot that keeps moving along its recorded course, then restores its speed and
 * heading. Turret aiming and firing run through turnGuns and fireGuns on every frame in which the
 * ship is not sinking.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Vectrosity;

public class IJNLightCruiser : Ship
{
	public ParticleSystem _bubbles2;
	public ParticleSystem _bubblesTrail2;
	public ParticleSystem _pipeSmoke2;
	public ParticleSystem _pipeSmoke3;
	/// <summary>
	/// Muzzle-fire prefabs and smoke emitters are cloned for each salvo in fireGuns and destroyed a
	/// few seconds later.
	/// </summary>
	public GameObject _gunMuzzleFire1;
	public ParticleSystem _gunMuzzleFireSmoke1;
	public GameObject _gunMuzzleFire2;
	public ParticleSystem _gunMuzzleFireSmoke2;

	protected Transform _propeller2;
	protected Transform _pipe2;
	protected Transform _pipe3;
	
	private MainCamera _mainCamera;

	/// <summary>
	/// Only one flare exists at a time: _tracerBulletGO is the live instance, and
	/// _tracerBulletStartTime is negative while no flare is in flight.
	/// </summary>
	private UnityEngine.Object _tracerBullet;
	private GameObject _tracerBulletGO;
	/// <summary>
	/// Per-frame drift applied after the 3 s climb; its y is fixed at -0.003, so the flare always
	/// sinks.
	/// </summary>
	private Vector3 _tracerBulletWindChange;
	private Light _tracerBulletLight;
	private float _tracerBulletLightChangeTime;
	/// <summary>
	/// The light intensity eases toward this target, which fireTracerBullet re-picks each second.
	/// </summary>
	private float _tracerBulletLightNewIntensity;
	private float _tracerBulletStartTime;
	/// <summary>
	/// Upward step per frame during the climb; it is reset to 0.25 at launch and then decays.
	/// </summary>
	private float _tracerBulletVelocity;

	private bool _startFiringTracerBullets;

	private Light _todSkyLight;

	private UnityEngine.Object _bullet;

	private Transform _gunYaw1;
	private Transform _gunMuzzleFirePosition1;
	private GameObject _gunMuzzleFireInstance1;
	private ParticleSystem _gunMuzzleFireSmokeInstance1;
	
	private Transform _gunYaw2;
	private Transform _gunMuzzleFirePosition2;
	private GameObject _gunMuzzleFireInstance2;
	private ParticleSystem _gunMuzzleFireSmokeInstance2;
	
	/// <summary>
	/// Elevation in degrees given to bullets, recomputed from range in turnGuns; it keeps its last
	/// value when the submarine is 2600 yards or farther away.
	/// </summary>
	private float _gunPitch;
	/// <summary>
	/// Realtime of the last salvo; the difficulty cooldown in fireGuns counts from here.
	/// </summary>
	private float _gunFireStartTime;
	private bool _fireGun;
	private float _gunDeltaPosition;

	/// <summary>
	/// Pass flags: started is set on closing within 100 yards, and finished stays false from then
	/// until the ship opens past 1000 yards; the ship only steers at the target while finished is
	/// true.
	/// </summary>
	protected bool _newAttackRunPreparationStarted;
	protected bool _newAttackRunPreparationFinished;

	/// <summary>
	/// Course held before the hunt began; _originalVelocity is -1 while nothing is recorded.
	/// </summary>
	protected float _originalHeading;
	protected float _originalVelocity;

	protected int _depthCharges;
	protected bool _newDepthChargeDroppedMessageSent;
	/// <summary>
	/// Warped seconds accumulated toward the next depth charge.
	/// </summary>
	protected float _passedTimeForDepthCharge;
	/// <summary>
	/// Realtime of the last depth-charge message, used to space these messages at least 20 s apart.
	/// </summary>
	protected float _lastDepthChargesDropTime;

	/// <summary>
	/// Return point, advanced along _originalHeadingVector each frame so it tracks where the ship
	/// would be had it stayed on course.
	/// </summary>
	protected Vector3 _originalPositionPivot;
	protected Vector3 _originalHeadingVector;
	protected bool _reachedOriginalPositionAgain;

	/// <summary>
	/// Added to the estimated submarine position when steering; each new run adds another random
	/// amount, so the offset can build up.
	/// </summary>
	protected Vector3 _additionalDeviationForAttackRun;

	/// <summary>
	/// True while not engaging; it is cleared when the submarine is spotted.
	/// </summary>
	protected bool _lostContactToSubmarine;
	protected int _numberOfAttackRuns;
	protected int _currentNumberOfAttackRuns;

	/// <summary>
	/// Loads the map icons with their renderers off, finds the model parts by node path, and sets
	/// the starting state and class stats.
	/// </summary>
	private void Awake()
	{
		initialize();

		_mapIconPosition = (GameObject)Instantiate(Resources.Load("Map Warship Position", typeof(GameObject)));
		_mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		
		_mapIconCourse = (GameObject)Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
		_mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
		_mapIconCourse.GetComponent<Renderer>().enabled = false;

		_mainCamera = GameObject.FindGameObjectWithTag("Main Camera Script").GetComponent<MainCamera>();
		
		_bow = transform.Find("ROOT/bug");
		_tail = transform.Find("ROOT/heck");
		
		_pipe = transform.Find("ROOT/schornstein1");
		_pipe2 = transform.Find("ROOT/schornstein2");
		_pipe3 = transform.Find("ROOT/schornstein3");

		_propeller2 = transform.Find("ROOT/schraube2/ijn_freighter_schraube");
		
		_gunYaw1 = transform.Find("ROOT/kanone1/ijn_l-cruiser_canon");
		_gunMuzzleFirePosition1 = transform.Find("ROOT/kanone1/ijn_l-cruiser_canon/ROOT/schuss1");
		
		_gunYaw2 = transform.Find("ROOT/kanone2/ijn_l-cruiser_canon");
		_gunMuzzleFirePosition2 = transform.Find("ROOT/kanone2/ijn_l-cruiser_canon/ROOT/schuss1");
		
		_bullet = Resources.Load("Destroyer Bullet");
		_gunPitch = 10f;

		_tracerBullet = Resources.Load("Tracer Bullet");
		_tracerBulletStartTime = -1f;
		_tracerBulletVelocity = 0.1f;
		_tracerBulletLightChangeTime = 0f;
		_tracerBulletLightNewIntensity = 2f;
		
		_startFiringTracerBullets = false;

		_newAttackRunPreparationStarted = false;
		// Finished starts true so that the first approach can steer toward the submarine.
		_newAttackRunPreparationFinished = true;
		_originalVelocity = -1f;

		_depthCharges = 40;
		_newDepthChargeDroppedMessageSent = false;
		_passedTimeForDepthCharge = 0f;
		_lastDepthChargesDropTime = 0f;

		_originalPositionPivot = Vector3.zero;
		_originalHeadingVector = Vector3.zero;

		_reachedOriginalPositionAgain = false;
		
		_additionalDeviationForAttackRun = Vector3.zero;

		_lostContactToSubmarine = true;
		_numberOfAttackRuns = 3;
		// With the counter starting at 1 and a limit of 3, hunting ends at the second loop-out
		// past 1000 yards, so the ship makes two passes.
		_currentNumberOfAttackRuns = 1;

		_todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();

		_class = "Light Cruiser";
		_isWarShip = true;
		
		_maxVelocity = 35f;
		_maxPossibleVelocity = _maxVelocity;
		
		_hullHitpoints = 250;
		_maxHullHitPoints = _hullHitpoints;
		
		_tons = 5500;
		_removalDepth = -5f;
	}

	/// <summary>
	/// Order matters here. The shared update and particles run first, then an early return while
	/// sinking that still lets an airborne flare finish. After that come the distance estimate and
	/// the hunt or return logic, then collision avoidance, which overrides the rudder. The
	/// propeller, turrets and pivot run last.
	/// </summary>
	void Update()
	{
		update();

		updateAdditionalParticles();
    
		if (_isSinking)
		{
			_startFiringTracerBullets = false;
			fireTracerBullet();
			return;
		}
		
    	// Warp factors above 4000 count as 1 for depth-charge timing.
    	float timeWarp = _session.getTimeWarp();
    	if (timeWarp > 4000f)
    	{
    		timeWarp = 1f;
	   	}
		
	    ViewStateManager.State state = _viewStateManager.getCurrentState();
   		bool mapView = (state == ViewStateManager.State.MapView);
    	bool detailMap = _submarine.isInDetailMap();

    	Vector3 submPosition;
    	Vector3 currentPosition;
    	int distanceFromSubmarine;

    	EstimatedSubmarinePosition estimatedPosition = _submarine.getEstimatedPosition();
    	
    	// On the detail map, distance is measured in map space. The submarine is taken as the
    	// origin, and the cruiser's own map position is converted relative to the last known
    	// submarine map position and scaled to yards.
    	if (mapView == true && detailMap == true)
    	{
    		Vector2 lastKnownRealPosition = estimatedPosition.getLastKnownMapPosition();
   			
    		Vector2 lastKnownMapPosition = _mapPos;
    		Vector2 submMapPosition = Vector2.zero;

		    Vector2 submMapPositionTransform = Utils.mapToLocalCoordinates(lastKnownMapPosition, lastKnownRealPosition);
			
    		submPosition = new Vector3(submMapPosition.x, 0f, submMapPosition.y);
   			currentPosition = new Vector3(submMapPositionTransform.x, 0f, submMapPositionTransform.y);

    		distanceFromSubmarine = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(submPosition, currentPosition));
	    }
    	else
    	{
    		// Elsewhere, distance is taken in world space from the last known position, not from
    		// the submarine's true one.
    		submPosition = estimatedPosition.getLastKnownRealPosition();
	    	currentPosition = base.transform.position;
    		distanceFromSubmarine = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(submPosition, currentPosition));
	    }

		fireTracerBullet();
    	
    	// The offset is applied after range is measured, so it shifts the steering target and the
    	// position given to the detection check, but not the reported range.
    	submPosition += _additionalDeviationForAttackRun;

		// Passing within 60 yards while the player is at the periscope wrecks the conning tower;
		// the status check keeps this from repeating.
		if (distanceFromSubmarine < 60 && 	_viewStateManager.getCurrentState() == ViewStateManager.State.PeriscopeView && 
			_submarine.getSystems().getConningTowerStatus() != Systems.Status.WRECKED)
    	{
			_submarine.getSystems().setConningTowerStatus(Systems.Status.WRECKED);
			_submarine.movePeriscopeDown(false);
			_viewStateManager.requestState(ViewStateManager.State.SystemView, 0.25f, false);

			_submarine.shakeScreens(1.0f);
		}
	
	    // Only runs while out of contact. In detection range it updates the estimate's range and
	    // aspect, and it re-engages when the submarine is spotted with a detection chance above 20
	    // and runs remain.
	    if (_lostContactToSubmarine == true && isSubmarineInDetectionRange(submPosition, currentPosition, distanceFromSubmarine) == true)
    	{
    		estimatedPosition.setDistanceFromDestroyer(distanceFromSubmarine);

	    	Vector3 targetDirection = submPosition - currentPosition;

       		Vector3 forward = transform.forward;

       		// The angle is folded against the reversed forward axis, which matches the -forward
       		// direction used for the course vector and the bullets; 0 means the target lies dead
       		// along that axis.
       		float angleToTarget = Mathf.Abs(Vector3.Angle(targetDirection, forward) - 180f);

  	    	float angleToTurn = Utils.angleDirection(forward, targetDirection, transform.up);

  	    	Vector3 directionToMe = currentPosition - submPosition;

    	   	Vector3 directionOfSubmarine = _submarine.transform.forward;
  	    	estimatedPosition.setHeadingToDestroyer(Mathf.Abs(Vector3.Angle(directionToMe, directionOfSubmarine) - 180f));

      		if (estimatedPosition.isSpotted() == true && estimatedPosition.getDetectionChance() > 20 && _currentNumberOfAttackRuns < _numberOfAttackRuns)
	      	{
       			_lostContactToSubmarine = false;
       			_currentNumberOfAttackRuns = 1;
	      	}
    	}

		if (_lostContactToSubmarine == false && _currentNumberOfAttackRuns < _numberOfAttackRuns)
    	{
    		_isHuntingSubmarine = true;
    		
    		// On the first hunting frame it records speed, heading, a course vector (speed
    		// converted from knots, along -forward) and the current position as the return pivot.
    		if (_originalVelocity < 0f)
	    	{
	    		_originalVelocity = getSetVelocity();
	    		_originalHeading = base.transform.rotation.eulerAngles.y;
				_originalHeadingVector = transform.TransformDirection(-Vector3.forward * _originalVelocity * Constants.KNOTS_TO_UNIT_PER_SECOND);
				_originalPositionPivot = transform.position;

				_reachedOriginalPositionAgain = false;
	    	}

	    	setMaxVelocity();

    		// Flares start only when the sky light is below 0.2 and the range is under 1000 yards;
    		// the flag stays on until the hunt ends.
    		if (_todSkyLight.intensity < 0.2f && distanceFromSubmarine < 1000)
	    	{
    			_startFiringTracerBullets = true;
	    	}

			// Charges drop only within 110 yards of a submarine whose bridge is under water, one
			// every 2 warped seconds; the timer keeps its value while these conditions lapse.
			if (distanceFromSubmarine < 110 && _submarine.isBridgeUnderWater() && _depthCharges > 0)
	    	{
    			_passedTimeForDepthCharge += timeWarp * Time.deltaTime;
    			
		    	if (_passedTimeForDepthCharge > 2f)
		    	{
		    		_passedTimeForDepthCharge = 0f;
		    		
					_depthCharges--;
	    			
	   				// The message can appear once per pass and no sooner than 20 real seconds
	   				// after the previous one; the flag is set even when the 20 s check suppresses
	   				// the message.
	   				if (_newDepthChargeDroppedMessageSent == false)
			    	{
			    		_newDepthChargeDroppedMessageSent = true;
						
    					float deltaTime = Time.realtimeSinceStartup - _lastDepthChargesDropTime;
           				if (deltaTime > 20f)
			    		{
					   		_lastDepthChargesDropTime = Time.realtimeSinceStartup;

					   		_submarine.addStatusMessage("Captain, depth charges dropped!");
    						_submarine.playReadyForDepthChargeSound();

    					}
			    	}

		    		Vector2 position = new Vector2(base.transform.position.x, base.transform.position.z);
	    			
    				float customDepth = _submarine.getCurrentDepth();
   		 			
   		 			UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
					UnityEngine.Random.Range(0f, 0f);

					float deviation = 1f;
   		 			switch (Preferences._instance._difficulty)
  					{
    					case Preferences.Difficulty.EASY:
    						deviation = 0.4f;
					    break;
    					case Preferences.Difficulty.MEDIUM:
    						deviation = 0.25f;
					    break;
    					case Preferences.Difficulty.HARD:
    						deviation = 0.1f;
					    break;
    				}
					
					// Depth is scaled by a random factor. On EASY the factor is 0.6 to 1.4, so a
					// depth of 50 becomes 30 to 70; HARD gives 0.9 to 1.1, and an unmatched
					// difficulty keeps a deviation of 1, giving 0 to 2.
					float depthOffset = UnityEngine.Random.Range(1f - deviation, 1f + deviation);
		    		customDepth *= depthOffset;

		    		_submarine.addDepthCharge(position, -customDepth);
				}
			}

    	   	estimatedPosition.setDistanceFromDestroyer(distanceFromSubmarine);

	    	Vector3 targetDirection = submPosition - currentPosition;

       		Vector3 forward = transform.forward;

       		float angleToTarget = Mathf.Abs(Vector3.Angle(targetDirection, forward) - 180f);

  	    	float angleToTurn = Utils.angleDirection(forward, targetDirection, transform.up);

  	    	Vector3 directionToMe = currentPosition - submPosition;

    	   	Vector3 directionOfSubmarine = _submarine.transform.forward;
  	    	estimatedPosition.setHeadingToDestroyer(Mathf.Abs(Vector3.Angle(directionToMe, directionOfSubmarine) - 180f));

			// Closing within 100 yards starts a pass: steering freezes and the depth-charge
			// message is re-armed.
			if (_newAttackRunPreparationStarted == false && _newAttackRunPreparationFinished == true && distanceFromSubmarine < 100)
			{
				_newAttackRunPreparationStarted = true;
				_newAttackRunPreparationFinished = false;
				_newDepthChargeDroppedMessageSent = false;
			}

			// Once a started pass opens beyond 1000 yards, a run is counted and a random offset of
			// up to ±deviation is added on x and z (EASY 10, MEDIUM 5, HARD 1, otherwise 20);
			// steering is then re-enabled.
			if (_newAttackRunPreparationStarted == true && distanceFromSubmarine > 1000)
			{
				_submarine.addStatusMessage("Captain, the cruiser starts a new attack run!");
				_submarine.playNewAttackRunSound();

				_currentNumberOfAttackRuns++;

   		 		UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
				UnityEngine.Random.Range(0f, 0f);

				float deviation = 20f;
   		 		switch (Preferences._instance._difficulty)
  				{
    				case Preferences.Difficulty.EASY:
    					deviation = 10f;
				    break;
    				case Preferences.Difficulty.MEDIUM:
    					deviation = 5f;
				    break;
    				case Preferences.Difficulty.HARD:
    					deviation = 1f;
				    break;
    			}

				_additionalDeviationForAttackRun += new Vector3(UnityEngine.Random.Range(-deviation, deviation), 
				                                     			0f, 
				                                     			UnityEngine.Random.Range(-deviation, deviation));

				_newAttackRunPreparationFinished = true;
			}

			// Clearing started after the check above limits the run increment to once per pass.
			if (distanceFromSubmarine > 1000)
			{
				_newAttackRunPreparationStarted = false;
			}
			
			// The rudder grows by angleToTurn/20 per second and is clamped to ±1. For example,
			// with angleToTurn 1 it needs 20 s to reach full rudder. It is held at zero within 1°
			// of the target or during a pass.
			if (_newAttackRunPreparationFinished == true && angleToTarget > 1f)
    		{
				_currentRudder += (Time.deltaTime * angleToTurn) / 20f;
				_currentRudder = Mathf.Clamp(_currentRudder, -1f, 1f);

			}
			else
			{
				_currentRudder = 0f;
			}
    	}
    	else
    	{
    		// Not hunting: clears contact and flares and, if a course was recorded, heads back to
    		// the moving pivot.
    		_lostContactToSubmarine = true;
			_startFiringTracerBullets = false;
			_isHuntingSubmarine = false;
			
	    	if (_originalVelocity > -0.1f)
    		{
   	   			// The distance variable is reused here for the range to the pivot.
   	   			distanceFromSubmarine = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(_originalPositionPivot, base.transform.position));
 
	   			// More than 100 yards from the pivot: max speed, with the rudder set straight to
	   			// angleToTurn rather than ramped.
	   			if (distanceFromSubmarine > 100 && _reachedOriginalPositionAgain == false)
    			{
					Vector3 targetDirection = _originalPositionPivot - transform.position;

		       		Vector3 forward = transform.forward;

		       		float angleToTarget = Mathf.Abs(Vector3.Angle(targetDirection, forward) - 180f);

		  	    	float angleToTurn = Utils.angleDirection(forward, targetDirection, transform.up);
				
  					setMaxVelocity();

					if (angleToTarget > 1f)
		    		{
		    			_currentRudder = angleToTurn;
		    			
			    	}
			    	else
			    	{
	    				_currentRudder = 0f;
			    	}
				}
	   			else
    			{
			    	// On arrival it picks 3 to 5 runs for the next engagement (the integer Range
			    	// excludes 6), restores speed and uses full rudder until within 0.5° of the
			    	// recorded heading. At that point the heading is snapped exactly and
			    	// _originalVelocity is cleared, which ends the return.
			    	_numberOfAttackRuns = UnityEngine.Random.Range(3, 6);
			    	_currentNumberOfAttackRuns = 1;
			    	
    				_reachedOriginalPositionAgain = true;

					if (_originalVelocity > -0.1f)
					{
						setVelocity(_originalVelocity);
					}

	    			float deltaHeading = Mathf.DeltaAngle(_originalHeading, base.transform.rotation.eulerAngles.y);
    				if (Mathf.Abs(deltaHeading) > 0.5f)
	    			{
	   	    			_currentRudder = Mathf.Sign(deltaHeading);
		    		}
	    			else
		    		{
	    		    	    _currentRudder = 0f;
    		    			_originalVelocity = -1f;

    		    			base.transform.rotation = Quaternion.Euler(new Vector3(0f, _originalHeading, 0f));
    		    		}
    		    	}
	    	}

		}
 
    	// Any nonzero avoidance action overrides the steering chosen above.
    	int avoidShipAction = avoidCollisionWithOtherShips();
		if (avoidShipAction != 0)
		{
			_currentRudder = avoidShipAction;
		}

    	// Propeller spin in degrees per frame is 10 when _newVelocity equals _maxVelocity, and 5
    	// at half speed.
    	float rotation = (10f * _newVelocity) / _maxVelocity;
		_propeller2.Rotate(new Vector3(0f, 0f, -rotation));

		turnGuns();

		updateOriginalPosition();
	}

	/// <summary>
	/// Advances the pivot along the course vector by warped time, but only when a positive original
	/// speed is recorded; warp above 4000 counts as 1.
	/// </summary>
	private void updateOriginalPosition()
	{
    	float timeWarp = _session.getTimeWarp();
    	if (timeWarp > 4000f)
    	{
    		timeWarp = 1f;
	   	}

		if (_originalVelocity > 0f)
		{
			_originalPositionPivot += (Time.deltaTime * timeWarp) * _originalHeadingVector;
		}
	}

	private void turnGuns()
	{
    	Vector3 submarinePosition = _submarine.transform.position;
    	Vector3 gunPosition = base.transform.position;
   		Vector3 targetDirection = submarinePosition - gunPosition;
   		Vector3 forward = _gunYaw1.forward;
   		// Both turrets use turret 1's direction and the hull position for aiming and range.
   		float angleToTarget = Mathf.Abs(Vector3.Angle(targetDirection, forward) - 180f);
   		float angleToTurn = -Utils.angleDirection(forward, targetDirection, transform.up);

    	int distanceFromSubmarine = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(submarinePosition, gunPosition));
    	// Pitch is piecewise in range: 0 under 200 yards, rising linearly to 5.6 at 1200 and 12.2
    	// at 1900, then steeper. For example, 1550 yards gives 5.6 + 6.6·350/700 = 8.9, and 2200
    	// gives 19.4.
    	if (distanceFromSubmarine < 2600)
    	{
	    	if (distanceFromSubmarine <  200) _gunPitch = 0f;
	    	else if (distanceFromSubmarine < 1200) _gunPitch =  5.6f * distanceFromSubmarine / 1200f;
	    	else if (distanceFromSubmarine < 1900) _gunPitch = 5.6f + 6.6f * (distanceFromSubmarine - 1200) / 700f;
	    	else _gunPitch = 12.2f + 16.8f * (distanceFromSubmarine - 1900) / 700f;
    	}

		// Both turrets turn by the same amount, 25·angleToTurn degrees per second.
		_gunYaw1.Rotate(Vector3.up, angleToTurn * Time.deltaTime * 25f);
		_gunYaw2.Rotate(Vector3.up, angleToTurn * Time.deltaTime * 25f);

   		bool lineOfSight = false;

	    Vector3 aheadShippos = base.transform.position;               		
		Vector3 subHit = _submarine.transform.position;
	    // The linecast covers only the middle 60% of the line, from 20% to 80% of the way toward
	    // the submarine.
	    Vector3 aheadStart = Vector3.Lerp(aheadShippos, subHit, 0.2f);
		Vector3 aheadEnd = Vector3.Lerp(aheadShippos, subHit, 0.8f);

        if (!Physics.Linecast(aheadStart, aheadEnd)) 
        {
			lineOfSight = true;
		}
		
    	// Fire is also held when another ship is within 200 yards of the submarine, when the
    	// submarine's bridge is under water, or when the hull is below 50%.
    	Ship closestShip = _shipsManager.getClosestShipToSubmarine(_id);
    	if (closestShip != null)
    	{
    		int distanceToClosestShip = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(_submarine.transform.position, closestShip.transform.position));
    		if (distanceToClosestShip < 200)
    		{
    			lineOfSight = false;
    		}
    	}

		if (_submarine.isBridgeUnderWater() == true)
		{
			lineOfSight = false;
		}

		float hullhitpoint = 100f * _hullHitpoints / _maxHullHitPoints;
		if (hullhitpoint < 50f)
		{
			lineOfSight = false;
		}

    	// Fires only when the aim is within 3°, the range is between 100 and 2600 yards, and the
    	// line of sight is clear.
    	if (angleToTarget < 3f && distanceFromSubmarine > 100 && distanceFromSubmarine < 2600 && lineOfSight == true)
    	{
    		fireGuns();
    	}
	}

	private void fireGuns()
	{
		// The cooldown is 10 s plus a difficulty offset: 15 s on EASY, 10 s on MEDIUM, 8 s on
		// HARD.
		float deltaTime = Time.realtimeSinceStartup - _gunFireStartTime;
		int timeOffset = 0;
   		 		
   		switch (Preferences._instance._difficulty)
  		{
    		case Preferences.Difficulty.EASY:
    			timeOffset = 5;
		    break;
    		case Preferences.Difficulty.MEDIUM:
    			timeOffset = 0;
		    break;
    		case Preferences.Difficulty.HARD:
    			timeOffset = -2;
		    break;
    	}

		if (deltaTime < 10f + timeOffset)
		{
			return;
		}

    	ViewStateManager.State state = _viewStateManager.getCurrentState();
   		// Muzzle flash and smoke are skipped in map view, but the bullets are still spawned.
   		if (state != ViewStateManager.State.MapView)
   		{
   			_gunMuzzleFireInstance1 = Instantiate(_gunMuzzleFire1);
   			Vector3 fire1 = new Vector3(_gunMuzzleFirePosition1.position.x, _gunMuzzleFirePosition1.position.y, _gunMuzzleFirePosition1.position.z);
   			_gunMuzzleFireInstance1.transform.position = fire1;
   			
   			_gunMuzzleFireSmokeInstance1 = Instantiate(_gunMuzzleFireSmoke1);
   			_gunMuzzleFireSmokeInstance1.transform.position = fire1;
   			_gunMuzzleFireSmokeInstance1.Play();

   			Destroy(_gunMuzzleFireInstance1, 2f);
   			Destroy(_gunMuzzleFireSmokeInstance1.gameObject, 3f);

       		_gunMuzzleFireInstance2 = Instantiate(_gunMuzzleFire2);
   			Vector3 fire2 = new Vector3(_gunMuzzleFirePosition2.position.x, _gunMuzzleFirePosition2.position.y, _gunMuzzleFirePosition2.position.z);
   			_gunMuzzleFireInstance2.transform.position = fire2;
   			
   			_gunMuzzleFireSmokeInstance2 = Instantiate(_gunMuzzleFireSmoke2);
   			_gunMuzzleFireSmokeInstance2.transform.position = fire2;
   			_gunMuzzleFireSmokeInstance2.Play();

   			Destroy(_gunMuzzleFireInstance2, 2f);
   			Destroy(_gunMuzzleFireSmokeInstance2.gameObject, 3f);
   		}
		
		_gunFireStartTime = Time.realtimeSinceStartup;
		
        UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
	   	UnityEngine.Random.Range(0f, 0f);

		// Each bullet takes the shared pitch and its own turret's yaw.
		Vector3 euler = new Vector3(_gunPitch, _gunYaw1.rotation.eulerAngles.y, 0f);
   		GameObject bullet = (GameObject)Instantiate(_bullet, _gunMuzzleFirePosition1.position, Quaternion.Euler(euler));
		bullet.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());
   		Vector3 forward = bullet.transform.TransformDirection(-Vector3.forward);
   		// Impulse is 10 ± 0.3 along the bullet's -forward axis.
   		bullet.GetComponent<Rigidbody>().AddForce((10f + UnityEngine.Random.Range(-0.3f, 0.3f)) * forward, ForceMode.Impulse);

		euler = new Vector3(_gunPitch, _gunYaw2.rotation.eulerAngles.y, 0f);
   		bullet = (GameObject)Instantiate(_bullet, _gunMuzzleFirePosition2.position, Quaternion.Euler(euler));
		bullet.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());
   		forward = bullet.transform.TransformDirection(-Vector3.forward);
   		bullet.GetComponent<Rigidbody>().AddForce((10f + UnityEngine.Random.Range(-0.3f, 0.3f)) * forward, ForceMode.Impulse);
	}

	/// <summary>
	/// Keeps each funnel smoke emitter level by zeroing its pitch and roll and keeping its yaw. It
	/// stops an emitter once its funnel drops below y 0 or the hull falls below 40%.
	/// </summary>
	private void updateAdditionalParticles()
	{
    	_pipeSmoke2.transform.eulerAngles = new Vector3(0f, _pipeSmoke2.transform.eulerAngles.y, 0f);

		float hullHitPoint = 100f * _hullHitpoints / _maxHullHitPoints;
		if (_pipe2.position.y < 0f || hullHitPoint < 40f)
		{
			_pipeSmoke2.Stop();
		}

		_pipeSmoke3.transform.eulerAngles = new Vector3(0f, _pipeSmoke3.transform.eulerAngles.y, 0f);
		if (_pipe3.position.y < 0f || hullHitPoint < 40f)
		{
			_pipeSmoke3.Stop();
		}
	}
	
	/// <summary>
	/// A negative start time means no flare is active. The flare then launches from the ship,
	/// climbs for 3 s, drifts down, and is destroyed below y 0; if the flag is still set, a new one
	/// launches on the next call.
	/// </summary>
	private void fireTracerBullet()
	{
		if (_tracerBulletStartTime < 0f)
		{
			if (_startFiringTracerBullets == false)
			{
				return;
			}

			_tracerBulletStartTime = Time.realtimeSinceStartup;
			
   			_tracerBulletGO = (GameObject)Instantiate(_tracerBullet, transform.position, Quaternion.Euler(Vector3.up));
			_tracerBulletLight = _tracerBulletGO.GetComponent<Light>();

        	UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
	   		UnityEngine.Random.Range(0f, 0f);
			_tracerBulletWindChange = new Vector3(UnityEngine.Random.Range(-0.002f, 0.002f), -0.003f, UnityEngine.Random.Range(-0.002f, 0.002f));
			_tracerBulletVelocity = 0.25f;
			
			return;
		}

		float deltaTime = Time.realtimeSinceStartup - _tracerBulletStartTime;

    	ViewStateManager.State state = _viewStateManager.getCurrentState();
   		// The light is switched off in map view while the camera is under water.
   		if (state == ViewStateManager.State.MapView && _mainCamera.isUnderWater() == true)
   		{
   			_tracerBulletLight.enabled = false;
   		}
   		else
   		{
   			_tracerBulletLight.enabled = true;

			// Intensity moves toward the target at 1 unit per second, and a new target is picked
			// in 1.5 to 2 every second.
			if (_tracerBulletLight.intensity < _tracerBulletLightNewIntensity)
			{
				_tracerBulletLight.intensity += Time.deltaTime;
			}
			else if (_tracerBulletLight.intensity > _tracerBulletLightNewIntensity)
			{
				_tracerBulletLight.intensity -= Time.deltaTime;
			}

			if (Time.realtimeSinceStartup - _tracerBulletLightChangeTime > 1f)
			{
				_tracerBulletLightChangeTime = Time.realtimeSinceStartup;
				_tracerBulletLightNewIntensity = UnityEngine.Random.Range(1.5f, 2f);
			}
		}

		if(deltaTime < 3f)
		{
			// The step shrinks by a factor of 0.4 per second, so 0.25 per frame at launch falls to
			// 0.1 after 1 s.
			float friction = UnityEngine.Mathf.Pow(0.4f, Time.deltaTime);
        	_tracerBulletVelocity *= friction;

			_tracerBulletGO.transform.position = new Vector3(_tracerBulletGO.transform.position.x,
                                        		_tracerBulletGO.transform.position.y + _tracerBulletVelocity,
												_tracerBulletGO.transform.position.z);
		}
		else
		{
			// After the climb, the wind offset is added each frame.
			_tracerBulletGO.transform.position = new Vector3(_tracerBulletGO.transform.position.x + _tracerBulletWindChange.x,
                                        		_tracerBulletGO.transform.position.y + _tracerBulletWindChange.y,
												_tracerBulletGO.transform.position.z + _tracerBulletWindChange.z);

			if(_tracerBulletGO.transform.position.y < 0f)
			{
				_tracerBulletStartTime = -1f;
				Destroy(_tracerBulletGO);
				
				return;
			}
		}
	}
}
