/*
 * Runs one enemy destroyer frame by frame. It detects the submarine from its estimated position
 * and hunts it with a limited number of attack runs. Each run steers toward that position, pings
 * sonar and drops depth charges while close, then runs out past 1000 yards before turning back.
 * When contact ends, it sails back to a pivot point that keeps moving along the course it was on
 * before the hunt, and then restores that course. Awake must run first to resolve child transforms
 * and seed the counters. Update then drives everything else: tracer flight, steering, propeller,
 * gun aiming and firing, and the moving pivot.
 */
using System;
using UnityEngine;

public class IJNDestroyer : Ship
{
    public ParticleSystem _bubbles2;
    public ParticleSystem _bubblesTrail2;

    /// <summary>
    /// Second funnel plume; updateAdditionalParticles keeps it upright and stops it once that
    /// funnel dips below y 0 or hull hitpoints fall under 40 percent, and nothing here restarts it.
    /// </summary>
    public ParticleSystem _pipeSmoke2;

    // Soundeffects

    public AudioClip _pingNear;
    public AudioClip _pingNearFound;
    public AudioClip _pingFar;
    public AudioClip _pingFarFound;

    /// <summary>
    /// Read only by fireTracerBullet, which hides the tracer light while the map view is shown and
    /// this camera reports being under water.
    /// </summary>
    private MainCamera _mainCamera;

    // Guns and tracer bullets/lights

    public GameObject _gunMuzzleFire;
    public ParticleSystem _gunMuzzleFireSmoke;

    /// <summary>
    /// Projectile prefab from Resources; fireGuns spawns six per salvo, two per mount.
    /// </summary>
    private UnityEngine.Object _bullet;

    /// <summary>
    /// At most one tracer exists at a time; a negative _tracerBulletStartTime means none is in
    /// flight and a new one may launch.
    /// </summary>
    private UnityEngine.Object _tracerBullet;
    private GameObject _tracerBulletGO;
    /// <summary>
    /// Per-frame drift applied after the tracer's 3-second climb; its y part is a fixed -0.003, so
    /// the tracer always sinks until it passes y 0 and is destroyed.
    /// </summary>
    private Vector3 _tracerBulletWindChange;
    private Light _tracerBulletLight;
    /// <summary>
    /// The light intensity steps toward _tracerBulletLightNewIntensity, and that target is
    /// re-rolled in 1.5 to 2.0 at most once per real second.
    /// </summary>
    private float _tracerBulletLightChangeTime;
    private float _tracerBulletLightNewIntensity;

    private float _tracerBulletStartTime;
    /// <summary>
    /// Upward step per frame during the climb, not a per-second speed; it is set to 0.25 at launch
    /// and decays each frame.
    /// </summary>
    private float _tracerBulletVelocity;
    /// <summary>
    /// Set while hunting at night within 1000 yards and cleared on sinking or loss of contact;
    /// clearing it only stops new launches, since a tracer already in flight finishes its path.
    /// </summary>
    private bool _startFiringTracerBullets;

    /// <summary>
    /// Its intensity below 0.2 is what counts as night for launching tracers.
    /// </summary>
    private Light _todSkyLight;

    /// <summary>
    /// All three mounts turn by the same amount each frame, and that amount is computed from mount
    /// 2 alone.
    /// </summary>
    private Transform _gunYaw1, _gunYaw2, _gunYaw3;
    
    /// <summary>
    /// Two barrel points per mount, used both for muzzle effects and as bullet spawn positions.
    /// </summary>
    private Transform _gunMuzzleFirePosition1_1, _gunMuzzleFirePosition1_2;
    private Transform _gunMuzzleFirePosition2_1, _gunMuzzleFirePosition2_2;
    private Transform _gunMuzzleFirePosition3_1, _gunMuzzleFirePosition3_2;
    /// <summary>
    /// Each holds only the most recent copy; cleanup relies on the timed Destroy calls, not on
    /// these references.
    /// </summary>
    private GameObject _gunMuzzleFireInstance1_1, _gunMuzzleFireInstance1_2, _gunMuzzleFireInstance2_1, _gunMuzzleFireInstance2_2;
    private GameObject _gunMuzzleFireInstance3_1, _gunMuzzleFireInstance3_2;
    private ParticleSystem _gunMuzzleFireSmokeInstance1_1, _gunMuzzleFireSmokeInstance1_2, 
        _gunMuzzleFireSmokeInstance2_1, _gunMuzzleFireSmokeInstance2_2;
    private ParticleSystem _gunMuzzleFireSmokeInstance3_1, _gunMuzzleFireSmokeInstance3_2;

    /// <summary>
    /// Elevation in degrees given to every bullet; starts at 10 and keeps its last value whenever
    /// the submarine is 2600 yards or farther.
    /// </summary>
    private float _gunPitch;

    /// <summary>
    /// Real time of the last salvo; it starts at 0, so the first salvo waits until the real clock
    /// passes the difficulty cooldown.
    /// </summary>
    private float _gunFireStartTime;

    private bool _fireGun;

    private float _gunDeltaPosition;

	/// <summary>
	/// Second propeller and funnel, resolved in Awake; _propeller2 spins with speed in Update.
	/// </summary>
	protected  Transform _propeller2;
	protected  Transform _pipe2;

	/// <summary>
	/// Started is set when the ship closes within 100 yards; Finished is true between runs.
	/// Steering toward the target happens only while Finished is true, so the ship holds a straight
	/// line through each pass.
	/// </summary>
	protected bool _newAttackRunPreparationStarted;
	protected bool _newAttackRunPreparationFinished;

	/// <summary>
	/// A negative _originalVelocity means no course is saved. The first hunting frame stores speed,
	/// heading and position, and the value is set back to -1 once the heading is restored.
	/// </summary>
	protected float _originalHeading;
	protected float _originalVelocity;
	protected Vector3 _originalHeadingVector;
	/// <summary>
	/// Moved every frame along _originalHeadingVector by updateOriginalPosition, so it marks where
	/// the ship would be had it never turned to hunt; getOrgPosition exposes it.
	/// </summary>
	protected Vector3 _originalPositionPivot;

	/// <summary>
	/// Once true, the return branch stays in its arrival step even if the ship drifts more than 100
	/// yards from the pivot again.
	/// </summary>
	protected bool _reachedOriginalPositionAgain;

	/// <summary>
	/// Offset added to the submarine's estimated position for bearings and detection. It only
	/// grows, by a random amount at each completed run, and Awake is the only place it is zeroed.
	/// </summary>
	protected Vector3 _additionalDeviationForAttackRun;

	/// <summary>
	/// True while not hunting; only the detection block in Update sets it false, and every
	/// non-hunting frame sets it true again.
	/// </summary>
	protected bool _lostContactToSubmarine;

	/// <summary>
	/// Total charges for the ship's life; sonar pings and drops both stop at zero.
	/// </summary>
	protected int _depthCharges;
	/// <summary>
	/// Limits the depth charge status message to one per attack run; preparing a new run re-arms
	/// it, and a 20-second real-time gap is also required.
	/// </summary>
	protected bool _newDepthChargeDroppedMessageSent;
	/// <summary>
	/// Accumulates warped game time; one charge drops per 2 seconds of it.
	/// </summary>
	protected float _passedTimeForDepthCharge;
	protected float _lastDepthChargesDropTime;

	/// <summary>
	/// Hunting continues while _currentNumberOfAttackRuns is below _numberOfAttackRuns, and the
	/// count starts at 1. With the starting limit of 3, the ship makes two runs, counting up 1 to 2
	/// to 3, before contact ends.
	/// </summary>
	protected int _numberOfAttackRuns;
	protected int _currentNumberOfAttackRuns;

	protected float _lastPingTime;
	/// <summary>
	/// The interval and accumulator use warped game time.
	/// </summary>
	protected float _timeTillNextPing;
	protected float _timePassedSinceLastPing;

	/// <summary>
	/// AudioSource on this same object; each ping uses PlayOneShot.
	/// </summary>
	private AudioSource _pingSound;

	/// <summary>
	/// Calls initialize first, then builds hidden map icons, resolves child transforms by fixed
	/// paths and sets the starting hunt state: not hunting, no saved course, 40 charges and a first
	/// ping after 5 seconds.
	/// </summary>
	private void Awake() {

		initialize();

        // Both map icons start with their renderers disabled.
        _mapIconPosition = (GameObject)Instantiate(Resources.Load("Map Warship Position", typeof(GameObject)));
        _mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
        _mapIconPosition.GetComponent<Renderer>().enabled = false;

        _mapIconCourse = (GameObject)Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
        _mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
        _mapIconCourse.GetComponent<Renderer>().enabled = false;

        _mainCamera = GameObject.FindGameObjectWithTag("Main Camera Script").GetComponent<MainCamera>();

        _gunYaw1 = transform.Find("ROOT/kanone1/ijn_destroyer_canon");
        _gunMuzzleFirePosition1_1 = transform.Find("ROOT/kanone1/ijn_destroyer_canon/ROOT/schuss1");
        _gunMuzzleFirePosition1_2 = transform.Find("ROOT/kanone1/ijn_destroyer_canon/ROOT/schuss2");
        _gunYaw2 = transform.Find("ROOT/kanone2/ijn_destroyer_canon");
        _gunMuzzleFirePosition2_1 = transform.Find("ROOT/kanone2/ijn_destroyer_canon/ROOT/schuss1");
        _gunMuzzleFirePosition2_2 = transform.Find("ROOT/kanone2/ijn_destroyer_canon/ROOT/schuss2");
        _gunYaw3 = transform.Find("ROOT/kanone3/ijn_destroyer_canon");
        _gunMuzzleFirePosition3_1 = transform.Find("ROOT/kanone3/ijn_destroyer_canon/ROOT/schuss1");
        _gunMuzzleFirePosition3_2 = transform.Find("ROOT/kanone3/ijn_destroyer_canon/ROOT/schuss2");

        _bullet = Resources.Load("Destroyer Bullet");

        _tracerBullet = Resources.Load("Tracer Bullet");
        // Negative start time means no tracer is in flight.
        _tracerBulletStartTime = -1f;
        _tracerBulletVelocity = 0.1f;
        _tracerBulletLightChangeTime = 0.0f;
        _tracerBulletLightNewIntensity = 2.0f;
        _startFiringTracerBullets = false;

        _gunPitch = 10.0f;

        _bow = transform.Find("ROOT/bug");
        _tail = transform.Find("ROOT/heck");
        _pipe = transform.Find("ROOT/schornstein1");
        _pipe2 = transform.Find("ROOT/schornstein2");
		_propeller2 = transform.Find("ROOT/schraube2/ijn_freighter_schraube");

		_newAttackRunPreparationStarted = false;
		// Finished starts true so the first run can begin as soon as the ship closes within 100
		// yards.
		_newAttackRunPreparationFinished = true;

		// Negative speed marks that no course has been saved yet.
		_originalVelocity = -1;

		_depthCharges = 40;
		_newDepthChargeDroppedMessageSent = false;
		_passedTimeForDepthCharge = 0.0f;
		_lastDepthChargesDropTime = 0;

		_originalPositionPivot = Vector3.zero;
		_originalHeadingVector = Vector3.zero;
		
		_reachedOriginalPositionAgain = false;

		_additionalDeviationForAttackRun = Vector3.zero;

		_lostContactToSubmarine = true;

		_numberOfAttackRuns = 3;
		// Count starts at 1, not 0, matching the strict less-than checks in Update.
		_currentNumberOfAttackRuns = 1;

		_lastPingTime = 0;
		_timeTillNextPing = 5;
		_timePassedSinceLastPing = 0;

        _todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();

		_pingSound = GetComponent<AudioSource>();

        _class = "Destroyer";
		
		_isWarShip = true;
		
		_maxVelocity = 35.0f;
		_maxPossibleVelocity = _maxVelocity;
		
		_hullHitpoints = 200;
		_maxHullHitPoints = _hullHitpoints;

		_tons = 2500;

		_removalDepth = -3.6f;
	}

    /// <summary>
    /// Returns the pivot's x and z as a Vector2. It is zero until a hunt saves a course, and it
    /// stops moving once the saved course is cleared.
    /// </summary>
    public Vector2 getOrgPosition()
    {
        return new Vector2(_originalPositionPivot.x, _originalPositionPivot.z);
    }

	/// <summary>
	/// Runs the inherited update and the extra particles first. If sinking, it only advances the
	/// tracer. Otherwise it measures the distance to the estimated submarine position, then either
	/// hunts or returns to course. It finishes with collision avoidance, the propeller, the guns
	/// and the pivot.
	/// </summary>
	void Update () {

		update();

		updateAdditionalParticles();

		// A sinking ship stops launching tracers but still moves one already in flight; steering,
		// charges and guns are all skipped.
		if (_isSinking) {
			_startFiringTracerBullets = false;
			fireTracerBullet();
			return;
		}

        // Warp factors above 4000 are treated as 1, so pings, charge timing and the pivot run at
        // real rate under such extreme warp.
        float timeWarp = _session.getTimeWarp();
        if (timeWarp > 4000.0f)
		{
			timeWarp = 1.0f;
		}
		
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		
		bool mapView = (viewState == ViewStateManager.State.MapView);
		bool detailMap = _submarine.isInDetailMap();
		
		Vector3 enemyPosition;
		Vector3 destroyerPosition;
		int submarineDistance;

        EstimatedSubmarinePosition estimatedPosition = _submarine.getEstimatedPosition();

        // In the detailed map view, enemyPosition stays at the origin and destroyerPosition holds
        // the submarine's last known map position translated by this ship's _mapPos. The distance
        // is therefore the length of that translated vector.
        if (mapView && detailMap)
		{
            // Use the estimated position (even in komachi since this is really the ships position the player 
            // is commanding).

            Vector2 submarinePos2D = estimatedPosition.getLastKnownMapPosition();
			Vector2 enemyPos2D = Vector2.zero;
            Vector2 translatedPos = Utils.mapToLocalCoordinates(_mapPos, submarinePos2D);

            enemyPosition = new Vector3(enemyPos2D.x, 0, enemyPos2D.y);
            destroyerPosition = new Vector3(translatedPos.x, 0, translatedPos.y);
			// World units are converted to yards and truncated to int; all distance thresholds
			// below compare in yards.
			submarineDistance = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(enemyPosition, destroyerPosition));

		}
		else
		{
            // Use the estimated position (even in komachi since this is really the ships position the player 
            // is commanding).
            enemyPosition = estimatedPosition.getLastKnownRealPosition();
			// Outside the detailed map, real world positions are used: the estimate's last known
			// real position against this transform.
			destroyerPosition = transform.position;

			submarineDistance = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(enemyPosition, destroyerPosition));

		}

		// Called before the hunt logic every frame, so an in-flight tracer keeps moving even after
		// firing stops.
		fireTracerBullet();
		// Passing within 60 yards while the player looks through the periscope wrecks the conning
		// tower, lowers the periscope, switches to the system view and shakes the screens. The
		// status check stops this from repeating.
		if (submarineDistance < 60 && _viewStateManager.getCurrentState() == ViewStateManager.State.PeriscopeView &&
            _submarine.getSystems().getConningTowerStatus() != Systems.Status.WRECKED) {
            _submarine.getSystems().setConningTowerStatus(Systems.Status.WRECKED);
            _submarine.movePeriscopeDown(true);
            _viewStateManager.requestState(ViewStateManager.State.SystemView, 0.25f, false);
            _submarine.shakeScreens(1.0f);
		}

		// The distance was measured before this offset is added, so yard thresholds ignore it
		// while bearings and detection use the shifted point.
		enemyPosition += _additionalDeviationForAttackRun;

		// Detection is tried only while not hunting. It writes distance and bearing into the
		// estimate, then starts a hunt if the submarine is spotted, its detection chance exceeds
		// 20 and the run limit is not yet used up.
		if(_lostContactToSubmarine && isSubmarineInDetectionRange(enemyPosition, destroyerPosition, submarineDistance))
		{

            estimatedPosition.setDistanceFromDestroyer(submarineDistance);
            Vector3 vectorToSub = enemyPosition - destroyerPosition;
			Vector3 destroyerForward = transform.forward;
			// Vector3.Angle gives 0 to 180, so this is 0 when the target lies along -forward, the
			// axis the saved heading and the bullets also treat as the direction of travel.
			float angleBetween = Mathf.Abs(Vector3.Angle(vectorToSub, destroyerForward)-180);
			float angleDir = Utils.angleDirection(destroyerForward, vectorToSub, transform.up);

			Vector3 vectorToDestroyer = destroyerPosition - enemyPosition;
			Vector3 submarineForward = _submarine.transform.forward;
			float submarineAngleBetween = Mathf.Abs(Vector3.Angle(vectorToDestroyer, submarineForward)-180);
			   
            estimatedPosition.setHeadingToDestroyer(submarineAngleBetween);

            if (estimatedPosition.isSpotted() && estimatedPosition.getDetectionChance() > 20 && _currentNumberOfAttackRuns < _numberOfAttackRuns)
            {
				_lostContactToSubmarine = false;
				_currentNumberOfAttackRuns = 1;
			}
		}

		// Hunting branch: it runs while contact holds and runs remain; the first frame that fails
		// either test falls into the return branch.
		if (!_lostContactToSubmarine && _currentNumberOfAttackRuns < _numberOfAttackRuns) {

			_isHuntingSubmarine = true;

			// Saves the pre-hunt course once per hunt, since _originalVelocity stays non-negative
			// until the return branch clears it.
			if (_originalVelocity < 0.0f) {
				_originalVelocity = getSetVelocity();
				_originalHeading = transform.rotation.eulerAngles.y;
				// Heading vector in world units per second along -forward, so that
				// updateOriginalPosition can move the pivot with plain time scaling.
				_originalHeadingVector = transform.TransformDirection(-Vector3.forward * _originalVelocity * Constants.KNOTS_TO_UNIT_PER_SECOND);
				_originalPositionPivot = transform.position;
				_reachedOriginalPositionAgain = false;
			}

			setMaxVelocity();

			// The night check uses the estimated distance; once set, the flag stays on until
			// contact is lost.
			if (_todSkyLight.intensity < 0.2f && submarineDistance < 1000) {
				_startFiringTracerBullets = true;
            }

			// Ping range uses the submarine's getLocalPosition, flattened to y 0, rather than the
			// estimate, so sonar sounds follow the submarine's own reported position.
			Vector3 submarineMapPos = _submarine.getLocalPosition();
			submarineMapPos.y = 0;

			float distanceToSubmarine = Constants.UNIT_TO_YARD * Vector3.Distance(submarineMapPos, transform.position);
			// Pings need the submarine within 1000 yards, its bridge under water and charges left.
			if (distanceToSubmarine <  1000 && _submarine.isBridgeUnderWater() && _depthCharges > 0) {

				_timePassedSinceLastPing += timeWarp * Time.deltaTime;
				if (_timePassedSinceLastPing > _timeTillNextPing) {

					_lastPingTime = Time.realtimeSinceStartup;
					_timePassedSinceLastPing = 0;


					// Interval scales with distance: at 800 yards this gives 10, so the next ping
					// comes after a random 5 to 10 seconds; at 100 yards 1.25 is raised to 1.6,
					// giving 0.8 to 1.6 seconds.
					float timeToNextPing = distanceToSubmarine / 80;
					if (timeToNextPing < 1.6f) {
						timeToNextPing = 1.6f; // fastest possible timeToNextPing, so that only one ping soud is playing at a time
					}

					_timeTillNextPing = UnityEngine.Random.Range(timeToNextPing/2, timeToNextPing);

					if (distanceToSubmarine > 400) {
						_pingSound.PlayOneShot(_pingFar);
					}		
					else if (distanceToSubmarine > 200) {
						_pingSound.PlayOneShot(_pingNear);		
					}
					else {
						_pingSound.PlayOneShot(_pingNearFound);						
					}
				}
			}

			// Charges use the estimated distance, under 110 yards, and also need the bridge under
			// water and charges left.
			if (submarineDistance < 110 && _submarine.isBridgeUnderWater() && _depthCharges > 0) {

				_passedTimeForDepthCharge += timeWarp * Time.deltaTime;
				if (_passedTimeForDepthCharge > 2) {
					_passedTimeForDepthCharge = 0.0f;
					_depthCharges--;

					// The message and sound play only on the first drop of a run, and only if 20
					// real seconds have passed since the last message; otherwise the flag is still
					// set and the run stays silent.
					if (!_newDepthChargeDroppedMessageSent) {
						_newDepthChargeDroppedMessageSent = true;

						float timeSinceLastDepthChargesDropMessage = Time.realtimeSinceStartup - _lastDepthChargesDropTime;
						if (timeSinceLastDepthChargesDropMessage > 20) {
							_lastDepthChargesDropTime = Time.realtimeSinceStartup;
							_submarine.addStatusMessage("Captain, depth charges dropped!");
							_submarine.playReadyForDepthChargeSound();
						}
					}

					// The drop point is the stern: the _tail local offset rotated into world space
					// and added to the ship's position.
					Vector3 chargePos = transform.position + transform.TransformDirection(_tail.localPosition);
					Vector2 depthChargeMapPosition = new Vector2(chargePos.x, chargePos.z);
					float depth = _submarine.getCurrentDepth();

					// Reseeds Unity's shared random state from real time in milliseconds before
					// rolling the depth spread.
					UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup*1000.0f));
					UnityEngine.Random.Range(0.0f, 0.0f);
					float depthRangeVar = 1.0f;

					// Spread by difficulty: EASY ±40%, MEDIUM ±25%, HARD ±10%, any other value
					// ±100%. At a depth of 50 on EASY, the charge is set between 30 and 70.
					switch( Preferences._instance._difficulty ) {
		
					case Preferences.Difficulty.EASY:
						depthRangeVar = 0.4f;
						break;
					case Preferences.Difficulty.MEDIUM:
						depthRangeVar = 0.25f;
						break;
					case Preferences.Difficulty.HARD:
						depthRangeVar = 0.1f;
						break;
					}

					float deviationFactor = UnityEngine.Random.Range(1.0f - depthRangeVar, 1.0f + depthRangeVar);
					depth *= deviationFactor;
					
					// The sign of the scaled depth is flipped before it is handed to the
					// submarine.
					_submarine.addDepthCharge(depthChargeMapPosition, -depth);
				}
			}

            // While hunting, the estimate's distance and bearing are refreshed every frame, and
            // the bearings here also drive steering below.
            estimatedPosition.setDistanceFromDestroyer(submarineDistance);
            Vector3 vectorToSub = enemyPosition - destroyerPosition;
			Vector3 destroyerForward = transform.forward;
			float angleBetween = Mathf.Abs(Vector3.Angle(vectorToSub, destroyerForward)-180);
			float angleDir = Utils.angleDirection(destroyerForward, vectorToSub, transform.up);

			Vector3 vectorToDestroyer = destroyerPosition - enemyPosition;
			Vector3 submarineForward = _submarine.transform.forward;
			float submarineAngleBetween = Mathf.Abs(Vector3.Angle(vectorToDestroyer, submarineForward)-180);
            
            estimatedPosition.setHeadingToDestroyer(submarineAngleBetween);

			// A run begins its pass within 100 yards, but only after the previous one finished;
			// this also re-arms the drop message.
			if (!_newAttackRunPreparationStarted && _newAttackRunPreparationFinished && submarineDistance < 100) {
				_newAttackRunPreparationStarted = true;
				_newAttackRunPreparationFinished = false;
				_newDepthChargeDroppedMessageSent = false;
			}

			// A run completes once the ship is beyond 1000 yards after its pass. The count goes
			// up, and the aim offset grows by a random x and z in ±10 (EASY), ±5 (MEDIUM), ±1
			// (HARD) or ±20 units otherwise.
			if (_newAttackRunPreparationStarted && submarineDistance > 1000) {
				_submarine.addStatusMessage("Captain, the destroyer starts a new attack run!");
				_submarine.playNewAttackRunSound();

				_currentNumberOfAttackRuns++;

				UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup*1000.0f));
				UnityEngine.Random.Range(0.0f, 0.0f);
				float variationRange = 20.0f;

				switch( Preferences._instance._difficulty ) {
					
				case Preferences.Difficulty.EASY:
					variationRange = 10.0f;
					break;
				case Preferences.Difficulty.MEDIUM:
					variationRange = 5.0f;
					break;
				case Preferences.Difficulty.HARD:
					variationRange = 1.0f;
					break;
				}

				_additionalDeviationForAttackRun += new Vector3(UnityEngine.Random.Range(-variationRange, variationRange),
				                                                0,
				                                                UnityEngine.Random.Range(-variationRange, variationRange));
				_newAttackRunPreparationFinished = true;
			}

			// Cleared after the completion block in the same frame, so each pass completes exactly
			// once.
			if (submarineDistance > 1000) {
				_newAttackRunPreparationStarted = false;
			}

			// Between runs, the rudder moves by deltaTime times angleDir over 20 and is clamped to
			// ±1. If angleDir is 1, full rudder takes 20 seconds. During a pass the rudder is held
			// at 0, so the ship runs straight through.
			if (_newAttackRunPreparationFinished && angleBetween > 1) {
				_currentRudder += Time.deltaTime * angleDir / 20;
				_currentRudder = Mathf.Clamp(_currentRudder, -1, 1);
			}
			else {
				_currentRudder = 0;
			}
		}
		else {

			// Return branch: it runs every frame that contact is lost or the run limit is reached,
			// and clears all hunting flags.
			_lostContactToSubmarine = true;
			_startFiringTracerBullets = false;
			_isHuntingSubmarine = false;

			// Only with a saved course; submarineDistance is reused here as the distance to the
			// pivot in yards.
			if (_originalVelocity > -0.1f) {
				submarineDistance = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(_originalPositionPivot, transform.position));
				// Farther than 100 yards and not yet arrived: the ship uses max velocity and sets
				// the rudder straight from angleDir, not gradually as when hunting.
				if (submarineDistance > 100 && !_reachedOriginalPositionAgain) {
					Vector3 vectorToPivot = _originalPositionPivot - transform.position;
					Vector3 destroyerForward = transform.forward;
					float angleBetween = Mathf.Abs(Vector3.Angle(vectorToPivot, destroyerForward)-180);
					float angleDir = Utils.angleDirection(destroyerForward, vectorToPivot, transform.up);

					setMaxVelocity();

					if (angleBetween > 1) {
						_currentRudder = angleDir;
					}
					else {
						_currentRudder = 0;
					}
				}
				else {

					// On arrival the run limit is re-rolled every frame until the heading is
					// restored; the integer Range excludes 6, so the last roll gives 3 to 5,
					// meaning 2 to 4 runs next time.
					_numberOfAttackRuns = UnityEngine.Random.Range(3, 6);
					_currentNumberOfAttackRuns = 1;

					_reachedOriginalPositionAgain = true;

					if(_originalVelocity > -0.1f) {
						setVelocity(_originalVelocity);
					}
					
					// DeltaAngle gives the signed shortest turn; the rudder stays at full
					// deflection until within 0.5 degrees.
					float angleBetween = Mathf.DeltaAngle(_originalHeading, transform.rotation.eulerAngles.y);
					
					if (Mathf.Abs(angleBetween) > 0.5f) {
						_currentRudder = Mathf.Sign(angleBetween);
					}
					else {
						// The heading is then snapped exactly and the saved course cleared, which
						// stops the pivot and lets the next hunt save a fresh course.
						_currentRudder = 0;
						_originalVelocity = -1;
						transform.rotation = Quaternion.Euler(new Vector3(0, _originalHeading, 0));
					}
				}
			}

		}
        
        // Any non-zero avoidance result replaces whatever rudder the hunt or return logic chose.
        int avoidShipAction = avoidCollisionWithOtherShips();
        if(avoidShipAction != 0) {
            _currentRudder = avoidShipAction;
        }

		// Rotation in degrees per frame; it reaches 10 when _newVelocity equals _maxVelocity.
		float propellerSpeed = 10.0f * _newVelocity / _maxVelocity;
		_propeller2.Rotate(new Vector3(0, 0, -propellerSpeed));

		// Guns are aimed every non-sinking frame, hunting or not; turnGuns applies its own range
		// and sight checks.
		turnGuns();

		// Runs after steering; it only moves the pivot while a course with positive speed is
		// saved.
		updateOriginalPosition();

	}

	/// <summary>
	/// Called before the sinking check in Update, so it runs while sinking too.
	/// </summary>
	void updateAdditionalParticles() {

		// Zeroes pitch and roll but keeps the yaw, so the plume rises straight up however the hull
		// tilts.
		_pipeSmoke2.transform.eulerAngles = new Vector3(0, _pipeSmoke2.transform.eulerAngles.y, 0);

		float hitpointsInPercent = 100*_hullHitpoints/_maxHullHitPoints;
		if(_pipe2.position.y < 0 || hitpointsInPercent < 40)
		{
			_pipeSmoke2.Stop();
		}

	}

	/// <summary>
	/// Moves the pivot by warped time along the saved heading vector, with the same 4000 warp limit
	/// as Update. A saved speed of 0, or none at -1, leaves it in place.
	/// </summary>
	void updateOriginalPosition() {

        float timeWarp = _session.getTimeWarp();
        if (timeWarp > 4000.0f)
		{
			timeWarp = 1.0f;
		}

		if (_originalVelocity > 0) {
			_originalPositionPivot += Time.deltaTime * timeWarp * _originalHeadingVector;
		}
	}

	/// <summary>
	/// Aims all three mounts at the submarine's true transform, not the estimate. It sets pitch
	/// from range, then fires only when mount 2 is within 3 degrees, range is 100 to 2600 yards and
	/// line of sight holds.
	/// </summary>
	void turnGuns() {

		Vector3 submarinePos = _submarine.transform.position;
		Vector3 enemyPos = transform.position;

		// YAW
		
		Vector3 enemyToSubVector = submarinePos - enemyPos;
		Vector3 gunVector = _gunYaw2.forward;
		float angleGunToSub = Mathf.Abs(Vector3.Angle(enemyToSubVector, gunVector)-180);
		// The sign is negated against Update's use because this turn is applied through each
		// mount's own Rotate.
		float angleDir = -Utils.angleDirection(gunVector, enemyToSubVector, transform.up);
        
        int distanceToSubmarine = (int)(Constants.UNIT_TO_YARD * Vector3.Distance(submarinePos, enemyPos));
        
        // PITCH
        
        if (distanceToSubmarine < 2600) {
            
            // Pitch is piecewise linear in yards: 0 under 200, rising to 5.6 at 1200, 12.2 at 1900
            // and 29 at 2600. At 1550 yards it is 5.6 + 6.6 × 350/700 = 8.9 degrees.
            if (distanceToSubmarine < 200) {
                _gunPitch = 0;
            }
            else
            if (distanceToSubmarine < 1200) {
                _gunPitch = 5.6f*distanceToSubmarine/1200.0f;
            }
            else if (distanceToSubmarine < 1900) {
                _gunPitch = 5.6f + 6.6f*(distanceToSubmarine - 1200.0f)/700.0f;
            }
            else {
                _gunPitch = 12.2f + 16.8f*(distanceToSubmarine - 1900.0f)/700.0f;
            }
        }

		// Turns at up to 25 degrees per real-time second if angleDir is ±1; time warp does not
		// speed up gun traverse.
		_gunYaw1.Rotate(Vector3.up, angleDir * Time.deltaTime * 25);
		_gunYaw2.Rotate(Vector3.up, angleDir * Time.deltaTime * 25);
		_gunYaw3.Rotate(Vector3.up, angleDir * Time.deltaTime * 25);

		bool lineOfSight = false;
		Vector3 submarinePositionStart = transform.position;
		Vector3 submarinePositionEnd = _submarine.transform.position;
		// Only the middle 60% of the segment is linecast, so colliders within the first and last
		// 20% near either end are not tested.
		Vector3 submarinePositionInterpolated1 = Vector3.Lerp(submarinePositionStart, submarinePositionEnd, 0.2f);
		Vector3 submarinePositionInterpolated2 = Vector3.Lerp(submarinePositionStart, submarinePositionEnd, 0.8f);
		if(!Physics.Linecast(submarinePositionInterpolated1, submarinePositionInterpolated2)) {
			lineOfSight = true;
		}

        // Another ship within 200 yards of the submarine blocks fire, and so do a submerged bridge
        // or hull hitpoints under 50 percent.
        Ship closestShip = _shipsManager.getClosestShipToSubmarine(_id);
        if (closestShip != null)
        {
            int distance = (int) (Constants.UNIT_TO_YARD*Vector3.Distance(_submarine.transform.position, closestShip.transform.position));
            if (distance < 200) {
                lineOfSight = false;
            }
        }

        if (_submarine.isBridgeUnderWater()) {
            lineOfSight = false;
        }

        float hitpointsInPercent = 100 * _hullHitpoints / _maxHullHitPoints;
        if (hitpointsInPercent < 50)
        {
            lineOfSight = false;
        }

        // Called every frame these hold; fireGuns itself enforces the cooldown between salvos.
        if (angleGunToSub < 3 && distanceToSubmarine > 100 && distanceToSubmarine < 2600 && lineOfSight) {
            fireGuns();
        }
    }

    /// <summary>
    /// Fires a salvo only when the real-time cooldown has passed. It shows muzzle flash and smoke
    /// at all six barrels unless the map view is active, and always spawns six bullets with a small
    /// random spread in launch force.
    /// </summary>
    void fireGuns()
    {
        // Real time, so the cooldown is not shortened by time warp.
        float waitTimeForNextSalvo = Time.realtimeSinceStartup - _gunFireStartTime;

		int difficultyWaitVariation = 0;

		switch( Preferences._instance._difficulty ) {
			
		case Preferences.Difficulty.EASY:
			difficultyWaitVariation = 5;
			break;
		case Preferences.Difficulty.MEDIUM:
			difficultyWaitVariation = 0;
			break;
		case Preferences.Difficulty.HARD:
            difficultyWaitVariation = -2;
            break;
        }

		// Cooldown by difficulty: EASY 15 seconds, MEDIUM 10, HARD 8, any other value 10.
		if (waitTimeForNextSalvo < 10.0f + difficultyWaitVariation) {
			return;
		}

		ViewStateManager.State viewState = _viewStateManager.getCurrentState();

        // The map view skips only the visual effects; bullets are still fired below.
        if (viewState != ViewStateManager.State.MapView)
        {
            // Gun 1 - 1

            _gunMuzzleFireInstance1_1 = Instantiate(_gunMuzzleFire);
            Vector3 vPos = new Vector3(_gunMuzzleFirePosition1_1.position.x, _gunMuzzleFirePosition1_1.position.y, _gunMuzzleFirePosition1_1.position.z);
            _gunMuzzleFireInstance1_1.transform.position = vPos;

            _gunMuzzleFireSmokeInstance1_1 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance1_1.transform.position = vPos;
            _gunMuzzleFireSmokeInstance1_1.Play();

            Destroy(_gunMuzzleFireInstance1_1, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance1_1.gameObject, 3.0f);

            // Gun 1 - 2

            _gunMuzzleFireInstance1_2 = Instantiate(_gunMuzzleFire);
            vPos = new Vector3(_gunMuzzleFirePosition1_2.position.x, _gunMuzzleFirePosition1_2.position.y, _gunMuzzleFirePosition1_2.position.z);
            _gunMuzzleFireInstance1_2.transform.position = vPos;

            _gunMuzzleFireSmokeInstance1_2 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance1_2.transform.position = vPos;
            _gunMuzzleFireSmokeInstance1_2.Play();

            Destroy(_gunMuzzleFireInstance1_2, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance1_2.gameObject, 3.0f);

            // Gun 2 - 1

            _gunMuzzleFireInstance2_1 = Instantiate(_gunMuzzleFire);
            vPos = new Vector3(_gunMuzzleFirePosition2_1.position.x, _gunMuzzleFirePosition2_1.position.y, _gunMuzzleFirePosition2_1.position.z);
            _gunMuzzleFireInstance2_1.transform.position = vPos;

            _gunMuzzleFireSmokeInstance2_1 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance2_1.transform.position = vPos;
            _gunMuzzleFireSmokeInstance2_1.Play();

            Destroy(_gunMuzzleFireInstance2_1, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance2_1.gameObject, 3.0f);

            // Gun 2 - 2

            _gunMuzzleFireInstance2_2 = Instantiate(_gunMuzzleFire);
            vPos = new Vector3(_gunMuzzleFirePosition2_2.position.x, _gunMuzzleFirePosition2_2.position.y, _gunMuzzleFirePosition2_2.position.z);
            _gunMuzzleFireInstance2_2.transform.position = vPos;

            _gunMuzzleFireSmokeInstance2_2 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance2_2.transform.position = vPos;
            _gunMuzzleFireSmokeInstance2_2.Play();

            Destroy(_gunMuzzleFireInstance2_2, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance2_2.gameObject, 3.0f);

            // Gun 3 - 1

            _gunMuzzleFireInstance3_1 = Instantiate(_gunMuzzleFire);
            vPos = new Vector3(_gunMuzzleFirePosition3_1.position.x, _gunMuzzleFirePosition3_1.position.y, _gunMuzzleFirePosition3_1.position.z);
            _gunMuzzleFireInstance3_1.transform.position = vPos;

            _gunMuzzleFireSmokeInstance3_1 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance3_1.transform.position = vPos;
            _gunMuzzleFireSmokeInstance3_1.Play();

            Destroy(_gunMuzzleFireInstance3_1, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance3_1.gameObject, 3.0f);

            // Gun 3 - 2

            _gunMuzzleFireInstance3_2 = Instantiate(_gunMuzzleFire);
            vPos = new Vector3(_gunMuzzleFirePosition3_2.position.x, _gunMuzzleFirePosition3_2.position.y, _gunMuzzleFirePosition3_2.position.z);
            _gunMuzzleFireInstance3_2.transform.position = vPos;

            _gunMuzzleFireSmokeInstance3_2 = Instantiate(_gunMuzzleFireSmoke);
            _gunMuzzleFireSmokeInstance3_2.transform.position = vPos;
            _gunMuzzleFireSmokeInstance3_2.Play();

            Destroy(_gunMuzzleFireInstance3_2, 2.0f);
            Destroy(_gunMuzzleFireSmokeInstance3_2.gameObject, 3.0f);
        }

        // Stamped after the effects and before the bullets, so the next cooldown counts from this
        // salvo.
        _gunFireStartTime = Time.realtimeSinceStartup;

        UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup*1000.0f));
        UnityEngine.Random.Range(0.0f, 0.0f);

        // Gun 1 - 1

        Vector3 temp = new Vector3(_gunPitch, _gunYaw1.rotation.eulerAngles.y, 0);
        // Both barrels of a mount share its pitch and world yaw. Each bullet gets this ship's
        // collider through setOwnShipCollider, then an impulse of 10 ± 0.3 along its own -forward.
        GameObject bulletGo1_1 = Instantiate(_bullet, _gunMuzzleFirePosition1_1.position, Quaternion.Euler(temp)) as GameObject;
        bulletGo1_1.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec1_1 = bulletGo1_1.transform.TransformDirection(-Vector3.forward);
        bulletGo1_1.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec1_1, ForceMode.Impulse);

        // Gun 1 - 2

        GameObject bulletGo1_2 = Instantiate(_bullet, _gunMuzzleFirePosition1_2.position, Quaternion.Euler(temp)) as GameObject;
        bulletGo1_2.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec1_2 = bulletGo1_2.transform.TransformDirection(-Vector3.forward);
        bulletGo1_2.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec1_2, ForceMode.Impulse);

        // Gun 2 - 1

        Vector3 temp2 = new Vector3(_gunPitch, _gunYaw2.rotation.eulerAngles.y, 0);
        GameObject bulletGo2_1 = Instantiate(_bullet, _gunMuzzleFirePosition2_1.position, Quaternion.Euler(temp2)) as GameObject;
        bulletGo2_1.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec2_1 = bulletGo2_1.transform.TransformDirection(-Vector3.forward);
        bulletGo2_1.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec2_1, ForceMode.Impulse);

        // Gun 2 - 2

        GameObject bulletGo2_2 = Instantiate(_bullet, _gunMuzzleFirePosition2_2.position, Quaternion.Euler(temp2)) as GameObject;
        bulletGo2_2.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec2_2 = bulletGo2_2.transform.TransformDirection(-Vector3.forward);
        bulletGo2_2.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec2_2, ForceMode.Impulse);

        // Gun 3 - 1

        Vector3 temp3 = new Vector3(_gunPitch, _gunYaw3.rotation.eulerAngles.y, 0);
        GameObject bulletGo3_1 = Instantiate(_bullet, _gunMuzzleFirePosition3_1.position, Quaternion.Euler(temp3)) as GameObject;
        bulletGo3_1.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec3_1 = bulletGo3_1.transform.TransformDirection(-Vector3.forward);
        bulletGo3_1.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec3_1, ForceMode.Impulse);

        // Gun 3 - 2

        GameObject bulletGo3_2 = Instantiate(_bullet, _gunMuzzleFirePosition3_2.position, Quaternion.Euler(temp3)) as GameObject;
        bulletGo3_2.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());

        Vector3 vec3_2 = bulletGo3_2.transform.TransformDirection(-Vector3.forward);
        bulletGo3_2.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * vec3_2, ForceMode.Impulse);
    }
	
	/// <summary>
	/// Has two states, keyed on _tracerBulletStartTime. When idle, it launches a tracer at the
	/// ship's position if firing is enabled. While in flight, it flickers the light, climbs for 3
	/// real seconds with a decaying step, then drifts and sinks until below y 0, where it is
	/// destroyed and the state returns to idle.
	/// </summary>
	void fireTracerBullet() {

		if (_tracerBulletStartTime < 0) {
            if (_startFiringTracerBullets) {
				_tracerBulletStartTime = Time.realtimeSinceStartup;
                _tracerBulletGO = Instantiate(_tracerBullet, transform.position, Quaternion.Euler(Vector3.up)) as GameObject;
				_tracerBulletLight = _tracerBulletGO.GetComponent<Light>();

                UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup*1000.0f));
                UnityEngine.Random.Range(0.0f, 0.0f);

				// Horizontal drift is rolled once per tracer within ±0.002 units per frame, after
				// reseeding from real time.
				_tracerBulletWindChange = new Vector3(UnityEngine.Random.Range(-0.002f, 0.002f), -0.003f,
				                                                   UnityEngine.Random.Range(-0.002f, 0.002f));
				_tracerBulletVelocity = 0.25f;
			}
        }
        else {
			float timeElapsed = Time.realtimeSinceStartup - _tracerBulletStartTime;

            // Enable/disable light and tracer light update

			ViewStateManager.State viewState = _viewStateManager.getCurrentState();
			// While hidden, the intensity easing and re-targeting are skipped and the light keeps
			// its last intensity.
			if ((viewState == ViewStateManager.State.MapView) && _mainCamera.isUnderWater()) {
				_tracerBulletLight.enabled = false;
			}
			else {
				_tracerBulletLight.enabled = true;
				// Steps by deltaTime per frame toward the target, about one intensity unit per
				// second; it can overshoot by at most one step before turning back.
				if (_tracerBulletLight.intensity < _tracerBulletLightNewIntensity) {
					_tracerBulletLight.intensity += Time.deltaTime;
				}
				else if (_tracerBulletLight.intensity > _tracerBulletLightNewIntensity) {
					_tracerBulletLight.intensity -= Time.deltaTime;
				}

				if (Time.realtimeSinceStartup - _tracerBulletLightChangeTime > 1.0f) {
					_tracerBulletLightChangeTime = Time.realtimeSinceStartup;
					_tracerBulletLightNewIntensity = UnityEngine.Random.Range(1.5f, 2.0f);
				}
			}
			
            if (timeElapsed < 3.0f) {
				// Multiplying by 0.4^deltaTime every frame shrinks the step to 40% per second, so
				// 0.25 becomes 0.1 after one second and 0.016 after three.
				float velocityFactor = Mathf.Pow(0.4f, Time.deltaTime);
				_tracerBulletVelocity *= velocityFactor;
				_tracerBulletGO.transform.position = new Vector3(_tracerBulletGO.transform.position.x,
                                                                 _tracerBulletGO.transform.position.y + _tracerBulletVelocity,
                                                                 _tracerBulletGO.transform.position.z);
            }
            else {
				_tracerBulletGO.transform.position = new Vector3(_tracerBulletGO.transform.position.x + _tracerBulletWindChange.x,
				                                                 _tracerBulletGO.transform.position.y + _tracerBulletWindChange.y,
				                                                 _tracerBulletGO.transform.position.z + _tracerBulletWindChange.z);
				// Destroying below y 0 and resetting the time to -1 lets the next frame launch a
				// new tracer if firing is still enabled.
				if (_tracerBulletGO.transform.position.y < 0.0f) {
					_tracerBulletStartTime = -1.0f;
					Destroy(_tracerBulletGO);
            }
        }
    }
    }
}
