/*
 * Simulates the player's submarine in a Unity scene: movement, diving, damage, sounds and the
 * particle and foam effects around the hull. init() finds the scene objects and creates the
 * Systems, Engine, RudderSteering, DepthSteering and TorpedoTubes parts. Start() calls init() for
 * a new game, and load() calls init() itself before overwriting state from GameData. Update()
 * advances the parts and the map, view and damage state only while the StateManager is in
 * GAME_PATROL_ACTION, and FixedUpdate() applies thrust, buoyancy and dive motion. Position is
 * split into a global map anchor (_mapPosition) plus the local transform. The world is shifted
 * back near the origin whenever the local position drifts too far, and during long-range map
 * travel only the anchor moves, scaled by the session's time warp.
 */
using UnityEngine;
using System;
using System.Collections;

public class Submarine : MonoBehaviour {

	// particle objects

	public ParticleSystem _leftBugWave;
	/// <summary>
	/// The trail and tail systems get their startColor alpha, and some wave systems their
	/// startSpeed, rewritten every frame by the check*Particles methods. A zero alpha makes an
	/// effect invisible without stopping the system.
	/// </summary>
	public ParticleSystem _leftBugWaveTail;
	public ParticleSystem _rightBugWave;
	public ParticleSystem _rightBugWaveTail;
	public ParticleSystem _leftTowerWave;
	public ParticleSystem _leftTowerWaveTrail;
	public ParticleSystem _rightTowerWave;
	public ParticleSystem _rightTowerWaveTrail;
	public ParticleSystem _leftCannonWave;
	public ParticleSystem _leftCannonWaveTrail;
	public ParticleSystem _rightCannonWave;
	public ParticleSystem _rightCannonWaveTrail;
	public ParticleSystem _sternWave;
	public ParticleSystem _foam;
	public ParticleSystem _foamBow;
	public ParticleSystem _periscopeWave;
	public ParticleSystem _periscopeWaveTrail;
	/// <summary>
	/// The bubble systems are driven at the end of updateParticles: startSpeed from the signed,
	/// clamped propeller speed and the trail alpha from the underwater alpha, so they follow the
	/// propeller direction and turn invisible above water.
	/// </summary>
	public ParticleSystem _bubblesLeft;
	public ParticleSystem _bubblesLeftTrail;
	public ParticleSystem _bubblesRight;
	public ParticleSystem _bubblesRightTrail;
	/// <summary>
	/// Prefab only; fireGun instantiates a copy at the muzzle for each shot and destroys it three
	/// seconds later.
	/// </summary>
	public ParticleSystem _gunMuzzleFireSmoke;
	/// <summary>
	/// Each pivot parents a group of particle systems, so SetActive on the pivot switches the whole
	/// group. updateParticles and the check*Particles methods toggle them, and rewrite the bow,
	/// cannon, tower and periscope pivot positions every frame.
	/// </summary>
	public Transform _bowPivot;
	public Transform _tailPivot;
	public Transform _cannonPivot;
	public Transform _towerPivot;
	public Transform _periscopePivot;
	public Transform _foamPivot;
	public Transform _propeller1Pivot;
	public Transform _propeller2Pivot;
	/// <summary>
	/// These two pivots are switched together with the propeller pivots, and
	/// _underWaterParticlesEnabled records their last state so SetActive is only called on a
	/// change.
	/// </summary>
	public Transform _underWaterParticlesPivot;
	public Transform _underWaterBubblesPivot;
	/// <summary>
	/// Switched on by setCausticsMaterial (which also sets its light intensity) and off by
	/// setStandardMaterial.
	/// </summary>
	public GameObject _subLight;

	/// <summary>
	/// Found by name in init; used to shift every island during relocation, to hide them before
	/// long-range travel and to place Marcus on arrival.
	/// </summary>
	private IslandsManager _islandsManager = null;

	/// <summary>
	/// Ceto overlay that paints hull foam onto the ocean. init registers it with the ocean's
	/// OverlayManager, and updateParticles moves, sizes, rotates and refreshes it each frame.
	/// </summary>
	private Ceto.WaveOverlay _foamWaveOverlay = null;
	/// <summary>
	/// Fade start times use -1 as "no fade running". checkBowParticles starts one on the first
	/// frame of a fade and clears the opposite one when a fade completes.
	/// </summary>
	private float _foamFadeOutStartTime = 0;
	private float _foamFadeInStartTime = 0;
	/// <summary>
	/// Its alpha and the trail component's alpha are written by checkBowParticles. The periscope
	/// and tower pairs below follow the same pattern in their own check methods.
	/// </summary>
	public Ceto.OverlayFoamTexture _foamWaveOverlayTexture = null;
	public GameObject _foamTrailOverlay = null;

	private Ceto.WaveOverlay _foamWavePeriscopeOverlay = null;
	private float _foamPeriscopeFadeOutStartTime = 0;
	private float _foamPeriscopeFadeInStartTime = 0;
	public Ceto.OverlayFoamTexture _foamWavePeriscopeOverlayTexture = null;
	public GameObject _foamPeriscopeTrailOverlay = null;

	private Ceto.WaveOverlay _foamWaveTowerOverlay = null;
	private float _foamTowerFadeOutStartTime = 0;
	private float _foamTowerFadeInStartTime = 0;
	public Ceto.OverlayFoamTexture _foamWaveTowerOverlayTexture = null;
	public GameObject _foamTowerTrailOverlay = null;

	/// <summary>
	/// Muzzle-flash prefab; each shot instantiates a copy that is destroyed after two seconds.
	/// </summary>
	public GameObject _gunMuzzleFire = null;
	private ParticleSystem.Particle[] _foamParticles = null;
	private ParticleSystem.Particle[] _foamBowParticles = null;

	/// <summary>
	/// Loaded from Resources as "Bullet" in init and instantiated once per shot in fireGun.
	/// </summary>
	private UnityEngine.Object _bullet = null;
	private Transform _gunPitch = null;
	private Transform _gunYaw = null;
	private Transform _gunMuzzleFirePosition = null;

	private GameObject _gunMuzzleFireInstance = null;
	private ParticleSystem _gunMuzzleFireSmokeInstance = null;

	/// <summary>
	/// Records whether the surface particle pivots are currently active, so entering or leaving the
	/// map view switches them only once.
	/// </summary>
	private bool _particlesEnabled;
	private bool _underWaterParticlesEnabled;

	// camera

	public Camera _mainCamera = null;
	/// <summary>
	/// The main camera's height is compared with 0 and the periscope camera's with -0.1 to decide
	/// whether underwater sounds and particles are needed.
	/// </summary>
	public Camera _periscopeCamera = null;

	private Ceto.Ocean _ocean;

	public GameObject _crew;

	/// <summary>
	/// Depth gauge component; its target angle is saved, restored in load and reset in
	/// resetSubmarine.
	/// </summary>
	public DepthTarget _depthTarget;

	// ship input data

	private string _name;

	private Session _session;
	private Weather _weather;
	private ViewStateManager _viewStateManager;
	private StateManager _stateManager;
	private DialogManager _dialogManager;

	// particle deactivation timers

	private bool _bowParticleDeactivationStarted;
	/// <summary>
	/// Each flag marks that a part has left its height band. The start time is Time.time (scaled
	/// game time), and the pivot is disabled once more than one second has passed. The flag clears
	/// as soon as the part is back in band.
	/// </summary>
	private float _bowParticleDeactivationStartTime;
	private bool _cannonParticleDeactivationStarted;
	private float _cannonParticleDeactivationStartTime;
	private bool _towerParticleDeactivationStarted;
	private float _towerParticleDeactivationStartTime;
	private bool _periscopeParticleDeactivationStarted;
	private float _periscopeParticleDeactivationStartTime;
	private bool _sternParticleDeactivationStarted;
	private float _sternParticleDeactivationStartTime;

	private ShipsManager _shipsManager;

	// subcomponents

	private Engine _engine;
	/// <summary>
	/// Plain objects created in init. Systems is created first because Engine and DepthSteering
	/// take it in their constructors, and only TorpedoTubes is added as a component on this
	/// GameObject. load and save call each part in the same order.
	/// </summary>
	private RudderSteering _rudderSteering;
	private DepthSteering _depthSteering;
	private TorpedoTubes _torpedoTubes;
	private Systems _systems;

	// important submarine states

	private bool _isUnderWater;
	/// <summary>
	/// Recomputed every Update from transform heights. Hull below y -0.99 counts as underwater;
	/// tower below -0.02 counts as bridge underwater. Heights between the two are periscope depth.
	/// </summary>
	private bool _isBridgeUnderWater;
	private bool _isBridgeModePossible;
	private bool _isPeriscopeModePossible;
	/// <summary>
	/// Local periscope height: 0 when lowered, at most 0.45 when raised, plus a one-time 0.2 jump
	/// near the waterline in updatePeriscope.
	/// </summary>
	private float _periscopeY;
	private bool _movePeriscopeUp;
	private bool _movePeriscopeDown;
	private bool _isControlInFocus;

	// pivot points for particle spawning

	private Transform _propeller1;
	/// <summary>
	/// The propeller, bow, cannon, tower, periscope and tail transforms are found by child path in
	/// init. Their world heights choose which particle groups may run.
	/// </summary>
	private Transform _propeller2;
	private Transform _bow;
	private Transform _cannon;
	private Transform _tower;
	private Transform _periscope;
	private Transform _periscopePlatform;
	private Transform _tail;

	// sonar

	private Transform _sonar;

	// depthsteering rudders

	private Transform _depthRudderLeft;
	private Transform _depthRudderRight;

	// rudder joint
	private Transform _rudderJoint;

	// important y transforms

	private float _bowHeight;
	/// <summary>
	/// Wave heights sampled by addBuoyancy at bow and stern. checkBowParticles uses the bow value
	/// to lift and shift the bow pivot; both stay at their last value while addBuoyancy is skipped.
	/// </summary>
	private float _tailHeight;

	// map variables

	private ArrayList _wayPoints;
	/// <summary>
	/// _wayPoints holds WayPoint entries in travel order. _trackPoints holds at most ten recent
	/// Vector2 map positions; Update appends a new one after every move of more than 0.05 map
	/// units.
	/// </summary>
	private ArrayList _trackPoints;

	/// <summary>
	/// _currentTargetSector and _targetSector are map coordinates. _isNewTargetSectorSet stays true
	/// from setTargetSector until travel starts or the order is cancelled.
	/// </summary>
	private Vector2 _currentTargetSector;
	private Vector2 _targetSector;
	private float _targetSectorSetTime;
	private bool _isNewTargetSectorSet;
	/// <summary>
	/// _mapPosition is the global map position of the local origin. _mapPositionPlusLocal adds the
	/// transform's x/z converted with Utils.localToMapCoordinates; during map travel the two are
	/// equal because the transform sits at the origin.
	/// </summary>
	private Vector2 _mapPosition;
	private Vector2 _mapPositionPlusLocal;

	private Vector2 _accumulatedDeltaPosition;
	/// <summary>
	/// _mapTargetPos is where map travel or waypoint steering heads. _mapDirection is a unit vector
	/// for travel, and zero once a fixed port has been reached.
	/// </summary>
	private Vector2 _mapTargetPos;
	private Vector2 _mapDirection;
	private bool _isInMapMode;
	/// <summary>
	/// _isInMapMode mirrors the MapView state each frame. _isInDetailMap selects the local waypoint
	/// map. _mapTravelActive makes Update call updatePositionInTimeWarp.
	/// </summary>
	private bool _isInDetailMap;
	private bool _mapTravelActive;
	private GameObject _midway;
	private Vector2 _currentDetailMapPoint;

	// setDepth

	private float _setDepth;
	/// <summary>
	/// _setDepth holds the requested depth divided by Constants.FEET_TO_METER.
	/// _lastDepthDiffForTimeWarp holds the last depth difference seen during time warp, with 1000
	/// meaning "not yet measured".
	/// </summary>
	private float _lastDepthDiffForTimeWarp;
	private float _velocity;
	private float _currentVisibilityDistance;
	private float _targetLeadAngle;
	private float _alphaVel;
	private float _alphaVelFoam;
	private float _alphaVelBow;
	private float _alphaVelCannon;
	private float _alphaVelTower;
	private float _alphaVelTowerFoam;
	private float _alphaVelPeriscope;
	private float _alphaVelPeriscopeFoam;
	private float _alphaVelTail;
	/// <summary>
	/// Ambient-light factor applied to the wave alphas, clamped to 0.25..1 so effects never vanish
	/// fully at night.
	/// </summary>
	private float _alphaMultiplicator;
	private float _speedForParticles;

	/// <summary>
	/// _gunFireStartTime is a realtimeSinceStartup stamp. It gates the reload in fireGun and times
	/// the recoil in updateGun, which moves _gunMuzzle by _gunDeltaPosition along local z.
	/// </summary>
	private int _gunAmmunition;
	private float _gunFireStartTime;
	private bool _fireGun;
	private Transform _gunMuzzle;
	private float _gunDeltaPosition;
	private float _airPercent;

	/// <summary>
	/// Created in init and advanced once per action frame in Update.
	/// </summary>
	private EstimatedSubmarinePosition _estimatedPosition;

	// status messages
	private StatusMessageList _statusMessageList;

	// material
	private Material _causticsMaterial;
	private Material _subMaterial;
	/// <summary>
	/// Flags so Update swaps the hull renderer to a damage material only once per threshold;
	/// repairAndReload clears them.
	/// </summary>
	private bool _subMaterialDamaged50Set = false;
	private Material _subMaterialDamaged50;
	private bool _subMaterialDamaged100Set = false;
	private Material _subMaterialDamaged100;
	private Renderer _renderer;
	private Renderer _rendererCannon1;
	private Renderer _rendererCannon2;
	private bool _useUnderWaterTextures = false;

	// states and fault flags

	private int _lastDestroyerBulletDistanceFromSub = -1;
	/// <summary>
	/// Count of this submarine's torpedoes still running; any value above zero makes time warp
	/// impossible in Update.
	/// </summary>
	private int _torpedosRunning = 0;
	private float _hullPercent = 100.0f;
	private bool _isTimeWarpPossible = true;
	private bool _isUnderAttack = false;
	private bool _isDestroyed = false;
	private bool _isDestroyedShowOuterView = false;
	private bool _ranOutOfResources = false;
	private bool _airPercentLevelWarning = false;
	private bool _dieselFuelWarning = false;
	private bool _batteriesDischargeWarning = false;
	/// <summary>
	/// Stays -1 until damageHull first drives the hull below zero. The stamp then starts the
	/// eight-second countdown in checkForGameOver.
	/// </summary>
	private float _hullBreachTime = -1.0f;
	private bool _isBelowTestDepthFirstNote = true;
	/// <summary>
	/// Accumulates while below test depth; crossing 100 triggers doRandomDamage(2) and resets it to
	/// 0.
	/// </summary>
	private float _probabilityForNextDamage = 0.0f;
	/// <summary>
	/// 0 means no system damaged yet; otherwise the 1..8 system number last chosen by
	/// doRandomDamage, which never picks the same number twice in a row.
	/// </summary>
	private int _lastDamagedSystem = 0;
	EngineTelegraph _engineTelegraph;

	// depth charge variables

	private UnityEngine.Object _depthCharge;
	/// <summary>
	/// Instantiated depth-charge GameObjects that have not exploded yet; updateDepthCharges polls
	/// and removes them.
	/// </summary>
	private ArrayList _depthCharges;

	// screen shaking effects

	private ScreenShaker _systemScreenShaker;
	/// <summary>
	/// shakeScreens drives the system and map shakers together.
	/// </summary>
	private ScreenShaker _mapScreenShaker;
	private ScreenShaker _commandCenterScreenShaker;

	// torpedo and firesolution helper

	private bool _showRedArrowForTorpedo = false;

	// for bridging time for sighting new contacts

	private bool _isInAttackMission = false;
	/// <summary>
	/// While true, Update will not start long-range travel and updatePositionInTimeWarp will not
	/// roll for new contacts.
	/// </summary>
	private bool _isNewTargetOnHoldTillLogScreenIsGone = false;
	/// <summary>
	/// realtimeSinceStartup of the last contact roll. setTimeForNextContact can place it in the
	/// future to delay the next roll.
	/// </summary>
	private float _lastTimeCheckedForNewContact = 0.0f;
	/// <summary>
	/// Island chosen with the last map target; checkForArivalInTargetSector reads it on arrival.
	/// </summary>
	private Constants.ISLAND _clickedIslandOnMap = Constants.ISLAND.NONE;
	private bool _hasFirstTorpedoHit = false;

	// for accuracy computation

	private Statistics _statistics;

	// sounds

	private AudioSource _e_machine_start;
	/// <summary>
	/// One-shot flag so the electric-engine start sound plays once per battery phase; returning to
	/// diesel re-arms it.
	/// </summary>
	private bool _sfxPlayedEMachine;
	private AudioSource _insideDieselLoop;
	private AudioSource _insideAmbientLoop;
	private AudioSource _torpedoLaunchBridge;
	private AudioSource _torpedoLaunch;
	private AudioSource _periscopeSoundMoveUpDown;
	private AudioSource _outsideAmbientLoop;
	private AudioSource _outsideSurfacedAmbientLoop;
	private AudioSource _fireGunSound;
	private AudioSource _gunReload;
	private AudioSource _outsideDieselLoop;
	private AudioSource _torpedoSwitchSound;
	private AudioSource _setDepthSound;
	private AudioSource _diveSiren;
	private AudioSource _toSurfaceSound;
	private AudioSource _setTelegraphSound;
	private AudioSource _incomingShell;
	private AudioSource _rainSound;
	private AudioSource _sfxNegativeFlooding;
	/// <summary>
	/// One-shot flag so the flooding sound plays once per dive; re-armed whenever the tower is
	/// above water.
	/// </summary>
	private bool _sfxPlayedNegativeFlooding;
	private AudioSource _sfxSecureFromBattleStations;
	private AudioSource _sfxNewAttackRun;
	private AudioSource _sfxSilentRunning;
	private AudioSource _sfxReadyForDepthCharge;

	/// <summary>
	/// Runs before Start and load. It places the map anchor at the origin for a training battle and
	/// at the Midway constants otherwise, and copies that point into every target field so no
	/// travel or sector change is pending at startup.
	/// </summary>
	public void
	Awake() {
	// if we want to use the mouse, we have to set the coord values
		
		if(GameData._instance._isTrainingBattle == true) {
			_mapPosition = new Vector2(0.0f, 0.0f);
		} else {
			_mapPosition = new Vector2(Constants.MIDWAY_POSITION_X, Constants.MIDWAY_POSITION_Y);
		}

		_mapPositionPlusLocal = _mapPosition;
		_currentTargetSector = _mapPosition;
		_targetSector = _currentTargetSector;
		_mapTargetPos = _mapPosition;
		_mapDirection = Vector2.zero;

		_accumulatedDeltaPosition = Vector2.zero;
	}

	public void
	load() {
		// init must run first: it creates the parts and finds the scene objects that the lines
		// below overwrite or call into.
		init();

		transform.position	= new Vector3(GameData._instance._SubmarinePositionX, GameData._instance._SubmarinePositionY, GameData._instance._SubmarinePositionZ);

		_mapPosition		= new Vector2(GameData._instance._SubmarineGlobalMapPositionX, GameData._instance._SubmarineGlobalMapPositionY);
		// Rebuilt from the loaded anchor plus the loaded transform, because only the anchor is
		// stored in GameData.
		_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);
		// Away from Midway the wind is raised to 2.5; Start uses 1.0 when Midway is shown.
		_midway.SetActive(GameData._instance._SubmarineMidwayActive);
		if(GameData._instance._SubmarineMidwayActive == false) {
			_ocean.Spectrum.windSpeed = 2.5f;
		}

		_name				= GameData._instance._SubmarineName;		

		transform.eulerAngles = new Vector3(0.0f, GameData._instance._SubmarineHeading, 0.0f);

		_periscopeY			= GameData._instance._SubmarinePeriscopeY;

		_currentTargetSector	= new Vector2(GameData._instance._SubmarineCurrentTargetSectorX, GameData._instance._SubmarineCurrentTargetSectorY);
		_targetSector			= new Vector2(GameData._instance._SubmarineTargetSectorX,GameData._instance._SubmarineTargetSectorY);
		_mapTargetPos			= new Vector2(GameData._instance._SubmarineMapTargetPosX, GameData._instance._SubmarineMapTargetPosY);

		_isInMapMode			= GameData._instance._SubmarineIsInMapMode;
		_isInDetailMap			= GameData._instance._SubmarineIsInDetailMap;
		_mapTravelActive		= GameData._instance._SubmarineMapTravelActive;

		_setDepth				= GameData._instance._SubmarineSetDepth;
		// Kept in a local and applied to the depth gauge only at the end, after the parts have
		// been restored.
		float targetDepth		= GameData._instance._SubmarineDepthTarget;
		_lastDepthDiffForTimeWarp = GameData._instance._SubmarineLastDepthDiffForTimeWarp;
		_velocity = GameData._instance._SubmarineVelocity;

		_currentVisibilityDistance = GameData._instance._SubmarineCurrentVisibilityDistance;
		_targetLeadAngle		= GameData._instance._SubmarineTargetLeadAngle;

		_gunAmmunition			= GameData._instance._SubmarineGunAmmunition;
		_airPercent				= GameData._instance._SubmarineAirPercent;

		_hullPercent			= GameData._instance._SubmarineHullPercent;
		_isTimeWarpPossible		= GameData._instance._SubmarineIsTimeWarpPossible;

		_isUnderAttack			= GameData._instance._SubmarineIsUnderAttack;
		_isDestroyed			= GameData._instance._SubmarineIsDestroyed;
		_isDestroyedShowOuterView	= GameData._instance._SubmarineIsDestroyedShowOuterView;

		_isInAttackMission			= GameData._instance._SubmarineIsInAttackMission;
		_isNewTargetOnHoldTillLogScreenIsGone = GameData._instance._SubmarineIsNewTargetOnHoldTillLogScreenIsGone;

		// Same order as save.
		_depthSteering.load();
		_engine.load();
		_rudderSteering.load();
		_systems.load();
		_torpedoTubes.load();

		// set engine and telegraph
		setTelegraph(_engine.getTelegraph(), false);
		setDepth (_setDepth * Constants.FEET_TO_METER, false);

		_depthTarget.setCurrentTargetAngle(targetDepth);
 	}

	public void
	save() {
		// Mirrors load field by field. Midway's state comes from activeSelf and the depth gauge
		// from its current angle, followed by the parts in the same order load uses.
		GameData._instance._SubmarinePositionX		= transform.position.x;
		GameData._instance._SubmarinePositionY		= transform.position.y;
		GameData._instance._SubmarinePositionZ		= transform.position.z;

		GameData._instance._SubmarineGlobalMapPositionX	= _mapPosition.x;
		GameData._instance._SubmarineGlobalMapPositionY	= _mapPosition.y;

		GameData._instance._SubmarineName			= _name;

		GameData._instance._SubmarineHeading		= transform.eulerAngles.y;

		GameData._instance._SubmarinePeriscopeY		= _periscopeY;

		GameData._instance._SubmarineCurrentTargetSectorX = _currentTargetSector.x;
		GameData._instance._SubmarineCurrentTargetSectorY = _currentTargetSector.y;

		GameData._instance._SubmarineTargetSectorX	= _targetSector.x;
		GameData._instance._SubmarineTargetSectorY	= _targetSector.y;

		GameData._instance._SubmarineMapTargetPosX	= _mapTargetPos.x;
		GameData._instance._SubmarineMapTargetPosY	= _mapTargetPos.y;

		GameData._instance._SubmarineIsInMapMode	= _isInMapMode;
		GameData._instance._SubmarineIsInDetailMap	= _isInDetailMap;
		GameData._instance._SubmarineMapTravelActive = _mapTravelActive;

		GameData._instance._SubmarineMidwayActive = _midway.activeSelf;

		GameData._instance._SubmarineSetDepth		= _setDepth;
		GameData._instance._SubmarineDepthTarget	= _depthTarget.getCurrentTargetAngle();
		GameData._instance._SubmarineLastDepthDiffForTimeWarp = _lastDepthDiffForTimeWarp;
		GameData._instance._SubmarineVelocity		= _velocity;

		GameData._instance._SubmarineCurrentVisibilityDistance = _currentVisibilityDistance;
		GameData._instance._SubmarineTargetLeadAngle	= _targetLeadAngle;

		GameData._instance._SubmarineGunAmmunition	= _gunAmmunition;
		GameData._instance._SubmarineAirPercent		= _airPercent;

		GameData._instance._SubmarineHullPercent	= _hullPercent;
		GameData._instance._SubmarineIsTimeWarpPossible = _isTimeWarpPossible;

		GameData._instance._SubmarineIsUnderAttack	= _isUnderAttack;
		GameData._instance._SubmarineIsDestroyed	= _isDestroyed;
		GameData._instance._SubmarineIsDestroyedShowOuterView = _isDestroyedShowOuterView;

		GameData._instance._SubmarineIsInAttackMission = _isInAttackMission;
		GameData._instance._SubmarineIsNewTargetOnHoldTillLogScreenIsGone = _isNewTargetOnHoldTillLogScreenIsGone;

		_depthSteering.save();
		_engine.save();
		_rudderSteering.save();
		_systems.save();
		_torpedoTubes.save();
	}

	public void
	playSecureFromBattleStationsSound() {
		_sfxSecureFromBattleStations.Play();
	}

	public void
	playReadyForDepthChargeSound() {
		_sfxReadyForDepthCharge.Play();
	}

	public void
	playNewAttackRunSound() {
		_sfxNewAttackRun.Play();
	}

	public void
	playIncomingShellSound() {
		_incomingShell.Play();
	}


	/**********************************************
	 *                  medals                    *
	 *                                            *
	 * see http://www.combinedfleet.com/awards.htm
	 */

	public bool
	hasGotMedalNavyCross() {
		// Each medal test reads the global sunk-ship counters with inclusive thresholds.
		// resetSunkShips zeroes them in init and when travel leaves Midway, so they cover one
		// patrol.
		if(Globals._sunkFreighters >=  4) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalBronzeStar() {
		// Example: 2 freighters and 1 tanker returns false; a second tanker makes it true.
		if(Globals._sunkFreighters >= 2 && Globals._sunkTankers >= 2) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalPurpleHeart() {
		if(Globals._sunkFreighters >= 1 && Globals._sunkDestroyers >= 2) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalNavyCommendation() {
		if(Globals._sunkFreighters >= 1 && Globals._sunkDestroyers >= 1 && Globals._sunkLightCruisers >= 1) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalAsiaticPacificCampaign() {
		if(Globals._sunkFreighters >= 1 && Globals._sunkTankers >= 1 && Globals._sunkCarriers >= 1) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalCombatInsignia0() {
		// The four combat insignia tiers overlap: 4 gunboats and 2 destroyers satisfy tiers 0 to 3
		// at once, and checkForMedals sets every flag whose test passes.
		if(Globals._sunkGunboats >= 2 && Globals._sunkDestroyers >= 1) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalCombatInsignia1() {
		if(Globals._sunkGunboats >= 3 && Globals._sunkDestroyers >= 1) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalCombatInsignia2() {
		if(Globals._sunkGunboats >= 3 && Globals._sunkDestroyers >= 2) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalCombatInsignia3() {
		if(Globals._sunkGunboats >= 4 && Globals._sunkDestroyers >= 2) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalLegionOfMerrit() {
		if(Globals._sunkCarriers >= 2 && Globals._sunkTroopTransports >=1) {
			return true;
		}

		return false;
	}

	public bool
	hasGotMedalOfHonor() {
		if(Globals._sunkDestroyers >=2 && Globals._sunkBattleships >= 1 && Globals._sunkTroopTransports >= 1) {
			return true;
		}

		return false;
	}

	/**********************************************
	 *                  Dialogs                   *
	 *                                            *
	 **********************************************/
	public void
	setName(String name) {
		_name = name;
	}

	public String
	getName() {
		return _name;
	}

	/** For startup menu: we want to have a
	    certain time before the first contact.
	*/
	public void
	setTimeForNextContact(float seconds) {
		// updatePositionInTimeWarp rolls only when more than one second has passed since this
		// stamp, so 10 seconds here delays the first roll by at least 11 seconds of real time.
		_lastTimeCheckedForNewContact = Time.realtimeSinceStartup + seconds;
	}

	// canceles a new target if we have already clicked on MidWay or Marcus
	public void
	cancelBattleLeaveAction() {
		// Clears the pending order and turns the current sector back into map coordinates, so the
		// target matches where the submarine already is.
		_isNewTargetSectorSet = false;
		_targetSector = Utils.sectorToMapCoordinates(getCurrentSector());
	}

	public void
	setNewTargetOnHoldTillLogScreenIsGone(bool onHold) {
		_isNewTargetOnHoldTillLogScreenIsGone = onHold;
	}
	
	public void
	beginAttackMission() {
		// Zeroes the per-attack ship and tonnage counters for all three difficulty tiers before
		// the mission's kills are counted.
		GameData._instance._sunkenWarshipsCurrentAttackEasy = 0;
		GameData._instance._sunkenWarshipsTonnageCurrentAttackEasy = 0;
		GameData._instance._sunkenMerchantsCurrentAttackEasy = 0;
		GameData._instance._sunkenMerchantsTonnageCurrentAttackEasy = 0;

		GameData._instance._sunkenWarshipsCurrentAttackMedium = 0;
		GameData._instance._sunkenWarshipsTonnageCurrentAttackMedium = 0;
		GameData._instance._sunkenMerchantsCurrentAttackMedium = 0;
		GameData._instance._sunkenMerchantsTonnageCurrentAttackMedium = 0;

		GameData._instance._sunkenWarshipsCurrentAttackHard = 0;
		GameData._instance._sunkenWarshipsTonnageCurrentAttackHard = 0;
		GameData._instance._sunkenMerchantsCurrentAttackHard = 0;
		GameData._instance._sunkenMerchantsTonnageCurrentAttackHard = 0;

		_isInAttackMission = true;
		_hasFirstTorpedoHit = false;
	}
	
	public void
	finishAttackMission() {
		// Guarded so the results screen is requested only once; the flag is cleared right after
		// the request.
		if(_isInAttackMission == true) {
			_stateManager.requestState(StateManager.State.GAME_PATROL_ATTACK_RESULTS, 1.0f, 1.0f );
			_isInAttackMission = false;
		}
	}

	public void
	setFirstTorpedoHitFlag() {
		_hasFirstTorpedoHit = true;
	}

	public bool
	hasFirstTorpedoHit() {
		return _hasFirstTorpedoHit;
	}

	public bool
	showRedArrowForTorpedo() {
		return _showRedArrowForTorpedo;
	}

	public void
	setLastDestroyerBulletDistanceFromSub(int distance) {
		_lastDestroyerBulletDistanceFromSub = distance;
	}

	public int
	getLastDestroyerBulletDistanceFromSub() {
		return _lastDestroyerBulletDistanceFromSub;
	}

	public void
	shakeScreens(float amplitude = 1.0f) {
		// The amplitude goes to both the system and the map shakers; updateDepthCharges passes
		// smaller values for distant explosions.
		_systemScreenShaker.shake(amplitude);
		_mapScreenShaker.shake(amplitude);
	}

	public bool
	useUnderWaterTextures() {
		return _useUnderWaterTextures;
	}

	public void
	setCausticsMaterial(float intensity) {
		// The flag lets other code ask whether underwater textures are active. Hull and both
		// cannon meshes share the caustics material, and the light is only activated if it is off
		// before its intensity is set.
		_useUnderWaterTextures = true;
		_renderer.material = _causticsMaterial;
		_rendererCannon1.material = _causticsMaterial;
		_rendererCannon2.material = _causticsMaterial;

		if(!_subLight.activeSelf) {
			_subLight.SetActive(true);
		}

		_subLight.GetComponent<Light>().intensity = intensity;
	}

	public void
	setStandardMaterial() {
		_useUnderWaterTextures = false;
		// Material by hull state: below 10 uses the fully damaged set, below 50 the half damaged
		// set, otherwise the intact one. Example: hull 30 gives the half damaged material on all
		// three renderers.
		if(_hullPercent < 10) {
			_renderer.material = _subMaterialDamaged100;
			_rendererCannon1.material = _subMaterialDamaged100;
			_rendererCannon2.material = _subMaterialDamaged100;
		} else if(_hullPercent < 50) {
			_renderer.material = _subMaterialDamaged50;
			_rendererCannon1.material = _subMaterialDamaged50;
			_rendererCannon2.material = _subMaterialDamaged50;
		} else {
			_renderer.material = _subMaterial;
			_rendererCannon1.material = _subMaterial;
			_rendererCannon2.material = _subMaterial;
		}

		if(_subLight.activeSelf) {
			_subLight.SetActive(false);
		}
	}

	/** addDepthCharge
	 * computes position of depth charge explosion and adds
	 * to the list of depth charges. This function is called
	 * from each depth charge when it hits the water surface.
	 */
	public void
	addDepthCharge(Vector2 entryPosition, float destructionDepth) {
		// The charge starts on the water plane at y 0, using the 2D entry point as x/z. Seeding
		// from the millisecond clock gives each charge a different random rotation on all three
		// axes. Note that InitState reseeds the shared UnityEngine.Random sequence.
		Vector3 entryPos3D = new Vector3(entryPosition.x, 0.0f, entryPosition.y);
		UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
		UnityEngine.Random.Range(0.0f, 0.0f);
		Vector3 rotation = new Vector3(UnityEngine.Random.Range(0.0f, 360.0f),
			UnityEngine.Random.Range(0.0f, 360.0f),
			UnityEngine.Random.Range(0.0f, 360.0f));

		GameObject depthCharge_go = Instantiate(_depthCharge, entryPos3D, Quaternion.Euler(rotation)) as GameObject;
		DepthCharge depthCharge = depthCharge_go.GetComponent<DepthCharge>();

		// The DepthCharge keeps its entry point and destruction depth; updateDepthCharges reads
		// both after it reports exploded.
		depthCharge.init(entryPosition, destructionDepth);

		_depthCharges.Add(depthCharge_go);
	}

	public void
	increaseTorpedosRunning() {
		// Paired with decreaseTorpedosRunning; Update disables time warp while the count is above
		// zero.
		_torpedosRunning++;
	}

	public void
	decreaseTorpedosRunning() {
		_torpedosRunning--;
	}

	public void
	fireGun() {

		// Three guards must pass before anything is spent: ammunition left, deck gun OK or
		// REPAIRED, and the reload time elapsed since the last shot.
		if(_gunAmmunition < 1) {
			return;
		}

		if(_systems.getDeckGunStatus() != Systems.Status.OK && _systems.getDeckGunStatus() != Systems.Status.REPAIRED) {
			return;
		}

		// Uses realtimeSinceStartup, so reload time is real seconds and is not scaled by
		// Time.timeScale.
		float t = Time.realtimeSinceStartup - _gunFireStartTime;
		if(t < Constants.GUN_RELOAD_TIME) {
			return;
		}

		// The shot counter only increments after all guards pass, so rejected clicks do not count
		// as fired bullets.
		GameData._instance._bulletsFired++;

		// fire gun muzzle flash
		_gunMuzzleFireInstance = Instantiate (_gunMuzzleFire);
		Vector3 pos = new Vector3 (_gunMuzzleFirePosition.position.x, _gunMuzzleFirePosition.position.y, _gunMuzzleFirePosition.position.z);
		_gunMuzzleFireInstance.transform.position = pos;

		// fire smoke (particles)
		_gunMuzzleFireSmokeInstance = Instantiate(_gunMuzzleFireSmoke);
		_gunMuzzleFireSmokeInstance.transform.position = pos;
		_gunMuzzleFireSmokeInstance.Play();


		// destroy objects after a certain time
		Destroy (_gunMuzzleFireInstance, 2.0f);
		Destroy (_gunMuzzleFireSmokeInstance.gameObject, 3.0f);


		// This stamp also restarts the recoil animation in updateGun.
		_gunFireStartTime = Time.realtimeSinceStartup;
		_gunAmmunition--;


		_fireGunSound.Play();
		_gunReload.Play();

		// add projectile
		Vector3 gunPitchRotation = new Vector3 (_gunPitch.rotation.eulerAngles.x,
		              					        _gunYaw.rotation.eulerAngles.y,
		              					        0.0f);

		GameObject projectile;
		projectile = Instantiate(_bullet, _gunMuzzleFirePosition.position, Quaternion.Euler(gunPitchRotation)) as GameObject;
		// The shell flies along its local negative z axis, the same axis convention the hull uses
		// for forward motion in applyMainThrust, and gets a single impulse of 10.
		Vector3 dir = projectile.transform.TransformDirection(-Vector3.forward);

		Rigidbody rb = projectile.GetComponent<Rigidbody>();
		rb.AddForce(10.0f * dir, ForceMode.Impulse);
	}

	public void
	setIsUnderAttack(bool isUnderAttack) {
		_isUnderAttack = isUnderAttack;
	}

	public bool
	isUnderAttack() {
		return _isUnderAttack;
	}

	public bool
	isTimeWarpPossible() {
		return _isTimeWarpPossible;
	}

	public bool
	isDestroyed() {
		return _isDestroyed;
	}

	public bool
	isDestroyedShowOuterView() {
		return _isDestroyedShowOuterView;
	}

	public bool
	ranOutOfResources() {
		return _ranOutOfResources;
	}

	public Systems
	getSystems() {
		return _systems;
	}

	public float
	getHullPercent() {
		return _hullPercent;
	}

	public float
	getTimeSinceGunFired() {
		return Time.realtimeSinceStartup - _gunFireStartTime;
	}

	public int
	getGunAmmunition() {
		return _gunAmmunition;
	}

	public void
	setTelegraph(int telegraph, bool playSound = true) {
		// Maps the telegraph step to a lever angle of -30 degrees per step: -3 gives 90, 0 gives
		// 0, 2 gives -60, 5 gives -150. A value outside -3..5 leaves the angle at 0.
		_engine.setTelegraph(telegraph);

		float telegraphAngle = 0.0f;
		switch(telegraph) {
			case -3: {
				telegraphAngle = 90.0f;
				break;
			}
			case -2: {
				telegraphAngle = 60.0f;
				break;
			}
			case -1: {
				telegraphAngle = 30.0f;
				break;
			}
			case 0: {
				telegraphAngle = 0.0f;
				break;
			}
			case 1: {
				telegraphAngle = -30.0f;
				break;
			}
			case 2: {
				telegraphAngle = -60.0f;
				break;
			}
			case 3: {
				telegraphAngle = -90.0f;
				break;
			}
			case 4: {
				telegraphAngle = -120.0f;
				break;
			}
			case 5: {
				telegraphAngle = -150.0f;
				break;
			}
		}

		_engineTelegraph.setTelegraphLever(telegraphAngle);

		if(playSound == true) {
			_setTelegraphSound.Play();

			// The silent-running call sounds only on battery at telegraph 1. Play(22050) delays
			// playback by 22050 samples, counted at 44100 Hz by Unity, so about half a second.
			if(_engine.getOperationMode() == Engine.OperationMode.BATTERY && telegraph == 1) {
				// silent running sound
				_sfxSilentRunning.Play(22050);
			}
		}
	}

	public int
	getTelegraph() {
		return _engine.getTelegraph();
	}

	public Engine.OperationMode
	getOperationMode() {
		return _engine.getOperationMode();
	}

	public void
	setRudder(float rudder) {
		_rudderSteering.setRudder(rudder);
	}

	public float
	getCurrentRudder() {
		return _rudderSteering.getCurrentRudder();
	}

	/**
	 * setDepth()
	 *
	 * Some physical information
	 * -------------------------
	 *
	 * The physical transform y-value of the submarine in a surfaced state is -0.01, with
	 * the conning tower and the periscope above waterlevel (sea-level). The non surfaced
	 * transform y-value is then experimentally determined -43.573f and it's depth underneath
	 * the surface appears to be 333 feet (deepest dive).
	 *
	 * Conversion factor per unit deep: -0.84 meters or -2.75 feet. From that we can compute the following
	 * transformation:
	 *
	 * t = y / -0.0174719292
	 *
	 *
	 * Using meters instead in game leads to the following changes (according to TMC4):
	 *
	 * depth in meters: conversion factor = get feet value / 0.3048
	 *
	 * -0.01 = 0.0f
	 * -95 = 40
	 * -197 = 80
	 * -291 = 120
	 * -377 = 160
	 * -456 = 200
	 * -529 = 240
	 * -586 = 280
	 * -68 meters -> 292 -> 332.5 feet max depth (TDC3)
	 * 236 -> 332 feet according to excel table (TDC3)
	 *
	 * That leads to the following equations:
	 *
	 * t = y / -0.0174719292
	 * 40 = 91.41 * y + 868.125
	 * 80 = 95.56 * y + 1781.5
	 * 120 = 97.49 * y + 2821.6
	 * 160 = 98.58 * y + 3961.3
	 * 200 = 99.25 * y + 5270
	 * 240 = 99.66 * y + 6817
	 * 280 = 99.91 * y + 8707
	 *
	 * best equation am = 93.52812f, bm = 796.5f
	 *
	 **/

	public void
	setDepth(float depth, bool playSound = true) {
		// The 1000 sentinel tells applyDiveThrust to take a fresh depth difference on its next
		// time-warp step instead of comparing with an old one.
		_lastDepthDiffForTimeWarp = 1000.0f;

		// play dive siren
		if(playSound == true && _isBridgeModePossible == true) {

			// Compared before _setDepth is overwritten: only a deeper order while the bridge is
			// usable sounds the siren. Example: set depth 0, new order 20 gives the siren; an
			// order of 0 instead gives the to-surface sound below.
			if(depth / Constants.FEET_TO_METER > _setDepth) {
				_diveSiren.Play();
			}
		}

		_setDepth = depth / Constants.FEET_TO_METER;
		// DepthSteering receives the unconverted value, while _setDepth keeps the converted one.
		_depthSteering.setDepth(depth);

		if(playSound == true) {
			_setDepthSound.Play();
			if(depth < 0.1f) {
				_toSurfaceSound.Play();
			}
		}
	}

	/// <summary>
	/// The sign is opposite to _setDepth. applyDiveThrust places the hull at y =
	/// -_setDepth/UNIT_TO_FEET - 0.025, and there this returns exactly -_setDepth, so _setDepth +
	/// getCurrentDepth() is 0 on target.
	/// </summary>
	public float
	getCurrentDepth() {
		// depth computation using depth rudders (tiefenruder)
		return Constants.UNIT_TO_FEET * (transform.position.y + 0.025f);
	}

	public float
	getVelocity() {
		// Absolute value, so reversing reports a positive speed.
		return Mathf.Abs(_velocity);
	}

	public float
	getAngle() {
		return transform.eulerAngles.y;
	}

	public Boolean
	isUnderWater() {
		return _isUnderWater;
	}

	public Boolean
	isBridgeUnderWater() {
		return _isBridgeUnderWater;
	}

	public Boolean
	isBridgeModePossible() {
		return _isBridgeModePossible;
	}

	public Boolean
	isPeriscopeModePossible() {
		return _isPeriscopeModePossible;
	}

	public void
	movePeriscopeUp() {
		// The sound plays only when starting a new upward motion. The two flags exclude each
		// other, and updatePeriscope consumes them and clears them at the travel limits.
		if(_movePeriscopeUp == false) {
			_periscopeSoundMoveUpDown.Play();
		}

		_movePeriscopeUp = true;
		_movePeriscopeDown = false;
	}

	public void
	movePeriscopeDown(bool playSound) {
		if(_movePeriscopeDown == false && playSound == true) {
			_periscopeSoundMoveUpDown.Play();
		}

		_movePeriscopeDown = true;
		_movePeriscopeUp = false;
	}

	public void
	switchTorpedoBank() {
		_torpedoTubes.switchTorpedoBank();
		_torpedoSwitchSound.Play();
	}

	public bool
	useFWDTorpedos() {
		return _torpedoTubes.useFWDTorpedos();
	}

	public void
	setTarget(Transform target) {
		_torpedoTubes.setTarget(target);
		if(target == null) {
			setFireSolutionReady(false);
		}
	}

	public Transform
	getTarget() {
		return _torpedoTubes.getTarget();
	}

	public float
	getTargetSelectTime() {
		return _torpedoTubes.getTargetSelectTime();
	}

	public void
	setTargetLeadAngle(float angle) {
		_targetLeadAngle = angle;
	}

	public void
	fireTorpedo() {

		// A forward-tube target more than 90 degrees off the bow, or an aft-tube target more than
		// 90 degrees off the stern, loses its target and fire solution. The fire call below still
		// runs.
		Transform target = _torpedoTubes.getTarget();
		if(target != null) {
			Vector3 targetDir = target.position - transform.position;
			Vector3 submarineHeading = transform.forward;

			float angle;
			if(_torpedoTubes.useFWDTorpedos()) {
				// The hull's forward motion is along -forward, so the bow angle is 180 minus the
				// angle to transform.forward. Example: a target dead ahead gives 180, so 0 here; a
				// target dead astern gives 180 here and is cleared.
				angle = Mathf.Abs(Vector3.Angle(targetDir, submarineHeading) - 180.0f);
			} else {
				angle = Mathf.Abs(Vector3.Angle(targetDir, submarineHeading));
			}

			if(angle > 90.0f) {
				_torpedoTubes.setFireSolutionReady(false);
				_torpedoTubes.setTarget(null);
			}
		}

		// The launch sound depends on the view: the bridge variant only in UZO view, the inside
		// variant in all others.
		if(_torpedoTubes.fireTorpedo(_targetLeadAngle)) {
			if(_viewStateManager.getCurrentState() == ViewStateManager.State.UZOView) {
				_torpedoLaunchBridge.Play();
			} else {
				_torpedoLaunch.Play();
			}
		}
	}

	public int
	getLastTorpedoFireDistanceToTarget() {
		return _torpedoTubes.getLastTorpedoFireDistanceToTarget();
	}

	public float
	getLastTorpedoFireTime() {
		return _torpedoTubes.getLastTorpedoFireTime();
	}

	public GameObject
	getLastTorpedo() {
		return _torpedoTubes.getLastTorpedo();
	}

	public void
	setFireSolutionReady(bool ready) {
		_torpedoTubes.setFireSolutionReady(ready);
	}

	public bool
	isFireSolutionReady() {
		return _torpedoTubes.isFireSolutionReady();
	}

	public bool
	isFWDReady(int tube) {
		return _torpedoTubes.isFWDReady(tube);
	}
	public bool
	isAFTReady(int tube) {
		return _torpedoTubes.isAFTReady(tube);
	}

	public int
	getFWDTorpedos() {
		return _torpedoTubes.getFWDTorpedos();
	}

	public int
	getAFTTorpedos() {
		return _torpedoTubes.getAFTTorpedos();
	}

	public float
	getDieselOilPercent() {
		return _engine.getDieselOilPercent();
	}

	public float
	getBatteryPercent() {
		return _engine.getBatteryPercent();
	}

	public float
	getAirPercent() {
		return _airPercent;
	}

	public void
	setControlFocusActive(bool active) {
		_isControlInFocus = active;
	}

	public bool
	isControlInFocus() {
		return _isControlInFocus;
	}

	public void
	setCurrentDetailMapPoint(Vector2 p) {
		_currentDetailMapPoint = p;
	}

	public Vector2
	getCurrentDetailMapPoint() {
		return _currentDetailMapPoint;
	}

	public void
	addWayPoint(float x, float y) {
		// New waypoints have no marker object; updateWayPoints skips entries with no _go.
		WayPoint wayPoint = new WayPoint();
		wayPoint._position.x = x;
		wayPoint._position.y = y;

		wayPoint._go = null;

		_wayPoints.Add(wayPoint);
	}

	public void
	removeFirstWayPoint() {
		if(_wayPoints.Count == 0) {
			return;
		}

		WayPoint wayPoint = (WayPoint) _wayPoints[0];
		Destroy(wayPoint._go);
		_wayPoints.Remove(wayPoint);
	}

	public void
	removeLastWayPoint() {
		// x above -1000 means a detail map point is pending (-2000 is the "none" sentinel). The
		// first removal clears that point and leaves the waypoint list untouched.
		if(_currentDetailMapPoint.x > -1000.0f) {
			_currentDetailMapPoint = new Vector2(-2000.0f, -2000.0f);
			return;
		}

		if(_wayPoints.Count == 0) {
			return;
		}

		int lastPoint = _wayPoints.Count - 1;
		WayPoint wayPoint = (WayPoint) _wayPoints[lastPoint];
		Destroy(wayPoint._go);
		_wayPoints.Remove(wayPoint);
	}

	public void
	removeAllWayPoints() {
		if(_wayPoints.Count == 0) {
			return;
		}

		// Removes from the end until empty, destroying each marker object.
		do {
			int lastPoint = _wayPoints.Count - 1;
			WayPoint wayPoint = (WayPoint) _wayPoints[lastPoint];
			Destroy(wayPoint._go);
			_wayPoints.Remove(wayPoint);
		} while(_wayPoints.Count > 0);
	}

	public ArrayList
	getWayPoints() {
		return _wayPoints;
	}

	public ArrayList
	getTrackPoints() {
		return _trackPoints;
	}

	public void
	setTargetSector(Vector2 target, Constants.ISLAND island, float setTime) {
		// Setting the pending flag arms Update's far-travel check, which starts travel once the
		// target is more than 5 map units away.
		_targetSector = target;
		_clickedIslandOnMap = island;
		_targetSectorSetTime = setTime;
		_isNewTargetSectorSet = true;
	}

	public void
	setMapTargetPosition(Vector2 pos) {
		_mapTargetPos = pos;
	}

	public Vector2
	getTargetSector() {
		return _targetSector;
	}

	public float
	getTargetSectorSetTime() {
		return _targetSectorSetTime;
	}

	public Vector2
	getCurrentSector() {
		return Utils.mapToSectorCoordinates(_mapPosition);
	}

	public Vector2
	getMapPosition() {
		// Live equivalent of _mapPositionPlusLocal, recomputed from the current transform rather
		// than the last physics step.
		return _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);
	}

	public Vector3
	getLocalPosition() {
		return transform.position;
	}

	public Vector2
	getLocalPositionXY() {
		return new Vector2(transform.position.x, transform.position.z);
	}

	public void
	switchDetailMap(bool enable) {
		// Entering the detail map clears any pending detail point and drops time warp to 1;
		// leaving changes only the flag.
		_isInDetailMap = enable;
		if(enable == true) {
			_currentDetailMapPoint = new Vector2(-2000.0f, -2000.0f);
			_session.setTimeWarp(1);
		}
	}

	public Boolean
	isInDetailMap() {
		return _isInDetailMap;
	}

	public Transform getTransform() {
		return transform;
	}

	public void
	setCurrentVisibilityDistance(float visibilityDistance) {
		_currentVisibilityDistance = visibilityDistance;
	}

	public float
	getCurrentVisibilityDistance() {
		return _currentVisibilityDistance;
	}

	public EstimatedSubmarinePosition
	getEstimatedPosition() {
		return _estimatedPosition;
	}

	public void
	addStatusMessage(String text) {
		_statusMessageList.addMessage(text);
	}

	private void
	Start() {
		// When a saved game is loading, init is left to load(). A new game hides Midway for
		// training battles and otherwise shows it with wind speed 1.0.
		if(GameData._instance._shallLoadPreviousGame == false) {
			init ();
			if(GameData._instance._isTrainingBattle == true) {
				_midway.SetActive(false);
			} else {
				_midway.SetActive(true);
				_ocean.Spectrum.windSpeed = 1.0f;
			}
		}
	}

	private void
	init() {

		_ocean = Ceto.Ocean.Instance;
		// Ceto FFT size by quality setting; MAXIMUM uses the same size as HIGH, and any unknown
		// value uses the medium size.
		switch(Preferences._instance._waterQuality) {
			case Preferences.WaterQuality.LOW:
				_ocean.Spectrum.fourierSize = Ceto.FOURIER_SIZE.LOW_32_CPU;
				break;
			case Preferences.WaterQuality.NORMAL:
				_ocean.Spectrum.fourierSize = Ceto.FOURIER_SIZE.MEDIUM_64_CPU;
				break;
			case Preferences.WaterQuality.HIGH:
				_ocean.Spectrum.fourierSize = Ceto.FOURIER_SIZE.HIGH_128_CPU;
				break;
			case Preferences.WaterQuality.MAXIMUM:
				_ocean.Spectrum.fourierSize = Ceto.FOURIER_SIZE.HIGH_128_CPU;
				break;
			default:
				_ocean.Spectrum.fourierSize = Ceto.FOURIER_SIZE.MEDIUM_64_CPU;
				break;
		}

		_clickedIslandOnMap = Constants.ISLAND.NONE;

		// we will deactivate this later again
		_foamWaveOverlay = new Ceto.WaveOverlay(transform.position, transform.eulerAngles.y, new Vector2(1.5f, 3.0f), 0.0f);
		_foamWaveOverlay.FoamTex = _foamWaveOverlayTexture;
		_ocean.OverlayManager.Add(_foamWaveOverlay);

		_foamWavePeriscopeOverlay = new Ceto.WaveOverlay(_periscopePivot.position, transform.eulerAngles.y, new Vector2(0.5f, 0.5f), 0.0f);
		_foamWavePeriscopeOverlay.FoamTex = _foamWavePeriscopeOverlayTexture;
		_ocean.OverlayManager.Add(_foamWavePeriscopeOverlay);

		_foamWaveTowerOverlay = new Ceto.WaveOverlay(_towerPivot.position, transform.eulerAngles.y, new Vector2(0.7f, 1.25f), 0.0f);
		_foamWaveTowerOverlay.FoamTex = _foamWaveTowerOverlayTexture;
		_ocean.OverlayManager.Add(_foamWaveTowerOverlay);

		// -1 means no fade running, so the first particle update starts a fresh fade-in.
		_foamFadeOutStartTime = -1.0f;
		_foamFadeInStartTime = -1.0f;
		_foamPeriscopeFadeOutStartTime = -1.0f;
		_foamPeriscopeFadeInStartTime = -1.0f;
		_foamTowerFadeOutStartTime = -1.0f;
		_foamTowerFadeInStartTime = -1.0f;

		// Materials come from Resources by path; setStandardMaterial and Update choose among them
		// by hull percentage.
		_causticsMaterial = (Resources.Load("Materials/mat_sub_underwater", typeof(Material)) as Material);
		_subMaterial = (Resources.Load("Materials/us_balao", typeof(Material)) as Material);
		_subMaterialDamaged50 = (Resources.Load("Materials/us_balao_damaged_50", typeof(Material)) as Material);
		_subMaterialDamaged100 = (Resources.Load("Materials/us_balao_damaged_100", typeof(Material)) as Material);
		_subMaterialDamaged50Set = false;
		_subMaterialDamaged100Set = false;

		// Scene objects are found by exact name, so renaming one in the scene leaves its field
		// null and the first use throws.
		_islandsManager = (GameObject.Find("Islands").GetComponent("IslandsManager") as IslandsManager);
		_renderer = (GameObject.Find("Submarine Mesh").GetComponent("Renderer") as Renderer);
		_rendererCannon1 = (GameObject.Find("Sub Cannon Mesh 1").GetComponent("Renderer") as Renderer);
		_rendererCannon2 = (GameObject.Find("Sub Cannon Mesh 2").GetComponent("Renderer") as Renderer);
		_viewStateManager = (GameObject.Find("ViewStateManager").GetComponent("ViewStateManager") as ViewStateManager);
		_statusMessageList = (GameObject.Find("StatusMessageList").GetComponent("StatusMessageList") as StatusMessageList);
		_session = (GameObject.Find("Session").GetComponent("Session") as Session);
		_weather = (GameObject.Find("Weather").GetComponent("Weather") as Weather);
		_shipsManager = (GameObject.Find("ShipsManager").GetComponent("ShipsManager") as ShipsManager);
		_stateManager = (GameObject.Find("StateManager").GetComponent("StateManager") as StateManager);
		_dialogManager = (GameObject.Find("DialogManager").GetComponent("DialogManager") as DialogManager);
		_systemScreenShaker = (GameObject.Find("System View").GetComponent("ScreenShaker") as ScreenShaker);
		_mapScreenShaker = (GameObject.Find("Map View").GetComponent("ScreenShaker") as ScreenShaker);


		_depthCharge = Resources.Load("Depth Charge");

		_estimatedPosition = new EstimatedSubmarinePosition();
		_estimatedPosition.init();

		_systems = new Systems();
		_systems.init();
		_engine = new Engine(_systems);
		_engine.init();
		_rudderSteering = new RudderSteering();
		_rudderSteering.init ();
		_depthSteering = new DepthSteering(_systems);
		_depthSteering.init();
		// TorpedoTubes is a component, so it lives on this GameObject and gets its own Unity
		// callbacks.
		_torpedoTubes = gameObject.AddComponent<TorpedoTubes>();
		_torpedoTubes.init ();

		_airPercent = 100.0f;

		_bullet = Resources.Load ("Bullet");
		_gunAmmunition = Constants.BULLET_AMOUNT;
		_gunDeltaPosition = 0.0f;
		// Paths into the gun hierarchy: the barrel is moved by updateGun for recoil, the muzzle
		// point spawns effects and shells, and the pitch and yaw transforms orient the shell.
		_gunMuzzle				= transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf/us_balao_kanone_verschluss/ROOT/rohr/us_balao_kanone_rohr");
		_gunMuzzleFirePosition 	= transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf/us_balao_kanone_verschluss/ROOT/rohr/us_balao_kanone_rohr/ROOT/schuss");
		_gunPitch 				= transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf");
		_gunYaw 				= transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen");

		// A new submarine starts surfaced with the bridge usable and the periscope unavailable.
		_isUnderWater			= false;
		_isBridgeUnderWater 	= false;
		_isBridgeModePossible	= true;
		_isPeriscopeModePossible = false;

		_propeller1				= transform.Find("ROOT/schraube1");
		_propeller2				= transform.Find("ROOT/schraube2");
		_bow					= transform.Find("ROOT/bug");
		_cannon					= transform.Find("ROOT/kanone");
		_tower					= transform.Find("ROOT/turm");
		_periscope				= transform.Find("periskope");
		_periscopePlatform		= transform.Find("ROOT/aufbauten");
		_tail					= transform.Find("ROOT/heck");
		_sonar					= transform.Find("ROOT/radar");

		_depthRudderLeft		= transform.Find("ROOT/tiefenruderl");
		_depthRudderRight		= transform.Find("ROOT/tiefenruderr");

		_rudderJoint			= transform.Find("ROOT/rudder");
		_bowHeight				= 0.0f;
		_tailHeight				= 0.0f;

		_periscopeY				= 0.0f;
		_movePeriscopeUp		= false;
		_movePeriscopeDown		= false;
		_isControlInFocus		= false;

		_bowParticleDeactivationStarted = false;
		_cannonParticleDeactivationStarted = false;
		_towerParticleDeactivationStarted = false;
		_periscopeParticleDeactivationStarted = false;
		_sternParticleDeactivationStarted = false;

		_targetSectorSetTime 	= 0.0f;
		_isNewTargetSectorSet	= false;
		_mapTravelActive		= false;

		// The track list is seeded with one point because Update measures distance to its last
		// element and would fail on an empty list.
		_wayPoints				= new ArrayList();
		_trackPoints			= new ArrayList();
		_trackPoints.Add(_mapPositionPlusLocal);
		_midway 				= GameObject.FindWithTag("Midway");
		_isInMapMode			= false;
		_isInDetailMap			= false;
		// -2000 is the "no detail point" sentinel checked in removeLastWayPoint.
		_currentDetailMapPoint	= new Vector2(-2000.0f, -2000.0f);

		_setDepth = 0.0f;
		_lastDepthDiffForTimeWarp = 0.0f;
		_velocity = 0.0f;

		_showRedArrowForTorpedo = false;

		_particlesEnabled		= true;
		_underWaterParticlesEnabled = true;

		_hullPercent				= 100.0f;
		_isTimeWarpPossible			= true;
		_isUnderAttack				= false;
		_isDestroyed				= false;
		_isDestroyedShowOuterView	= false;
		_ranOutOfResources			= false;
		_airPercentLevelWarning 	= false;
		_dieselFuelWarning			= false;
		_batteriesDischargeWarning	= false;
		_isBelowTestDepthFirstNote	= true;
		_probabilityForNextDamage	= 0.0f;
		_lastDamagedSystem			= 0;

		GameObject telegraphLever = GameObject.Find("Engine Telegraph Lever");
		_engineTelegraph = telegraphLever.GetComponent("EngineTelegraph") as EngineTelegraph;

		_hullBreachTime				= -1.0f;

		_torpedosRunning 		= 0;

		_depthCharges				= new ArrayList();

		_statistics					= new Statistics();

		_lastDestroyerBulletDistanceFromSub	= -1;

		_isInAttackMission				= false;
		_isNewTargetOnHoldTillLogScreenIsGone = false;
		_lastTimeCheckedForNewContact	= 0.0f;

		// sounds
		_e_machine_start				= (GameObject.Find("Audio E Machine Start").GetComponent("AudioSource") as AudioSource);
		_sfxPlayedEMachine				= false;
		_insideDieselLoop				= (GameObject.Find("Audio Inside Diesel Loop").GetComponent("AudioSource") as AudioSource);
		_insideAmbientLoop				= (GameObject.Find("Audio Inside Ambient Loop").GetComponent("AudioSource") as AudioSource);
		_torpedoLaunchBridge			= (GameObject.Find("Audio Torpedo Launch Bridge").GetComponent("AudioSource") as AudioSource);
		_torpedoLaunch					= (GameObject.Find("Audio Torpedo Launch").GetComponent("AudioSource") as AudioSource);
		_periscopeSoundMoveUpDown		= (GameObject.Find("Audio Periscope Up Down").GetComponent("AudioSource") as AudioSource);
		_outsideAmbientLoop				= (GameObject.Find("Audio Under Water Ambient").GetComponent("AudioSource") as AudioSource);
		_outsideSurfacedAmbientLoop		= (GameObject.Find("Audio Surfaced Ambient").GetComponent("AudioSource") as AudioSource);
		_fireGunSound					= (GameObject.Find("Audio Fire Gun").GetComponent("AudioSource") as AudioSource);
		_gunReload						= (GameObject.Find("Audio Gun Reload").GetComponent("AudioSource") as AudioSource);
		_outsideDieselLoop				= (GameObject.Find("Audio Outside Diesel Loop").GetComponent("AudioSource") as AudioSource);
		_torpedoSwitchSound				= (GameObject.Find("Audio Torpedo Switch").GetComponent("AudioSource") as AudioSource);
		_setDepthSound					= (GameObject.Find("Audio Change Depth").GetComponent("AudioSource") as AudioSource);
		_diveSiren						= (GameObject.Find("Audio Dive Siren").GetComponent("AudioSource") as AudioSource);
		_toSurfaceSound					= (GameObject.Find("Audio To Surface").GetComponent("AudioSource") as AudioSource);
		_setTelegraphSound				= (GameObject.Find("Audio Engine Telegraph").GetComponent("AudioSource") as AudioSource);
		_incomingShell					= (GameObject.Find("Audio Incoming Shell").GetComponent("AudioSource") as AudioSource);
		_rainSound						= (GameObject.Find("Audio Rain").GetComponent("AudioSource") as AudioSource);
		_sfxNegativeFlooding			= (GameObject.Find("Audio Negative Flooding").GetComponent("AudioSource") as AudioSource);
		_sfxPlayedNegativeFlooding		= false;
		_sfxSecureFromBattleStations	= (GameObject.Find("Audio Secure From Battle Stations").GetComponent("AudioSource") as AudioSource);
		_sfxNewAttackRun				= (GameObject.Find("Audio New Attack Run").GetComponent("AudioSource") as AudioSource);
		_sfxSilentRunning				= (GameObject.Find("Audio Silent Running").GetComponent("AudioSource") as AudioSource);
		_sfxReadyForDepthCharge			= (GameObject.Find("Audio Depth Charge").GetComponent("AudioSource") as AudioSource);

		// A random name for new games; load overwrites it with the saved one.
		SubmarineNames submarineNames = new SubmarineNames();
		_name = submarineNames.getRandomName ();

		// Zeroes the medal counters, then setStandardMaterial picks the intact material for the
		// full hull and switches the sub light off.
		resetSunkShips();

		setStandardMaterial();
	}

	private void
	Update() {

		// While a saved game is still loading, the frame is skipped so nothing reads half-restored
		// state.
		if(GameData._instance._shallLoadPreviousGame == true && _session.isLoadingFinished() == false) {
			return;
		}

		StateManager.State currentState = _stateManager.getCurrentState();
		StateManager.State requestedState = _stateManager.getRequestedState();
		// While a sighted ship is both current and requested, travel stops, the foam trail is
		// re-enabled, time warp returns to 1 and the rest of the frame is skipped.
		if(currentState == StateManager.State.GAME_PATROL_SHIP_SPOTTED && requestedState == StateManager.State.GAME_PATROL_SHIP_SPOTTED) {
			_mapTravelActive = false;
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_session.setTimeWarp(1);

			return;
		}

		// In every other state except GAME_PATROL_ACTION only the particles are updated, so the
		// simulation pauses but the wake stays visible.
		if(currentState != StateManager.State.GAME_PATROL_ACTION) {
			updateParticles ();

			return;
		}

		// Each damage material is applied once. Example: hull 45 sets the half damaged material;
		// falling to 8 later sets the fully damaged one. Only the hull renderer is changed here.
		if(_hullPercent < 10.0f) {
			if(_subMaterialDamaged100Set == false) {
				_renderer.material = _subMaterialDamaged100;
				_subMaterialDamaged100Set = true;
			}
		} else {
			if(_hullPercent < 50.0f) {
				if(_subMaterialDamaged50Set == false) {
					_renderer.material = _subMaterialDamaged50;
					_subMaterialDamaged50Set = true;
				}
			}
		}

		// Read once and passed to the engine, so the engine advances by warp while steering,
		// depth, tubes and systems update once per frame.
		float timeWarp = _session.getTimeWarp ();

		_engine.update (timeWarp);
		_rudderSteering.update ();
		_depthSteering.update ();
		_torpedoTubes.update();
		_systems.update();

		// A track point is added after moving more than 0.05 map units from the last one, and the
		// oldest is dropped past ten, so the map shows a short recent trail.
		float localDistance = Vector2.Distance(_mapPositionPlusLocal, (Vector2)_trackPoints[_trackPoints.Count-1]);
		if(localDistance > 0.05f) {
			_trackPoints.Add (_mapPositionPlusLocal);
		}

		if(_trackPoints.Count > 10) {
			_trackPoints.RemoveAt (0);
		}

		ViewStateManager.State viewState = _viewStateManager.getCurrentState ();
		// Map mode is derived from the view state every frame rather than being set by a caller.
		_isInMapMode = (viewState == ViewStateManager.State.MapView);

		updateWayPoints();

		// Overview map only. A pending target more than 5 units away with time warp allowed starts
		// travel. During an attack mission it opens the LEAVE_BATTLE dialog instead, also when the
		// in-game menu is showing. Otherwise it checks for arrival.
		if(_isInMapMode == true && _isInDetailMap == false) {

			float sectorDistance = Vector2.Distance(_mapPosition, _targetSector);
			if(_isTimeWarpPossible == true && _isNewTargetSectorSet == true && sectorDistance > 5.0f) {
				if (_isInAttackMission == true) {
					if(_dialogManager.showDialog () == false) {
						_dialogManager.requestState (DialogManager.State.LEAVE_BATTLE);
						_dialogManager.enableDialog (true);
					}

					if (_dialogManager.showDialog () == true && _dialogManager.getCurrentState () == DialogManager.State.MENU_IN_GAME) {
						_dialogManager.requestState (DialogManager.State.LEAVE_BATTLE);
						_dialogManager.enableDialog (true);
					}
				} else {
					if(_isNewTargetOnHoldTillLogScreenIsGone == false)	{
						activateNewTargetSectorFarDistance ();
					}
				}
			} else {
				checkForArivalInTargetSector ();
			}
		}

		// Any non-map view stops travel, restores the foam trail and warp 1, and makes the current
		// target sector the current position.
		if(_isInMapMode == false) {
			_mapTravelActive = false;
			// reactivate foam trail wave overlay
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_session.setTimeWarp(1);

			_currentTargetSector = _mapPosition;
		}

		if(_mapTravelActive == true) {
			updatePositionInTimeWarp ();
		}

		// Detail map mode always stops long-range travel and re-enables the trail, because it is
		// handled here each frame rather than in switchDetailMap.
		if(_isInMapMode == true && _isInDetailMap == true) {
			// we used to have this in setDetailMap() but after serialization, we can't call this function, so we clean this up here
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_mapTravelActive = false;
		}

		// steer along drawn courses
		if(_isInMapMode == true && _isInDetailMap == true && _wayPoints.Count > 0) {

			// reset rudder, when new course is to be set
			_rudderSteering.setRudder(0.0f);

			// Steering toward the first waypoint. The direction runs from target to position
			// because the hull moves along -forward, and the heading turns at most timeWarp*0.05
			// degrees per frame, so 0.05 degrees at warp 1.
			WayPoint wayPoint = (WayPoint) _wayPoints[0];
			_mapTargetPos = wayPoint._position;

			float mapDistance = Vector2.Distance(_mapPositionPlusLocal, _mapTargetPos);
			_mapDirection = _mapPositionPlusLocal - _mapTargetPos;
			_mapDirection.Normalize();

			Vector3 direction = new Vector3(_mapDirection.x, 0.0f, _mapDirection.y);
			Vector3 north = new Vector3(0.0f, 0.0f, 1.0f);

			float angle = -Utils.angleDirection(north, direction, transform.up) * Mathf.Abs(Vector3.Angle(direction, north)-180);
			float rotateAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.y, angle, timeWarp * 0.05f);

			transform.eulerAngles = new Vector3(0.0f, rotateAngle, 0.0f);
		} else if(_isInMapMode == true && _isInDetailMap == true && _wayPoints.Count == 0) {

			// move ship in detail sub map, according to rudder position
			float velocity = Time.deltaTime * _engine.getTelegraph() * 4.0f * Constants.KNOTS_TO_KMH/3600.0f / Constants.MAP_KM_PER_PIXEL;
			float angle = transform.eulerAngles.y;

			Vector2 newDirection = new Vector2(-Mathf.Sin(angle*Mathf.Deg2Rad), -Mathf.Cos(angle*Mathf.Deg2Rad));
		}

		// Sonar spins at 20 degrees per second.
		_sonar.Rotate(new Vector3(0.0f, 20.0f*Time.deltaTime, 0.0f));

		bool isBridgeView = (viewState == ViewStateManager.State.BridgeView);
		bool isUZOView    = (viewState == ViewStateManager.State.UZOView);
		bool isGunView    = (viewState == ViewStateManager.State.GunView);

		// Fully submerged forces any periscope view back to the command center and lowers the
		// periscope without sound.
		if(transform.position.y > -0.99f) {
			_isUnderWater = false;
		} else {
			_isUnderWater = true;

			if(viewState == ViewStateManager.State.PeriscopeView) {
				_viewStateManager.requestState(ViewStateManager.State.CommandCenterView, 0.0f, false);
			}
			_isPeriscopeModePossible	= false;
			movePeriscopeDown(false);
		}

		// Tower above water means diesel mode, a usable bridge, crew shown (except in UZO view)
		// and no periscope. A periscope view switches to the bridge view.
		if(_tower.position.y > -0.02f) {
			_engine.setOperationMode (Engine.OperationMode.DIESEL);
			_isBridgeUnderWater = false;
			_isBridgeModePossible		= true;

			_sfxPlayedNegativeFlooding 	= false;

			if(isUZOView == false && _crew.activeSelf == false) {
				_crew.SetActive(true);
			}

			_isPeriscopeModePossible = false;
			if(viewState == ViewStateManager.State.PeriscopeView) {
				_viewStateManager.requestState(ViewStateManager.State.BridgeView, 0.0f, false);
				movePeriscopeDown(true);
			}

		} else {
			// Tower underwater means battery mode and hidden crew, and exterior views move to the
			// command center unless a view change is already running. The flooding sound plays
			// once per dive.
			_engine.setOperationMode (Engine.OperationMode.BATTERY);
			_isBridgeUnderWater	= true;

			if(_crew.activeSelf == true) {
				_crew.SetActive(false);
			}

			if(isGunView == true || isBridgeView == true || isUZOView == true) {
				if(_viewStateManager.isChangeInProgress() == false) {
					_viewStateManager.requestState(ViewStateManager.State.CommandCenterView, 0.5f, true);
				}
			}

			_isBridgeModePossible		= false;

			if(_sfxPlayedNegativeFlooding == false) {
				_sfxPlayedNegativeFlooding = true;
				_sfxNegativeFlooding.Play();
			}

			// The periscope becomes usable only between the tower and hull thresholds and with an
			// intact or repaired conning tower. Example: hull at y -0.5 with an OK tower allows
			// it.
			if(_isUnderWater == false && (_systems.getConningTowerStatus() == Systems.Status.OK || _systems.getConningTowerStatus() == Systems.Status.REPAIRED)) {
				_isPeriscopeModePossible	= true;
			}
		}

		// A damaged tower overrides the result above whatever the depth.
		if(_systems.getConningTowerStatus() != Systems.Status.OK && _systems.getConningTowerStatus() != Systems.Status.REPAIRED) {
			_isPeriscopeModePossible = false;
		}

		updatePeriscope();

		// On the surface, roll and pitch decay toward level by 0.6 to the power of deltaTime.
		// Angles are first wrapped to -180..180 so 350 becomes -10 and eases up to 0. Example: 10
		// degrees becomes 6 after one second.
		if(_isUnderWater == false) {
			float zRot = transform.localEulerAngles.z;
			if(zRot > 180) {
				zRot -= 360;
			}
			float at = Mathf.Pow(0.6f, Time.deltaTime);
			zRot *= at;
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, zRot);

			float xRot = transform.localEulerAngles.x;
			if(xRot > 180) {
				xRot -= 360;
			}

			xRot *= at;
			transform.localEulerAngles = new Vector3(xRot, transform.localEulerAngles.y, transform.localEulerAngles.z);
		}

		// Time warp is blocked while under attack, with the hull below 1 percent, or with
		// torpedoes running, and re-allowed as soon as none of these holds.
		bool torpedosAreRunning = _torpedosRunning > 0;
		if(_isUnderAttack == true || _hullPercent < 1.0f || torpedosAreRunning == true) {
			_isTimeWarpPossible = false;
		} else {
			_isTimeWarpPossible = true;
		}

		// The order matters: relocation runs before the particle and damage updates, and game-over
		// is checked last with this frame's hull, air and fuel values.
		checkForRelocation ();

		updateAirPercentLevel();

		computeRudderForce();
		updateGun();
		updateParticles();
		updateDamageDueToDepth();
		updateDepthCharges();
		updateTorpedoFireSolution();
		_estimatedPosition.update();

		updateSounds ();
		checkForResourceWarnings ();
		checkForGameOver();
	}

	private void
	updateSounds() {

		StateManager.State currentState 		= _stateManager.getCurrentState();
		StateManager.State requestedState  		= _stateManager.getRequestedState();
		ViewStateManager.State viewState 		= _viewStateManager.getCurrentState();
		// In the log view, outside the action state, or with game over requested, every looping
		// sound is stopped and nothing else runs.
		if(viewState == ViewStateManager.State.LogView || currentState != StateManager.State.GAME_PATROL_ACTION || requestedState == StateManager.State.GAME_PATROL_GAME_OVER) {
			if(_e_machine_start.isPlaying) {
				_e_machine_start.Stop();
			}

			if(_insideDieselLoop.isPlaying) {
				_insideDieselLoop.Stop();
			}

			if(_insideAmbientLoop.isPlaying) {
				_insideAmbientLoop.Stop();
			}

			if(_outsideAmbientLoop.isPlaying) {
				_outsideAmbientLoop.Stop();
			}

			if(_outsideSurfacedAmbientLoop.isPlaying) {
				_outsideSurfacedAmbientLoop.Stop();
			}

			if(_outsideDieselLoop.isPlaying) {
				_outsideDieselLoop.Stop();
			}

			if(_rainSound.isPlaying) {
				_rainSound.Stop();
			}

			return;
		}

		Engine.OperationMode operationMode      = _engine.getOperationMode();

		bool isMapView 			= (viewState == ViewStateManager.State.MapView);
		bool isCommandCenterView = (viewState == ViewStateManager.State.CommandCenterView);
		bool isSystemView		 = (viewState == ViewStateManager.State.SystemView);

		// inside  diesel loud (velocity dependent)
		if(operationMode == Engine.OperationMode.DIESEL) {
			// On diesel, interior views play the inside loop. Exterior views play the outside
			// loop, and so does the standard view while the camera is above water.
			if(isCommandCenterView == true || isMapView == true || isSystemView == true) {
				if(_outsideDieselLoop.isPlaying) {
					_outsideDieselLoop.Stop();
				}

				if(_insideDieselLoop.isPlaying == false) {
					_insideDieselLoop.Play();
				}
			} else {
				if(_insideDieselLoop.isPlaying) {
					_insideDieselLoop.Stop();
				}

				if((viewState == ViewStateManager.State.StandardView && _mainCamera.transform.position.y > 0.0f) || 
					viewState == ViewStateManager.State.BridgeView || viewState == ViewStateManager.State.GunView || viewState == ViewStateManager.State.UZOView) {

					if(_outsideDieselLoop.isPlaying == false) {
						_outsideDieselLoop.Play();
					}
				} else {
					if(_outsideDieselLoop.isPlaying) {
						_outsideDieselLoop.Stop();
					}
				}
			}
		} else {
			if(_insideDieselLoop.isPlaying) {
				_insideDieselLoop.Stop();
			}

			if(_outsideDieselLoop.isPlaying) {
				_outsideDieselLoop.Stop();
			}
		}

		// electric engine start sound
		if(operationMode == Engine.OperationMode.BATTERY && _sfxPlayedEMachine == false) {
			// The electric engine start sound plays once, when the telegraph first leaves zero on
			// battery. A zero telegraph stops it, and returning to diesel re-arms it.
			if(_engine.getTelegraph() != 0) {
				_sfxPlayedEMachine = true;
				_e_machine_start.Play();
			} else {
				if(_e_machine_start.isPlaying) {
					_e_machine_start.Stop();
				}
			}
		} else if(operationMode == Engine.OperationMode.DIESEL) {
			_sfxPlayedEMachine = false;

			if(_e_machine_start.isPlaying) {
				_e_machine_start.Stop();
			}
		}

		// inside battery loop (one loop)
		if(_isBridgeUnderWater == true) {
			// The inside ambient loop runs only while the bridge is submerged and an interior view
			// is shown.
			if(isCommandCenterView == true || isMapView == true || isSystemView == true) {
				if(_insideAmbientLoop.isPlaying == false) {
					_insideAmbientLoop.Play();
				}
			} else {
				if(_insideAmbientLoop.isPlaying) {
					_insideAmbientLoop.Stop();
				}	
			}
		} else {
			if(_insideAmbientLoop.isPlaying) {
				_insideAmbientLoop.Stop();
			}
		}

		// outside view under water
		if(_mainCamera.transform.position.y < 0.0f) {

			// With the camera underwater, rain and surface ambience stop and the underwater
			// ambience plays only in the standard view. Above water, rain plays when it rains
			// outside interior views and surface ambience plays in exterior views.
			if(_rainSound.isPlaying) {
				_rainSound.Stop();
			}

			if(_outsideSurfacedAmbientLoop.isPlaying) {
				_outsideSurfacedAmbientLoop.Stop();
			}

			if(viewState == ViewStateManager.State.StandardView) {
				if(_outsideAmbientLoop.isPlaying == false) {
					_outsideAmbientLoop.Play();
				}
			} else {
				if(_outsideAmbientLoop.isPlaying) {
					_outsideAmbientLoop.Stop();
				}	
			}
		} else {

			// rain sound
			if(_weather.isRaining() == true &&  isMapView == false && isCommandCenterView == false && isSystemView == false) {
				if(_rainSound.isPlaying == false) {
					_rainSound.Play();
				}
			} else {
				if(_rainSound.isPlaying) {
					_rainSound.Stop();
				}
			}

			if(_outsideAmbientLoop.isPlaying) {
				_outsideAmbientLoop.Stop();
			}

			if(viewState == ViewStateManager.State.StandardView || viewState == ViewStateManager.State.BridgeView || viewState == ViewStateManager.State.GunView || viewState == ViewStateManager.State.UZOView) {
				if(_outsideSurfacedAmbientLoop.isPlaying == false) {
					_outsideSurfacedAmbientLoop.Play();
				}
			} else {
				if(_outsideSurfacedAmbientLoop.isPlaying) {
					_outsideSurfacedAmbientLoop.Stop();
				}	
			}
		}
	}

	private void
	checkForResourceWarnings() {
		// Each warning is posted once when its level drops below 30. Battery and air warnings
		// re-arm above 30; the fuel warning stays set until repairAndReload. Example: air 29
		// posts, 31 re-arms, 29 again posts a second message; exactly 30 does neither.
		if(_engine.getDieselOilPercent() < 30.0f && _dieselFuelWarning == false) {
			_statusMessageList.addMessage("Sir, we're low on fuel!");
			_dieselFuelWarning = true;
		}

		if(_engine.getBatteryPercent() < 30.0f && _batteriesDischargeWarning == false) {
			_statusMessageList.addMessage("Sir, we're low on battery!");
			_batteriesDischargeWarning = true;
		}

		if(_batteriesDischargeWarning == true && _engine.getBatteryPercent() > 30.0f) {
			_batteriesDischargeWarning = false;
		}

		if(_airPercent < 30.0f && _airPercentLevelWarning == false) {
			_statusMessageList.addMessage("Sir, we're low on compressed air!");
			_airPercentLevelWarning = true;
		}

		if(_airPercentLevelWarning == true && _airPercent > 30.0f) {
			_airPercentLevelWarning = false;
		}
	}

	private void
	checkForGameOver() {
		// Requires the breach stamp, which damageHull sets only once the hull has gone negative.
		// The first frame marks no saved game available and switches to the outside view; after
		// eight real seconds _isDestroyed is set.
		if(_hullPercent < 1.0f && _hullBreachTime > 0.0f) {
			float currentTime = Time.realtimeSinceStartup;
			float duration = currentTime - _hullBreachTime;
			if(_isDestroyedShowOuterView == false) {
				Preferences._instance._isSavedGameAvailable = false;
				Preferences._instance.save(false);
				_isDestroyedShowOuterView = true;
				_viewStateManager.requestState(ViewStateManager.State.StandardView, 0.5f, true);
			}

			if(duration > 8.0f) {
				_isDestroyed = true;
			}
		}

		// All three exhaustion checks share one flag, so only the first cause found posts its
		// message.
		if(_isBridgeUnderWater == true && _airPercent < 0.1f  && _ranOutOfResources == false) {
			_statusMessageList.addMessage("We ran out of air, no chance to surface anymore!");
			_ranOutOfResources = true;
		}

		if(_isUnderWater == true && _engine.getBatteryPercent() < 0.1f && _ranOutOfResources == false) {
			_statusMessageList.addMessage("Our batteries are completely discharged, we're unable to operate!");
			_ranOutOfResources = true;
		}

		if(_engine.getDieselOilPercent() < 0.1f && _ranOutOfResources == false) {
			_statusMessageList.addMessage("We ran out fuel, we're unable to operate anymore!");
			_ranOutOfResources = true;
		}
	}

	private void
	updateTorpedoFireSolution () {
		// Same bow/stern angle test as fireTorpedo, run every frame. It also raises the red-arrow
		// flag for the UI when the target is dropped and clears it while the target stays in arc.
		Transform target = _torpedoTubes.getTarget();
		if(target != null) {
			Vector3 targetDir = target.position - transform.position;
			Vector3 submarineHeading = transform.forward;

			float angle;
			if(_torpedoTubes.useFWDTorpedos()) {
				angle = Mathf.Abs(Vector3.Angle(targetDir, submarineHeading) - 180.0f);
			} else {
				angle = Mathf.Abs(Vector3.Angle(targetDir, submarineHeading));
			}

			if(angle > 90.0f) {
				_torpedoTubes.setFireSolutionReady(false);
				_showRedArrowForTorpedo = true;
				_torpedoTubes.setTarget(null);
			} else {
				_showRedArrowForTorpedo = false;
			}
		}
	}

	private void
	checkForRelocation() {
		// Each axis is handled separately: when local x or z passes ±RELOCATION_DISTANCE, that
		// distance moves into the map anchor, and the submarine, Midway, ships and islands shift
		// back by it. Example: x = RELOCATION_DISTANCE + 3 becomes 3. The foam trails are disabled
		// during the shift and enabled afterward.
		if(transform.position.x > Constants.RELOCATION_DISTANCE) {
			_mapPosition += Utils.localToMapCoordinates(new Vector2(Constants.RELOCATION_DISTANCE, 0.0f), Vector2.zero);
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			transform.position = new Vector3(transform.position.x - Constants.RELOCATION_DISTANCE, transform.position.y, transform.position.z);
			_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);

			if(_midway.activeSelf == true) {
				_midway.transform.position = new Vector3(_midway.transform.position.x - Constants.RELOCATION_DISTANCE, _midway.transform.position.y, _midway.transform.position.z);
			}

			_shipsManager.relocateAllShips(-Constants.RELOCATION_DISTANCE, 0.0f);

			_islandsManager.relocateAllIslands(-Constants.RELOCATION_DISTANCE, 0.0f);
			
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
		}

		// Same shift for the negative x side, with the signs reversed.
		if(transform.position.x < -Constants.RELOCATION_DISTANCE) {
			_mapPosition += Utils.localToMapCoordinates(new Vector2(-Constants.RELOCATION_DISTANCE, 0.0f), Vector2.zero);
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			transform.position = new Vector3(transform.position.x + Constants.RELOCATION_DISTANCE, transform.position.y, transform.position.z);
			_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);

			if(_midway.activeSelf == true) {
				_midway.transform.position = new Vector3(_midway.transform.position.x + Constants.RELOCATION_DISTANCE, _midway.transform.position.y, _midway.transform.position.z);
			}

			_shipsManager.relocateAllShips(Constants.RELOCATION_DISTANCE, 0.0f);

			_islandsManager.relocateAllIslands(Constants.RELOCATION_DISTANCE, 0.0f);

			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
		}

		// Same shift along z, positive side.
		if(transform.position.z > Constants.RELOCATION_DISTANCE) {
			_mapPosition += Utils.localToMapCoordinates(new Vector2(0.0f, Constants.RELOCATION_DISTANCE), Vector2.zero);
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - Constants.RELOCATION_DISTANCE);
			_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);

			if(_midway.activeSelf == true) {
				_midway.transform.position = new Vector3(_midway.transform.position.x, _midway.transform.position.y, _midway.transform.position.z - Constants.RELOCATION_DISTANCE);
			}

			_shipsManager.relocateAllShips(0.0f, -Constants.RELOCATION_DISTANCE);

			_islandsManager.relocateAllIslands(0.0f, -Constants.RELOCATION_DISTANCE);

			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
		}

		// Same shift along z, negative side.
		if(transform.position.z < -Constants.RELOCATION_DISTANCE) {
			_mapPosition += Utils.localToMapCoordinates(new Vector2(0.0f, -Constants.RELOCATION_DISTANCE), Vector2.zero);
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;
			transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + Constants.RELOCATION_DISTANCE);
			_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);

			if(_midway.activeSelf == true) {
				_midway.transform.position = new Vector3(_midway.transform.position.x, _midway.transform.position.y, _midway.transform.position.z + Constants.RELOCATION_DISTANCE);
			}

			_shipsManager.relocateAllShips(0.0f, Constants.RELOCATION_DISTANCE);

			_islandsManager.relocateAllIslands(0.0f, Constants.RELOCATION_DISTANCE);

			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
			_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;
		}
	}

	/** updateDepthCharges
	 * checks all depth charges has exploded. If this is the case
	 * it computes the damage and removes the depth charge from the list.
	 */
	private void
	updateDepthCharges() {

		// Iterates backward so removing an exploded charge does not skip the next one.
		for(int i = _depthCharges.Count - 1; i >= 0; i--) {
			GameObject depthCharge_go = (GameObject) _depthCharges[i];
			DepthCharge depthCharge = depthCharge_go.GetComponent<DepthCharge>();

			if(depthCharge.isExploded() == true) {
				// The explosion point is the entry x/z at the destruction depth converted to world
				// units, below the surface.
				Vector3 entryPosition = new Vector3(depthCharge._entryPosition.x, -depthCharge._destructionDepth / Constants.UNIT_TO_FEET, depthCharge._entryPosition.y);

				// compute distance
				float explosionRadius = Vector3.Distance(transform.position, entryPosition);
				// Distance is converted to whole yards and picks a damage band. Over 200 has no
				// effect. 101 to 200 only shakes, with amplitude (200-d)/100, so 150 gives 0.5.
				// Below 12 is intensity 4, below 33 intensity 3, below 66 intensity 2, and 66 to
				// 100 intensity 1.
				int distanceToDepthCharge = (int) (Constants.UNIT_TO_YARD * explosionRadius);

				// apply damage
				if(distanceToDepthCharge <= 200) {
					if(distanceToDepthCharge > 100) {
						float amplitude = (200 - distanceToDepthCharge)/100.0f;
						shakeScreens(amplitude);
					} else if(distanceToDepthCharge < 12) {
						doRandomDamage(4);
					} else if(distanceToDepthCharge < 33) {
						doRandomDamage(3);
					} else if(distanceToDepthCharge < 66) {
						doRandomDamage(2);
					} else {
						doRandomDamage(1);
					}
				}

				// remove depth charge from list
				_depthCharges.Remove(depthCharge_go);
			}
		}
	}

	private void
	updateDamageDueToDepth() {
		// Above 400 (by absolute value) the accumulator and the first-warning flag reset. Below it
		// the accumulator grows each frame by (depth-400)/10 times deltaTime times a random 1..2.
		// Example: depth 450 gains about 7.5 per second, so damage comes after roughly 13 seconds.
		float depth = Mathf.Abs(getCurrentDepth());
		if(depth < 400.0f) {
			_probabilityForNextDamage = 0.0f;
			_isBelowTestDepthFirstNote = true;
			return;
		}

		if(_isBelowTestDepthFirstNote == true) {
			_isBelowTestDepthFirstNote = false;
			_statusMessageList.addMessage("Warning, we're below test depth now!");
		}

		UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
		UnityEngine.Random.Range(0.0f, 0.0f);

		_probabilityForNextDamage += ((depth - 400.0f)/10.0f) * Time.deltaTime * UnityEngine.Random.Range(1.0f, 2.0f);
		if(_probabilityForNextDamage > 100.0f) {
			doRandomDamage(2);
			_probabilityForNextDamage = 0.0f;
		}
	}

	public void
	decreaseAirPercentLevelDepthChange(float percentPerSecond) {
		// Called from outside with a rate per second; scaled by time warp and clamped at 0.
		float timeWarp = _session.getTimeWarp();
		_airPercent -= timeWarp * percentPerSecond * Time.deltaTime;
		if(_airPercent < 0.0f) {
			_airPercent = 0.0f;
		}
	}

	public void
	doRandomDamage(int intensity) {
		// Picks a system 1..8, since the integer Range excludes 9. A repeat of the last system
		// moves on to the next, wrapping 8 to 1, so the same system is never hit twice in a row.
		shakeScreens(1.0f);

		UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
		UnityEngine.Random.Range(0.0f, 0.0f);

		/* 
		1    FWD Torpedo Room
		2    AFT Torpedos Room
		3    Mid Ship
		4    Conning Tower
		5    Electric Engine
		6    Diesel Engines
		7    Batteries
		8    Fuel Tank
		*/

		int randomSystem = UnityEngine.Random.Range(1, 9);
		if(randomSystem == _lastDamagedSystem) {
			randomSystem += 1;
			if(randomSystem > 8) {
				randomSystem = 1;
			}
		}
		_lastDamagedSystem = randomSystem;
		int zeroToHundredRandom = 0;

		// Intensity 1 takes 3..7 hull and no system damage. 2 takes 5..19 with a flood threshold
		// of 30. 3 takes 30..59 with 70. 4 takes 100 with 100. A system floods when a 0..100 roll
		// is below the threshold, otherwise it is damaged.
		int threshold = 30;
		int hullMultiplier = 0;
		switch(intensity) {
			case 1: {
				// explosion close to sub or overhead ship propeller
				hullMultiplier = UnityEngine.Random.Range(3, 8);
				break;
			}
			case 2: {
				// severe depth charge exploding within 33 - 100 feet
				hullMultiplier = UnityEngine.Random.Range(5, 20);
				threshold = 30;
				break;
			}
			case 3: {
				// severe depth charge exploding withen 12 - 33 feet
				hullMultiplier = UnityEngine.Random.Range(30, 60);
				threshold = 70;
				break;
			}
			case 4: {
				// severe depth charge within 12 feet explosion
				hullMultiplier = 100;
				threshold = 100;
				break;
			}
		}

		damageHull(hullMultiplier);

		// Only intensity 2 and up reaches the systems. Example: intensity 3 on system 7 floods the
		// batteries on rolls 0..69 and damages them on 70..100.
		if(intensity > 1) {
			switch(randomSystem) {
				case 1: {
					// torpedo room fwd flooded
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setFwdTorpedoRoomStatus(Systems.Status.FLOODED);
					} else {
						_systems.setFwdTorpedoRoomStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 2: {
					// torpedo room aft flooded
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setAftTorpedoRoomStatus(Systems.Status.FLOODED);
					} else {
						_systems.setAftTorpedoRoomStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 3: {
					// mid ship flooded
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setMidShipStatus(Systems.Status.FLOODED);
					} else {
						_systems.setMidShipStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 4: {
					// conning tower flooded
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setConningTowerStatus(Systems.Status.FLOODED);
					} else {
						_systems.setConningTowerStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 5: {
					// electric engine damage
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setElectricEngineStatus(Systems.Status.FLOODED);
					} else {
						_systems.setElectricEngineStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 6: {
					// diesel engines
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					// Flooding hits all four diesels at once, while plain damage hits one random
					// engine 1..4.
					if(zeroToHundredRandom < threshold) {
						// all engines flooded
						_systems.setDieselEnginesStatus(Systems.Status.FLOODED, 4);
					} else {
						UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
						UnityEngine.Random.Range(0.0f, 0.0f);

						int randomEngineNumber = UnityEngine.Random.Range(1, 5);
						_systems.setDieselEnginesStatus(Systems.Status.DAMAGED, randomEngineNumber);
					}
					break;
				}

				case 7: {
					// batteries
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setBatteriesStatus(Systems.Status.FLOODED);
					} else {
						_systems.setBatteriesStatus(Systems.Status.DAMAGED);
					}
					break;
				}

				case 8: {
					// fuel tank
					UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
					UnityEngine.Random.Range(0.0f, 0.0f);

					zeroToHundredRandom = UnityEngine.Random.Range(0, 101);
					if(zeroToHundredRandom < threshold) {
						_systems.setFuelTankStatus(Systems.Status.FLOODED);
					} else {
						_systems.setFuelTankStatus(Systems.Status.DAMAGED);
					}
					break;
				}
			}
		}
	}

	private void
	updateAirPercentLevel() {
		// update timewarp
		float timeWarp = _session.getTimeWarp();

		// compressed air
		if(_isUnderWater == true) {
			// Underwater, air falls by 0.0011574 times warp per second. At warp 5000 that is about
			// 5.8 percent per second, emptying a full tank in about 17 seconds.
			_airPercent -= timeWarp * 0.0011574f * Time.deltaTime;
			if(_airPercent < 0.0f) {
				_airPercent = 0.0f;
			}
		} else {
			// Surfaced, air refills 100 times faster and clamps at 100. At warp 1 an empty tank
			// refills in about 864 seconds.
			_airPercent += timeWarp * 0.11574f * Time.deltaTime;
			if(_airPercent > 100.0f) {
				_airPercent = 100.0f;
			}
		}
	}

	private void
	OnCollisionEnter(Collision collision) {
		// Destroyer shells are handled elsewhere, so they are ignored here.
		IJNDestroyerBullet ijnDestroyerBullet = collision.collider.GetComponent<IJNDestroyerBullet>();

		// we'll use own implementation for this
		if(ijnDestroyerBullet != null) {
			return;
		}

		// Every other collision stops the engine and lever, zeroes velocity, switches to the
		// system view and shakes. It also freezes yaw until OnCollisionExit releases it.
		_engine.reset();
		_engineTelegraph.setTelegraphLever(0.0f);

		// reset velocity in any case since we have a collision
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		_viewStateManager.requestState(ViewStateManager.State.SystemView, 0.25f, false);
		shakeScreens(1.0f);

		// lock the yaw rotation of the rigidbody while colliding
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY;

		// The first contact point is taken into local space, and its z plus 1.75 says where along
		// the hull it hit: below 1.7 is the bow section, above 3.6 the stern section, and in
		// between midships.
		Vector3 posVec = collision.contacts[0].point;
		float   power  = collision.relativeVelocity.magnitude;

		Vector3 dirPoint = transform.InverseTransformPoint(posVec);
		float   distance = dirPoint.z + 1.75f;

		_statusMessageList.addMessage("Captain, we had a collision!");
		// Relative speed sets the severity: below 0.2 no damage, below 0.4 moderate, below 0.7
		// heavy, otherwise catastrophic.
		if(power < 0.2f) {
			_statusMessageList.addMessage("Luckily no damage occurred!");
			return;
		}

		if(power < 0.4f) {
			_statusMessageList.addMessage("We have moderate damage, reports follow!");

			// Moderate: 20..34 hull damage and the struck section damaged. Each extra system has a
			// 50 in 101 chance; the hullDamage variable is reused as the roll.
			UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
			UnityEngine.Random.Range(0.0f, 0.0f);
			int hullDamage = UnityEngine.Random.Range(20, 35);
			damageHull(hullDamage);

			if(distance < 1.7f) {
					_systems.setFwdTorpedoRoomStatus(Systems.Status.DAMAGED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 50) {
						_systems.setDivePlanesStatus(Systems.Status.DAMAGED);
					}
				} else if(distance > 3.6f) {
					_systems.setAftTorpedoRoomStatus(Systems.Status.DAMAGED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 50) {
						_systems.setDieselEnginesStatus(Systems.Status.DAMAGED, 1);
					}

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 50) {
						_systems.setElectricEngineStatus(Systems.Status.DAMAGED);
					}
				} else {
					_systems.setMidShipStatus(Systems.Status.DAMAGED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 50) {
						_systems.setConningTowerStatus(Systems.Status.DAMAGED);
					}

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 50) {
						_systems.setBatteriesStatus(Systems.Status.DAMAGED);
					}
				}
			return;
		}

		if(power < 0.7f) {
			_statusMessageList.addMessage("We have heavy damage, reports follow!");

			// Heavy: 60..74 hull damage, the struck section flooded, and each extra system damaged
			// on 90 of 101 rolls. Example: power 0.5 at local z 2.5 gives distance 4.25, so the
			// aft room floods.
			UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
			UnityEngine.Random.Range(0.0f, 0.0f);
			int hullDamage = UnityEngine.Random.Range(60, 75);
			damageHull(hullDamage);

				if(distance < 1.7f) {
					_systems.setFwdTorpedoRoomStatus(Systems.Status.FLOODED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 90) {
						_systems.setDivePlanesStatus(Systems.Status.DAMAGED);
					}
				} else if(distance > 3.6f) {
					_systems.setAftTorpedoRoomStatus(Systems.Status.FLOODED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 90) {
						_systems.setDieselEnginesStatus(Systems.Status.DAMAGED, 3);
					}

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 90) {
						_systems.setElectricEngineStatus(Systems.Status.DAMAGED);
					}
				} else {
					_systems.setMidShipStatus(Systems.Status.FLOODED);

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 90) {
						_systems.setConningTowerStatus(Systems.Status.DAMAGED);
					}

					hullDamage = UnityEngine.Random.Range(0, 101);
					if(hullDamage < 90) {
						_systems.setBatteriesStatus(Systems.Status.DAMAGED);
					}
				}
			return;
		}

		// (power >= 0.7) worst case !!!
		damageHull(1000.0f);
		_systems.setMidShipStatus(Systems.Status.FLOODED);
		_systems.setConningTowerStatus(Systems.Status.FLOODED);


		UnityEngine.Random.InitState((int) (Time.realtimeSinceStartup*1000));
		UnityEngine.Random.Range(0.0f, 0.0f);
		int randomStatus = UnityEngine.Random.Range(0, 101);
		if(randomStatus < 33) {
			_systems.setBatteriesStatus(Systems.Status.FLOODED);
		} else if(randomStatus < 66) {
			_systems.setBatteriesStatus(Systems.Status.WRECKED);
		} else {
			_systems.setBatteriesStatus(Systems.Status.DAMAGED);
		}

		randomStatus = UnityEngine.Random.Range(0, 101);
		if(randomStatus < 50) {
			_systems.setDivePlanesStatus(Systems.Status.WRECKED);
		} else {
			_systems.setDivePlanesStatus(Systems.Status.DAMAGED);
		}

		randomStatus = UnityEngine.Random.Range(0, 101);
		if(randomStatus < 33) {
			_systems.setElectricEngineStatus(Systems.Status.FLOODED);
		} else if(randomStatus < 66) {
			_systems.setElectricEngineStatus(Systems.Status.WRECKED);
		} else {
			_systems.setElectricEngineStatus(Systems.Status.DAMAGED);
		}

		randomStatus = UnityEngine.Random.Range(0, 101);
		if(randomStatus < 33) {
			_systems.setDieselEnginesStatus(Systems.Status.FLOODED, 4);
		} else if(randomStatus < 66) {
			_systems.setDieselEnginesStatus(Systems.Status.WRECKED, 4);
		} else {
			_systems.setDieselEnginesStatus(Systems.Status.DAMAGED, 4);
		}
	}

	private void
	OnCollisionExit(Collision collision) {
		// Releases the yaw lock set in OnCollisionEnter.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	}

	private void
	damageHull(float damage) {
		// Clamps at 0 and starts the breach only on the first drop below 0. A hull landing on
		// exactly 0 is not counted as a breach; only a negative result is.
		_hullPercent -= damage;
		if(_hullPercent < 0.0f) {
			_hullPercent = 0.0f;
			if(_hullBreachTime < 0.0f) {
				_hullBreachTime = Time.realtimeSinceStartup;
				_depthSteering.sink();
				_statusMessageList.addMessage("Full hull breach, we're sinking!");
			}
		}
	}

	private void
	updateGun() {
		// The recoil is timed from the last shot. For 0.2 s the barrel slides back by deltaTime/3
		// per frame, about 0.067 in total at any frame rate. It then eases forward, keeping 1
		// percent of its offset per second, and snaps to rest after 1.5 s.
		float t = getTimeSinceGunFired();

		// the last 1.5 seconds of the cycle, the gun is doing its recoil and is reloading
		if(t > 1.5f) {
			_gunMuzzle.localPosition = Vector3.zero;
			return;
		}

		// recoil back and forth
		if(t < 0.2f) {
			_gunDeltaPosition += Time.deltaTime/3.0f;
			_gunMuzzle.localPosition = new Vector3(0.0f, 0.0f, _gunDeltaPosition);
		} else {

			// back recoil translation

			// mathematical interpolation
			float at = Mathf.Pow(0.01f, Time.deltaTime);
			_gunDeltaPosition = _gunDeltaPosition * at;
	
			_gunMuzzle.localPosition = new Vector3(0.0f, 0.0f, _gunDeltaPosition);
		}
	}

	private void
	updateWayPoints() {
		// Outside the detail map every waypoint sprite's renderer is switched off; the transforms
		// are left untouched and nothing here switches them back on.
		for(int i = 0; i < _wayPoints.Count; i++) {
			WayPoint wp = ((WayPoint) _wayPoints[i]);
			if(wp._go) {
				tk2dSprite sprite = wp._go.GetComponent<tk2dSprite>();
				if(sprite) {
					if(_isInMapMode == false || _isInDetailMap == false) {
						// always work on this workaround using the renderer. We need the transform
						// values staying calm
						sprite.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}

	public void
	activateNewTargetSectorFarDistance() {
		// Clears islands and ships, sets warp 5000 and resets the submarine (which also clears the
		// track and waypoints). It sets telegraph 1 silently and hides propeller and underwater
		// particles before changing the weather.
		_islandsManager.deactivateAllIslands ();
		_isNewTargetSectorSet = false;
		_isInDetailMap = false;
		_mapTravelActive = true;
		_shipsManager.removeAllShips ();
		_isTimeWarpPossible = true;
		_session.setTimeWarp(5000);

		resetSubmarine ();
		setTelegraph (1, false);
		_underWaterBubblesPivot.gameObject.SetActive (false);
		_underWaterParticlesPivot.gameObject.SetActive (false);
		_propeller1Pivot.gameObject.SetActive (false);
		_propeller2Pivot.gameObject.SetActive (false);
		_underWaterParticlesEnabled = false;

		// prepare for speed
		_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = false;

		// change weather (ie. if raining)

		_weather.changeWeather();

		_currentTargetSector = _targetSector;

		// reset _mapTargetPos if we have fixed points like midway or marcus
		if(Mathf.Abs(_targetSector.x - Constants.MIDWAY_POSITION_X) < 30 && Mathf.Abs(_targetSector.y - Constants.MIDWAY_POSITION_Y) < 30) {
			_mapTargetPos = new Vector2(Constants.MIDWAY_POSITION_X, Constants.MIDWAY_POSITION_Y);
		} else if(Mathf.Abs(_targetSector.x - Constants.WAKE_POSITION_X) < 30 && Mathf.Abs(_targetSector.y - Constants.WAKE_POSITION_Y) < 30) {
			_mapTargetPos = new Vector2(Constants.WAKE_POSITION_X, Constants.WAKE_POSITION_Y);
		} else {
			_mapTargetPos = _targetSector;
		}

		// Unit direction toward the target; the hull heading is set from it so the model faces the
		// travel direction.
		_mapDirection = (_mapTargetPos - _mapPosition);

		_mapDirection.Normalize();
		float newAngle = Utils.Angle(_mapDirection);
		transform.eulerAngles = new Vector3(0.0f, newAngle, 0.0f);
	}

	private void
	checkForArivalInTargetSector() {
		// Arrival is within 2 map units and restarting is beyond 5, so between the two the travel
		// state does not flip back and forth. Arrival stops travel, restores the trail and returns
		// warp to 1.
		float mapDistance = Vector2.Distance(_mapPosition, _mapTargetPos);
		if(_mapTravelActive == true && mapDistance < 2.0f) {
			_mapTravelActive = false;

			// reactivate foam trail wave overlay
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;

			_session.setTimeWarp(1);

			// coming closer to new island sector? We need to relocate midway at the right position
			if(_clickedIslandOnMap != Constants.ISLAND.NONE) {
				switch(_clickedIslandOnMap) {

					case Constants.ISLAND.WAKE: {
						break;
					}

					case Constants.ISLAND.TARAWA: {
						break;
					}

					case Constants.ISLAND.MARCUS: {
						// For Marcus the submarine is placed 3 units from the island on the line
						// toward its current position. Example: 10 units east of the island puts
						// it 3 units east. The island is then relocated around it.
						Vector2 pos = new Vector2(Constants.ISL_MARCUS_X, Constants.ISL_MARCUS_Y);
						Vector2 diff = _mapPosition - pos;
						diff.Normalize();
						pos = pos + 3.0f*diff; // 3 NM away from marcus

						_mapPosition = pos;
						_islandsManager.relocateIsland(Constants.ISLAND.MARCUS);
						break;
					}

					case Constants.ISLAND.VOLCANO: {
						break;
					}

					case Constants.ISLAND.SAIPAN: {
						break;
					}

					case Constants.ISLAND.GUAM: {
						break;
					}

					case Constants.ISLAND.IWO_JIMA: {
						break;
					}

					case Constants.ISLAND.BONIN: {
						break;
					}

					case Constants.ISLAND.OKINAWA: {
						break;
					}

					case Constants.ISLAND.FORMOSA: {
						break;
					}

					case Constants.ISLAND.KYUSHU: {
						break;
					}

					case Constants.ISLAND.JAPAN: {
						break;
					}
				}
			}
		} else if(mapDistance > 5.0f) {
			_mapTravelActive = true;
		}
	}

	private void
	updatePositionInTimeWarp() {

		// Foam fades restart from scratch after travel.
		_foamFadeInStartTime = -1.0f;
		_foamFadeOutStartTime = -1.0f;

		// The first travel frame while Midway is shown hides it, raises the wind, zeroes the
		// last-patrol tonnage and resets the sunk counters, so medals count only the new patrol.
		if(_midway.activeSelf == true) {
			_ocean.Spectrum.windSpeed = 2.5f;
			_midway.SetActive(false);

			// reset tonnage counters of the last patrol
			GameData._instance._sunkenMerchantsTonnageLastPatrolEasy = 0;
			GameData._instance._sunkenMerchantsTonnageLastPatrolMedium = 0;
			GameData._instance._sunkenMerchantsTonnageLastPatrolHard = 0;
			GameData._instance._sunkenWarshipsTonnageLastPatrolEasy = 0;
			GameData._instance._sunkenWarshipsTonnageLastPatrolMedium = 0;
			GameData._instance._sunkenWarshipsTonnageLastPatrolHard = 0;

			// the medals of the last patrol have been reported, count anew
			resetSunkShips();
		}

		// The anchor advances by warp times the factor times direction times deltaTime. Example:
		// warp 5000 at deltaTime 0.02 moves about 0.18 map units per frame, while the transform is
		// held at the origin.
		float timeWarp = _session.getTimeWarp();
		float kmhMapToLocalFactor = 0.0017924894f;
		_mapPosition = _mapPosition + timeWarp * new Vector2(kmhMapToLocalFactor * _mapDirection.x * Time.deltaTime, kmhMapToLocalFactor * _mapDirection.y * Time.deltaTime);
		_mapPositionPlusLocal = _mapPosition;

		// reset submarine global position
		transform.position = Vector3.zero;

		// introduce a ship contact sometimes, away from midway and marcus
		if(	_stateManager.getRequestedState() != StateManager.State.GAME_PATROL_SHIP_SPOTTED &&
			_isInAttackMission == false &&
			_isNewTargetOnHoldTillLogScreenIsGone == false &&
			timeWarp > 4000.0f &&
			( Mathf.Abs(_mapPosition.x - Constants.MIDWAY_POSITION_X) > 100.0f || Mathf.Abs(_mapPosition.y - Constants.MIDWAY_POSITION_Y) > 100.0f) &&
			( Mathf.Abs(_mapPosition.x - Constants.WAKE_POSITION_X) > 100.0f || Mathf.Abs(_mapPosition.y - Constants.WAKE_POSITION_Y) > 100.0f) ) {

			// check every 1 seconds
			if(Time.realtimeSinceStartup - _lastTimeCheckedForNewContact > 1.0f) {
				_lastTimeCheckedForNewContact = Time.realtimeSinceStartup;
				int randInt = UnityEngine.Random.Range(0, 101);
				if(randInt > 80) {
					// A contact clears the track, waypoints and ships, creates a new contact and
					// requests the sighting state, which then stops travel in Update.
					_session.setTimeWarp(1); // take back time warp for a while
					transform.position		= Vector3.zero;

					
					_trackPoints.Clear ();
					_trackPoints.Add (_mapPosition);

					removeAllWayPoints();
					_shipsManager.removeAllShips();
					_shipsManager.createContact();
					_stateManager.requestState(StateManager.State.GAME_PATROL_SHIP_SPOTTED, 0.5f, 0.5f);
				}
			}
		}

		// if is already there, we stop
		if(Mathf.Abs(_mapPosition.x - Constants.MIDWAY_POSITION_X) < 30 && 
		   Mathf.Abs(_mapPosition.y - Constants.MIDWAY_POSITION_Y) < 30 &&
		   Mathf.Abs(_mapTargetPos.x - Constants.MIDWAY_POSITION_X) < 30 &&
		   Mathf.Abs(_mapTargetPos.y - Constants.MIDWAY_POSITION_Y) < 30)
		{
			// Reaching Midway with the target also at Midway restores Midway at the world origin
			// and places the submarine there heading 270. It is then reset, repaired and snapped
			// to the exact map position before the results state is requested.
			_ocean.Spectrum.windSpeed = 1.0f;
			_viewStateManager.requestState(ViewStateManager.State.BridgeView, 0.5f, false);
			if(_midway.activeSelf == false) {
				_midway.SetActive(true);
			}

			// relocate and reset midway and our submarine
			_midway.transform.position		= Vector3.zero;
			transform.position				= Vector3.zero;
			transform.eulerAngles			= new Vector3(0.0f, 270.0f, 0.0f) ;

			resetSubmarine();

			repairAndReload();

			// relocate our submarine to global map positions
			_mapPosition = new Vector2(Constants.MIDWAY_POSITION_X, Constants.MIDWAY_POSITION_Y);
			_mapTargetPos = new Vector2(_mapPosition.x, _mapPosition.y);
			_mapDirection = Vector2.zero;
			_mapTravelActive = false;

			// reactivate foam trail wave overlay
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;

			_session.setTimeWarp(1);

			_stateManager.requestState(StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS, 1.0f, 1.0f );
		}

		// if is already there, we stop
		if(Mathf.Abs(_mapPosition.x - Constants.WAKE_POSITION_X) < 30 && 
		   Mathf.Abs(_mapPosition.y - Constants.WAKE_POSITION_Y) < 30 &&
		   Mathf.Abs(_mapTargetPos.x - Constants.WAKE_POSITION_X) < 30 &&
		   Mathf.Abs(_mapTargetPos.y - Constants.WAKE_POSITION_Y) < 30)
		{
			// Wake uses the same arrival steps with heading 180 but leaves Midway hidden; it
			// requests the same results state.
			_ocean.Spectrum.windSpeed = 1.0f;
			_viewStateManager.requestState(ViewStateManager.State.BridgeView, 0.5f, false);

			// relocate our submarine
			transform.position				= Vector3.zero;
			transform.eulerAngles			= new Vector3(0.0f, 180.0f, 0.0f);

			resetSubmarine();

			repairAndReload();

			// relocate our submarine to global map positions
			_mapPosition = new Vector2(Constants.WAKE_POSITION_X, Constants.WAKE_POSITION_Y);
			_mapTargetPos = new Vector2(_mapPosition.x, _mapPosition.y);
			_mapDirection = Vector2.zero;
			_mapTravelActive = false;

			// reactivate foam trail wave overlay
			_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().enabled = true;

			_session.setTimeWarp(1);

			_stateManager.requestState(StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS, 1.0f, 1.0f );
		}
	}

	private void
	FixedUpdate() {
		// Thrust runs first, buoyancy only on the surface, and dive motion last so it can correct
		// the height that thrust clamped.
		applyMainThrust ();

		if(_isUnderWater == false) {
			addBuoyancy ();
		}

		applyDiveThrust ();
	}

	private void
	resetSubmarine() {
		// Clears motion, steering, tubes and periscope, and puts the hull at surface height -0.01
		// with the dive planes in their surfaced pose.
		_engine.reset();
		_engineTelegraph.setTelegraphLever(0.0f);

		// reset velocity
		GetComponent<Rigidbody>().velocity = Vector3.zero;

		// other variables
		_rudderSteering.reset();
		_torpedoTubes.reset();
		_periscopeY		= 0.0f;
		_movePeriscopeUp = false;
		_movePeriscopeDown = false;
		_periscope.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		transform.position = new Vector3(transform.position.x, -0.01f, transform.position.z);

		// depth rudders (tiefenruder)
		_depthRudderLeft.transform.localEulerAngles = new Vector3(0.0f, 6.0f, 90.0f);
		_depthRudderRight.transform.localEulerAngles = new Vector3(0.0f, -6.0f, -90.0f);

		_isUnderWater = false;

		_depthTarget.resetDepth();
		// setDepth is called silently and sets its 1000 sentinel, which is then replaced by 0.
		setDepth(0.0f, false);
		_lastDepthDiffForTimeWarp = 0.0f;

		// reset trackpoints
		_trackPoints.Clear();
		_trackPoints.Add (_mapPosition);
		_mapPositionPlusLocal = _mapPosition;

		removeAllWayPoints();
	}

	private void
	resetSunkShips() {
		Globals._sunkFreighters = 0;
		Globals._sunkTankers = 0;
		Globals._sunkDestroyers = 0;
		Globals._sunkLightCruisers = 0;
		Globals._sunkCarriers = 0;
		Globals._sunkGunboats = 0;
		Globals._sunkTroopTransports = 0;
		Globals._sunkBattleships = 0;
	}

	private void
	repairAndReload() {

		// Full restore of systems, torpedoes, ammunition, engine, air and hull, including the
		// intact material and every warning and state flag.
		_systems.reset();
		_torpedoTubes.reload();
		_gunAmmunition = Constants.BULLET_AMOUNT;

		_engine.init();
		_airPercent = 100.0f;
		_hullPercent = 100.0f;
		_hullBreachTime = -1.0f;
		_subMaterialDamaged100Set = false;
		_subMaterialDamaged50Set = false;
		_renderer.material = _subMaterial;

		_isUnderWater = false;
		_isBridgeUnderWater = false;
		_isBridgeModePossible	= true;
		_isPeriscopeModePossible = false;
		_periscopeY		= 0.0f;
		_movePeriscopeUp = false;
		_movePeriscopeDown = false;
		_isControlInFocus		= false;
		_showRedArrowForTorpedo = false;
		_particlesEnabled		= true;
		_underWaterParticlesEnabled = true;

		_isTimeWarpPossible			= true;
		_isUnderAttack				= false;
		_isDestroyed				= false;
		_isDestroyedShowOuterView	= false;
		_ranOutOfResources			= false;
		_airPercentLevelWarning 	= false;
		_dieselFuelWarning			= false;
		_batteriesDischargeWarning	= false;
		_isBelowTestDepthFirstNote	= true;
		_probabilityForNextDamage	= 0.0f;
		_lastDamagedSystem			= 0;

		_torpedosRunning 		= 0;

		_lastDestroyerBulletDistanceFromSub	= -1;

		_isInAttackMission				= false;
		_isNewTargetOnHoldTillLogScreenIsGone = false;

		// Medals are checked at the end, while the sunk counters still hold the patrol just
		// finished; they are reset only when travel leaves Midway again.
		checkForMedals();
	}

	private void
	checkForMedals() {

		// Flags are only ever set to true here. Steam achievements are set only while SteamManager
		// reports initialized, and insignia tiers 1 to 3 have no achievement call.
		if(hasGotMedalNavyCross() == true) {
			GameData._instance._medalNavyCross = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_NAVY_CROSS");
			}
		}

		if(hasGotMedalBronzeStar() == true) {
			GameData._instance._medalBronzeStar = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_BRONZE_STAR");
			}
		}

		if(hasGotMedalPurpleHeart() == true) {
			GameData._instance._medalPurpleHeart = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_PURPLE_HEART");
			}
		}

		if(hasGotMedalNavyCommendation() == true) {
			GameData._instance._medalNavyCommendation = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_NAVY_COMMENDATION");
			}
		}

		if(hasGotMedalAsiaticPacificCampaign() == true) {
			GameData._instance._medalAsiaticPacificCampaign = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_ASIATIC_PACIFIC_CAMPAIGN");
			}
		}

		if(hasGotMedalCombatInsignia0() == true) {
			GameData._instance._medalCombatInsignia0 = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_COMBAT_INSIGNIA");
			}
		}

		if(hasGotMedalCombatInsignia1() == true) {
			GameData._instance._medalCombatInsignia1 = true;
		}

		if(hasGotMedalCombatInsignia2() == true) {
			GameData._instance._medalCombatInsignia2 = true;
		}

		if(hasGotMedalCombatInsignia3() == true) {
			GameData._instance._medalCombatInsignia3 = true;
		}

		if(hasGotMedalLegionOfMerrit() == true) {
			GameData._instance._medalLegionOfMerrit = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_LEGION_OF_MERRIT");
			}
		}

		if(hasGotMedalOfHonor() == true) {
			GameData._instance._medalOfHonor = true;

			if(SteamManager.Initialized) {
				Steamworks.SteamUserStats.SetAchievement("ACH_MEDAL_MEDAL_OF_HONOR");
			}
		}

	}

	private void
	applyMainThrust() {

		// moving with appropriate speed
		float power = _engine.getOutputPower();
		_velocity = _engine.getVelocity();
		float timeWarp = _session.getTimeWarp ();

		// adapt torque for rudder movement as well
		float currentRudder = _rudderSteering.getCurrentRudder();
		// Under time warp the heading is turned directly by -5.5 times rudder times power times
		// deltaTime/20, times warp. Example: full rudder, power 1, warp 100, deltaTime 0.02 gives
		// -0.55 degrees per step.
		if(timeWarp > 1.0f) {
			float shipRotation = -5.5f * currentRudder * power * Time.deltaTime / 20.0f;
			transform.Rotate(0.0f, shipRotation * timeWarp , 0.0f );
		} else {
			// At warp 1 the rudder turns the hull through physics torque. The propellers spin
			// opposite ways by rpm degrees per step, and the outside diesel pitch rises with rpm,
			// 1.5 at 50 rpm.
			float rudderThrust = _rudderSteering.getRudderThrust();
			Vector3 tempy = (transform.up * rudderThrust * currentRudder * power);
			GetComponent<Rigidbody>().AddTorque(tempy);

			// rotation of propeller
			float rpm = _engine.getRPM ();
			_propeller1.Rotate(new Vector3(0.0f,0.0f,rpm));
			_propeller2.Rotate(new Vector3(0.0f,0.0f,-rpm));

			// correct pitch dependent on submarine velocity (outside only)
			if(_outsideDieselLoop.isPlaying) {
				_outsideDieselLoop.pitch =  1.0f + Mathf.Abs(rpm)/100.0f;
			}
		}

		// Linear velocity is overwritten every step along local -z, so physics forces never keep
		// their own forward speed; time warp multiplies the speed.
		GetComponent<Rigidbody>().velocity = transform.TransformDirection(-Vector3.forward * _velocity * timeWarp * Constants.KNOTS_TO_UNIT_PER_SECOND);

		// keep the submarine from rising above the surface level
		if(transform.position.y > -0.01f) {
			transform.position = new Vector3(transform.position.x, -0.01f, transform.position.z);
		}

		// Outside map travel the combined map position follows the hull; during travel
		// updatePositionInTimeWarp sets it.
		if(_mapTravelActive == false) {
			_mapPositionPlusLocal = _mapPosition + Utils.localToMapCoordinates(new Vector2(transform.position.x, transform.position.z), Vector2.zero);
		}
	}

	private void
	applyDiveThrust() {
		// Below -0.05 the planes swing to the submerged pose at 10 degrees per second: the left
		// plane first eases y to 0, then z to 0. The right plane mirrors it with opposite signs.
		if(transform.position.y < -0.05f) {
			float webRotY = _depthRudderLeft.transform.localEulerAngles.y;
			float webRotZ = _depthRudderLeft.transform.localEulerAngles.z;
			if(webRotY > 180) {
				webRotY -= 360;
			}
			if(webRotZ > 180) {
				webRotZ -= 360;
			}
			webRotY -= 10.0f * Time.deltaTime;
			if(webRotY < 0.0f) {
				webRotY = 0;
				webRotZ -= 10.0f * Time.deltaTime;
				if(webRotZ < 0.0f) {
					webRotZ = 0;
				}
			}

			_depthRudderLeft.transform.localEulerAngles = new Vector3(0.0f, webRotY, webRotZ);

			float webRotYR = _depthRudderRight.transform.localEulerAngles.y;
			float webRotZR = _depthRudderRight.transform.localEulerAngles.z;
			if(webRotYR > 180) {
				webRotYR -= 360;
			}
			if(webRotZR > 180) {
				webRotZR -= 360;
			}
			webRotYR += 10.0f * Time.deltaTime;
			if(webRotYR > 0.0f) {
				webRotYR = 0;
				webRotZR += 10.0f * Time.deltaTime;
				if(webRotZR > 0) {
					webRotZR = 0;
				}
			}

			_depthRudderRight.transform.localEulerAngles = new Vector3(0.0f, webRotYR, webRotZR);
		} else {
			// diving
			float webRotY = _depthRudderLeft.transform.localEulerAngles.y;
			float webRotZ = _depthRudderLeft.transform.localEulerAngles.z;
			if(webRotY > 180) {
				webRotY -= 360;
			}
			if(webRotZ > 180) {
				webRotZ -= 360;
			}
			webRotZ += 10.0f * Time.deltaTime;
			if(webRotZ > 90.0f) {
				webRotZ = 90;
				webRotY += 10.0f * Time.deltaTime;
				if(webRotY > 6.0f) {
					webRotY = 6;
				}
			}

			_depthRudderLeft.transform.localEulerAngles = new Vector3(0.0f, webRotY, webRotZ);

			float webRotYR = _depthRudderRight.transform.localEulerAngles.y;
			float webRotZR = _depthRudderRight.transform.localEulerAngles.z;
			if(webRotYR > 180) {
				webRotYR -= 360;
			}
			if(webRotZR > 180) {
				webRotZR -= 360;
			}
			webRotZR -= 10.0f * Time.deltaTime;
			if(webRotZR < -90.0f) {
				webRotZR = -90;
				webRotYR -= 10.0f * Time.deltaTime;
				if(webRotYR < -6.0f) {
					webRotYR = -6;
				}
			}

			_depthRudderRight.transform.localEulerAngles = new Vector3(0.0f, webRotYR, webRotZR);
		}

		// Pitch is half the ballast tank value from DepthSteering, overwriting the x angle each
		// step.
		float diveRotation = _depthSteering.getBallastTank()/2.0f;
		transform.localEulerAngles = new Vector3(diveRotation, transform.localEulerAngles.y, transform.localEulerAngles.z);

		// moving with appropriate speed
		float timeWarp = _session.getTimeWarp ();
		// Under time warp the depth is moved directly at up to 0.05*deltaTime*warp per step, never
		// past the remaining difference, and stops within 2 units of the target. A sign change
		// against the last difference means overshoot and snaps to the exact target height.
		if(timeWarp > 1.0f) {
			// apply depth to submarine
			float diff = _setDepth + getCurrentDepth();
			if(Mathf.Abs(diff) > 2.0f) {
				if(_lastDepthDiffForTimeWarp > 999.0f) {
					_lastDepthDiffForTimeWarp = diff;
				}

				// abort depth change already. Statemachine will reset the values right away
				if(diff < 0 && _lastDepthDiffForTimeWarp > 0 || diff > 0 && _lastDepthDiffForTimeWarp < 0) {
					transform.position = new Vector3(transform.position.x, -_setDepth/Constants.UNIT_TO_FEET - 0.025f, transform.position.z);
				} else {
					_lastDepthDiffForTimeWarp = diff;
					if(diff > 0) {
						transform.Translate(new Vector3(0.0f, -Mathf.Clamp(0.05f * Time.deltaTime * timeWarp, 0.0f, diff/Constants.UNIT_TO_FEET), 0.0f));
					} else {
						transform.Translate(new Vector3(0.0f, Mathf.Clamp(0.05f * Time.deltaTime * timeWarp, 0.0f, -diff/Constants.UNIT_TO_FEET), 0.0f));
					}
				}
			}
		} else {
			// At warp 1 DepthSteering supplies the vertical step.
			transform.Translate(new Vector3(0.0f, _depthSteering.getDive(), 0.0f));
		}
	}

	private void
	computeRudderForce() {
		// The rudder mesh turns 20 degrees per unit of rudder. Underwater the hull banks by 4
		// times thrust, rudder and power; on the surface Update's decay levels the roll instead.
		float currentRudder = _rudderSteering.getCurrentRudder();
		float mRudder = 20.0f * currentRudder;

		_rudderJoint.transform.localEulerAngles = new Vector3(0.0f,mRudder,0.0f);

		// bank when turning: the more we're turning the more the banking
		if(_isUnderWater == true) {
			float rudderThrust = _rudderSteering.getRudderThrust();
			float zRot = 4.0f * rudderThrust * currentRudder * _engine.getOutputPower();

			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, zRot);
		}
	}

	private void
	addBuoyancy() {
		// Buoyancy is skipped once the tower is below -0.16. In UZO view it is cut to a tenth to
		// steady the view.
		if(_tower.position.y < -0.16f) {
			return;
		}

		ViewStateManager.State viewState = _viewStateManager.getCurrentState ();
		bool isUZOView = (viewState == ViewStateManager.State.UZOView);
		float multiplier = 1.0f;
		if(isUZOView == true) {
			multiplier = 0.1f;
		}

		// Upward forces at bow and stern scale with the wave height there, and a sideways force at
		// the tower from the wave height at the hull center makes the hull rock.
		float h = _ocean.QueryWaves(_bow.transform.position.x, _bow.transform.position.z);
		_bowHeight = h; // way to provide bow height to jump to in certain positions
		Vector3 temp = transform.TransformDirection(multiplier * 50.0f * Vector3.up * h);
		GetComponent<Rigidbody>().AddForceAtPosition(temp, _bow.transform.position);

		float po = 50.0f * _ocean.QueryWaves(transform.position.x, transform.position.z);
		Vector3 temp2 = transform.TransformDirection(multiplier * Vector3.left * po);
		GetComponent<Rigidbody>().AddForceAtPosition(temp2, _tower.transform.position);
	
		h = _ocean.QueryWaves(_tail.transform.position.x, _tail.transform.position.z);
		_tailHeight = h;

		Vector3 temp3 = transform.TransformDirection(multiplier * 50.0f * Vector3.up * h);
		GetComponent<Rigidbody>().AddForceAtPosition(temp3, _tail.transform.position);
	}

	private void
	updatePeriscope() {
		// Rises 0.1 per second up to 0.45, so a full raise takes 4.5 seconds.
		if(_movePeriscopeUp == true) {
			_periscopeY += 0.1f * Time.deltaTime;
			if(_periscopeY > 0.45f) {
				_periscopeY = 0.45f;
				_movePeriscopeUp = false;
			}

			_periscope.transform.localPosition = new Vector3(0.0f, _periscopeY, 0.0f);

			// we have to jump if we are close to water level, because of to water animation
			if(_periscope.transform.position.y < -0.6f) {
				if(_periscope.transform.position.y > -0.71f) {

					// set camera in periscope ripple shader
					GameObject periscopeRipple = GameObject.Find("Water Transition Periscope");
					if(periscopeRipple) {
						ripplePeriscope rp = periscopeRipple.GetComponent<ripplePeriscope>();
						rp.setInitialCameraY();
					}

					// the following values are currently best estimates
					_periscope.transform.position = new Vector3(_periscope.transform.position.x, _periscope.transform.position.y + 0.2f, _periscope.transform.position.z);
					_periscopeY += 0.2f;
				}
			}
		} else if(_movePeriscopeDown == true) {
			// Lowers at the same 0.1 per second and stops at 0.
			_periscopeY -= 0.1f * Time.deltaTime;
			if(_periscopeY < 0.0f) {
				_periscopeY = 0.0f;
				_movePeriscopeDown = false;
			}

			_periscope.transform.localPosition = new Vector3(0.0f, _periscopeY, 0.0f);
		}
	}

	// This is a bit hacky but the biggest time consumer in all
	// is the update of the waterfoam signature for the sub. Therefore we need to
	// suppress the foam wake as quick as possible during performance heavy operations

	private void
	updateParticles() {

		// The map view switches every particle pivot off once and returns before the foam
		// overlays, the costliest update, are touched.
		ViewStateManager.State viewState = _viewStateManager.getCurrentState ();
		bool isMapView = (viewState == ViewStateManager.State.MapView);
		bool isPeriscopeView = (viewState == ViewStateManager.State.PeriscopeView);
		bool isUZOView = (viewState == ViewStateManager.State.UZOView);
		bool isGunView = (viewState == ViewStateManager.State.GunView);
		bool isBridgeView = (viewState == ViewStateManager.State.BridgeView);

		if(	isMapView == true) {
			if(_particlesEnabled == true) {
				_bowPivot.gameObject.SetActive(false);
				_tailPivot.gameObject.SetActive(false);
				_towerPivot.gameObject.SetActive(false);
				_cannonPivot.gameObject.SetActive(false);
				_periscopePivot.gameObject.SetActive(false);
				_propeller1Pivot.gameObject.SetActive(false);
				_propeller2Pivot.gameObject.SetActive(false);
				_particlesEnabled = false;
				_underWaterBubblesPivot.gameObject.SetActive(false);
				_underWaterParticlesPivot.gameObject.SetActive(false);
				_underWaterParticlesEnabled = false;
			}

			return; // cancel foam update as well
		}

		// Overlays follow the hull, periscope and tower each frame with fixed half sizes and
		// refresh only here; the periscope and tower sizes replace those set in init.
		_foamWaveOverlay.Position = transform.position + transform.TransformDirection(new Vector3(0.0f, 0.0f, 1.0f));
		_foamWaveOverlay.HalfSize = new Vector2(1.5f, 3.0f);
		_foamWaveOverlay.Rotation = transform.eulerAngles.y;
		_foamWaveOverlay.UpdateOverlay();

		_foamWavePeriscopeOverlay.Position = (_periscopePivot.position + transform.TransformDirection(new Vector3(0.0f, 0.0f, 0.15f)));
		_foamWavePeriscopeOverlay.HalfSize = new Vector2(0.1f, 0.2f);
		_foamWavePeriscopeOverlay.Rotation = transform.eulerAngles.y;
		_foamWavePeriscopeOverlay.UpdateOverlay();

		_foamWaveTowerOverlay.Position = (_towerPivot.position + transform.TransformDirection(new Vector3(0.0f, 0.0f, 0.3f)));
		_foamWaveTowerOverlay.HalfSize = new Vector2(0.35f, 0.75f);
		_foamWaveTowerOverlay.Rotation = transform.eulerAngles.y;
		_foamWaveTowerOverlay.UpdateOverlay();

		if(_particlesEnabled == false) {
			_bowPivot.gameObject.SetActive(true);
			_tailPivot.gameObject.SetActive(true);
			_towerPivot.gameObject.SetActive(true);
			_cannonPivot.gameObject.SetActive(true);
			_periscopePivot.gameObject.SetActive(true);
			_propeller1Pivot.gameObject.SetActive(true);
			_propeller2Pivot.gameObject.SetActive(true);
			_particlesEnabled = true;
		}

		float velocity = -transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).z;
		float rpm = _engine.getRPM();

		// the following values are normalized depending on overall ambientLight intensity
		_alphaMultiplicator = RenderSettings.ambientLight.b;
		_alphaMultiplicator = Mathf.Clamp(_alphaMultiplicator, 0.25f, 1.0f);

		_alphaVel		= getVelocity ()/10.0f;
		_speedForParticles = getVelocity()/50.0f;
		_speedForParticles = Mathf.Clamp(_speedForParticles, 0.1f, 1.0f) / 8.0f;
		_alphaVelPeriscope = _alphaVel-0.2f;
		_alphaVelPeriscope = Mathf.Clamp(_alphaVelPeriscope, 0.0f, 0.5f);
		_alphaVel		= Mathf.Clamp(_alphaVel, 0.0f, 1.0f);
		_alphaVelBow	= _alphaVel * _alphaMultiplicator;
		_alphaVelTower  = _alphaVel * _alphaMultiplicator;
		_alphaVelCannon = _alphaVel * _alphaMultiplicator;
		_alphaVelTail   = Mathf.Abs(rpm/36.0f) * _alphaMultiplicator;
		_alphaVelTail   = Mathf.Clamp(_alphaVelTail, 0.0f, 1.0f);
		_alphaVelFoam	= 0.9f;
		_alphaVelTowerFoam = 0.9f;
		_alphaVelPeriscopeFoam = 0.9f;

		float underWaterAlpha = 0.0f;

		// Outside the periscope view, underwater particles run only when the main camera is below
		// the surface in a non-deck view, with alpha from the stern value capped at 0.5.
		if(isPeriscopeView == false) {
			_foamWaveOverlay.Hide = false;
			_foamWavePeriscopeOverlay.Hide = false;
			_foamWaveTowerOverlay.Hide = false;

			if(_mainCamera.transform.position.y < 0.0f && isPeriscopeView == false && isUZOView == false && isGunView == false && isBridgeView == false) {
				// activate under water particles


				if(_underWaterParticlesEnabled == false) {
					_underWaterBubblesPivot.gameObject.SetActive(true);
					_underWaterParticlesPivot.gameObject.SetActive(true);
					_propeller1Pivot.gameObject.SetActive(true);
					_propeller2Pivot.gameObject.SetActive(true);
					_underWaterParticlesEnabled = true;
				}

				underWaterAlpha = _alphaVelTail;
				underWaterAlpha = Mathf.Clamp(underWaterAlpha, 0.0f, 0.5f);
			} else if(_mainCamera.transform.position.y > 0.0f || isPeriscopeView == true || isUZOView == true || isGunView == true || isBridgeView == true) {
				// deactivate under water particles
				if(_underWaterParticlesEnabled == true) {
					_underWaterBubblesPivot.gameObject.SetActive(false);
					_underWaterParticlesPivot.gameObject.SetActive(false);
					_propeller1Pivot.gameObject.SetActive(false);
					_propeller2Pivot.gameObject.SetActive(false);
					_underWaterParticlesEnabled = false;
				}
			}

		} else {
			// In the periscope view they follow the periscope camera, and with the camera above
			// -0.1 the wake overlays are hidden.
			if(_periscopeCamera.transform.position.y < -0.1f) {
				// activate particles
				if(_underWaterParticlesEnabled == false) {
					_underWaterBubblesPivot.gameObject.SetActive(true);
					_underWaterParticlesPivot.gameObject.SetActive(true);
					_propeller1Pivot.gameObject.SetActive(true);
					_propeller2Pivot.gameObject.SetActive(true);
					_underWaterParticlesEnabled = true;

					// just for compatibility: shall be true to avoid to get surfe effects
					_foamWaveOverlay.Hide = false;
					_foamWavePeriscopeOverlay.Hide = false;
					_foamWaveTowerOverlay.Hide = false;
				}
			} else if(isPeriscopeView == true) {
				// deactivate particles
				if(_underWaterParticlesEnabled == true) {
					_underWaterBubblesPivot.gameObject.SetActive(false);
					_underWaterParticlesPivot.gameObject.SetActive(false);
					_propeller1Pivot.gameObject.SetActive(false);
					_propeller2Pivot.gameObject.SetActive(false);
					_underWaterParticlesEnabled = false;
				}

				// disable wake
				_foamWaveOverlay.Hide = true;
				_foamWavePeriscopeOverlay.Hide = true;
				_foamWaveTowerOverlay.Hide = true;
			}
		}

		// Propeller bubble speed keeps the rpm sign but is pushed to a magnitude of 0.1..0.3.
		// Example: rpm 0 gives 0.1, and rpm -1 clamps to -0.2 and then to -0.3.
		float inverseSpeed = Mathf.Clamp(rpm/5.0f*36.0f, -0.2f, 0.2f);
		if(inverseSpeed < 0.0f) {
			inverseSpeed = Mathf.Clamp(inverseSpeed - 0.1f, -0.3f, -0.1f);
		} else {
			inverseSpeed = Mathf.Clamp(inverseSpeed + 0.1f, 0.1f, 0.3f);
		}

		// Each check method sets its group's colors and speeds from the alphas computed above.
		checkBowParticles();
		checkCannonParticles ();
		checkTowerParticles ();
		checkPeriscopeParticles ();
		checkTailParticles ();

		// we can't compare velocity here because of other types of movement
		// ie. rocking, moving up and down, jumping etc. Therefore we're comparing
		// forward direction only. A backward movement can only have pitch movements
		// so velocity.z is chosen.
		if(velocity < 0.0f) {
			// we only take the pitch here and set particle activation flag to false

			_alphaVelBow				= 0.0f; // we're going to deactivate bow as well
			// When moving backward, these alphas are zeroed and the surface pivots switched off
			// after the check methods ran.
			_alphaVelTower 				= 0.0f;
			_alphaVelPeriscope 			= 0.0f;
			_alphaVelTail 				= 0.0f; // it could be that it is still running
			// under conning tower and bow we have high foam production - disable it with distance h
			if(_bowPivot.gameObject.activeSelf) {
				_bowPivot.gameObject.SetActive(false);
			}
			if(_tailPivot.gameObject.activeSelf) {
				_tailPivot.gameObject.SetActive(false);
			}
			if(_towerPivot.gameObject.activeSelf) {
				_towerPivot.gameObject.SetActive(false);
			}
			if(_cannonPivot.gameObject.activeSelf) {
				_cannonPivot.gameObject.SetActive(false);
			}

			if(_periscopePivot.gameObject.activeSelf) {
				_periscopePivot.gameObject.SetActive(false);
			}
		}

		// if camera is under water, we only have bow wave
		if(_mainCamera.transform.position.y < 0.0f) {
			// With the camera underwater only the bow wave remains; above water the propeller
			// pivots are switched off instead.
			_alphaVelCannon 			= 0.0f;
			_alphaVelTower 				= 0.0f;
			_alphaVelPeriscope 			= 0.0f;
			_alphaVelTail				= 0.0f;
			if(_towerPivot.gameObject.activeSelf) {
				_towerPivot.gameObject.SetActive(false);
			}
			if(_cannonPivot.gameObject.activeSelf) {
				_cannonPivot.gameObject.SetActive(false);
			}
			if(_periscopePivot.gameObject.activeSelf) {
				_periscopePivot.gameObject.SetActive(false);
			}
		} else {
			if(_propeller1Pivot.gameObject.activeSelf) {
				_propeller1Pivot.gameObject.SetActive(false);
			}

			if(_propeller2Pivot.gameObject.activeSelf) {
				_propeller2Pivot.gameObject.SetActive(false);
			}
		}

		// propellor is independent of wave actions
		_bubblesLeft.startSpeed		 = inverseSpeed;
		_bubblesLeftTrail.startColor = new Color (1.0f, 1.0f, 1.0f, underWaterAlpha);

		_bubblesRight.startSpeed 	 = inverseSpeed;
		_bubblesRightTrail.startColor = new Color(1.0f, 1.0f, 1.0f, underWaterAlpha);
	}


	private void
	checkBowParticles() {

		// Foam fades out while the bow is below -0.15 and back in when above, at 0.1 per second
		// with a 0.9 cap, so a full fade takes 9 seconds. A finished fade clears the opposite
		// timer; an interrupted one hands its start time over.
		if(_bow.position.y < -0.15f) {
			if(_foamFadeOutStartTime < 0.0f) {
				_foamFadeOutStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelFoam = 0.9f - (Time.realtimeSinceStartup - _foamFadeOutStartTime)/10.0f;
			if(_alphaVelFoam < 0.0f) {
				_foamFadeInStartTime = -1.0f;
			} else {
				_foamFadeInStartTime = _foamFadeOutStartTime;
			}

			_alphaVelFoam = Mathf.Clamp(_alphaVelFoam, 0.0f, 0.9f);
		} else {
			if(_foamFadeInStartTime < 0.0f) {
				_foamFadeInStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelFoam = (Time.realtimeSinceStartup - _foamFadeInStartTime)/10.0f;
			if(_alphaVelFoam > 0.9f) {
				_foamFadeOutStartTime = -1.0f;
			} else {
				_foamFadeOutStartTime = _foamFadeInStartTime;
			}

			_alphaVelFoam = Mathf.Clamp(_alphaVelFoam, 0.0f, 0.9f);
		}

		// Below -0.2 the bow wave turns invisible at once and its pivot is disabled after one
		// second of game time; a positive alpha later switches it back on.
		if(_bow.position.y < -0.2f) {
			// deactivate particle effect
			_alphaVelBow = 0.0f;

			if(_bowParticleDeactivationStarted == false) {
				_bowParticleDeactivationStarted = true;
				_bowParticleDeactivationStartTime = Time.time;
			}

			if(Time.time - _bowParticleDeactivationStartTime > 1.0f) {
				_bowPivot.gameObject.SetActive(false);
			}
		} else {
			_bowParticleDeactivationStarted = false;
		}

		// activate particle effect if necessary
		if(_alphaVelBow > 0.0f && _bowPivot.gameObject.activeSelf == false) {
			_bowPivot.gameObject.SetActive(true);
		}

		// we re-position the particle to take into account the bow
		// waves upliftment
		Vector3 temp = transform.TransformDirection(Vector3.forward * (0.05f - 1.5f*_bowHeight));
		_bowPivot.position = new Vector3(_bow.position.x, _bowHeight, _bow.position.z) + temp;
   
		_leftBugWaveTail.startColor  = new Color(0.75f, 0.75f, 0.8f, _alphaVelBow);
		_rightBugWaveTail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelBow);

		// foam wake on water surface
		_foamWaveOverlayTexture.alpha = _alphaVelFoam;
		_foamTrailOverlay.GetComponent<Ceto.AddFoamTrail>().alpha = _alphaVelFoam/1.6f;
	}

	private void
	checkCannonParticles() {

		// deactivate cannon particles if high up
		if(_cannon.position.y > 0.05f || _cannon.position.y < -0.08f) {
			_alphaVelCannon = 0.0f;

			if(_cannonParticleDeactivationStarted == false) {
				_cannonParticleDeactivationStarted = true;
				_cannonParticleDeactivationStartTime = Time.time;
			}

			if(Time.time - _cannonParticleDeactivationStartTime > 1.0f) {
				_cannonPivot.gameObject.SetActive(false);
			}
		} else {
			_cannonParticleDeactivationStarted = false;
		}

		if(_alphaVelCannon > 0.0f && _cannonPivot.gameObject.activeSelf == false) {
			_cannonPivot.gameObject.SetActive(true);
		}

		_cannonPivot.position = new Vector3(_cannonPivot.position.x, 0.0f, _cannonPivot.position.z);
		_leftCannonWave.startSpeed = _speedForParticles/2.0f;
		_leftCannonWaveTrail.startSpeed = _speedForParticles/2.0f;
		_leftCannonWaveTrail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelCannon);

		_rightCannonWave.startSpeed= _speedForParticles/2.0f;
		_rightCannonWaveTrail.startSpeed = _speedForParticles/2.0f;
		_rightCannonWaveTrail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelCannon);
	}

	private void
	checkTowerParticles() {

		// deactivate tower particles if high up
		if(_tower.position.y > 0.07f || _tower.position.y < -0.16f) {
			if(_foamTowerFadeOutStartTime < 0.0f) {
				_foamTowerFadeOutStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelTowerFoam = 0.9f - (Time.realtimeSinceStartup - _foamTowerFadeOutStartTime)/10.0f;
			if(_alphaVelTowerFoam < 0.0f) {
				_foamTowerFadeInStartTime = -1.0f;
			} else {
				_foamTowerFadeInStartTime = _foamTowerFadeOutStartTime;
			}

			_alphaVelTowerFoam = Mathf.Clamp(_alphaVelTowerFoam, 0.0f, 0.9f);
			_alphaVelTower = 0.0f;

			if(_towerParticleDeactivationStarted == false) {
				_towerParticleDeactivationStarted = true;
				_towerParticleDeactivationStartTime = Time.time;
			}

			if(Time.time - _towerParticleDeactivationStartTime > 1.0f) {
				_towerPivot.gameObject.SetActive(false);
			}

		} else {
			_towerParticleDeactivationStarted = false;

			if(_foamTowerFadeInStartTime < 0.0f) {
				_foamTowerFadeInStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelTowerFoam = (Time.realtimeSinceStartup - _foamTowerFadeInStartTime)/10.0f;
			if(_alphaVelTowerFoam > 0.9f) {
				_foamTowerFadeOutStartTime = -1.0f;
			} else {
				_foamTowerFadeOutStartTime = _foamTowerFadeInStartTime;
			}

			_alphaVelTowerFoam = Mathf.Clamp(_alphaVelTowerFoam, 0.0f, 0.9f);
		}

		if(_alphaVelTower > 0.0f && _towerPivot.gameObject.activeSelf == false) {
			_towerPivot.gameObject.SetActive(true);
		}

		_towerPivot.position = new Vector3(_tower.position.x, -0.1078921f, _tower.position.z);
		_leftTowerWave.startSpeed = _speedForParticles;
		_leftTowerWaveTrail.startSpeed = _speedForParticles;
		_leftTowerWaveTrail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelTower);

		_rightTowerWave.startSpeed = _speedForParticles;
		_rightTowerWaveTrail.startSpeed = _speedForParticles;
		_rightTowerWaveTrail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelTower);

		// foam wake on water surface
		_foamWaveTowerOverlayTexture.alpha = _alphaVelTowerFoam;
		_foamTowerTrailOverlay.GetComponent<Ceto.AddFoamTrail>().alpha = _alphaVelTowerFoam/3.6f;
	}

	private void
	checkPeriscopeParticles() {
		
		// deactive particles if high up
		if(_periscopePlatform.position.y < -0.1f || _periscopePlatform.position.y > 0.15f) {
			_alphaVelPeriscope = 0.0f;

			if(_foamPeriscopeFadeOutStartTime < 0.0f) {
				_foamPeriscopeFadeOutStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelPeriscopeFoam = 0.9f - (Time.realtimeSinceStartup - _foamPeriscopeFadeOutStartTime)/10.0f;
			if(_alphaVelPeriscopeFoam < 0.0f) {
				_foamPeriscopeFadeInStartTime = -1.0f;
			} else {
				_foamPeriscopeFadeInStartTime = _foamPeriscopeFadeOutStartTime;
			}

			_alphaVelPeriscopeFoam = Mathf.Clamp(_alphaVelPeriscopeFoam, 0.0f, 0.9f);

			if(_periscopeParticleDeactivationStarted == false) {
				_periscopeParticleDeactivationStarted = true;
				_periscopeParticleDeactivationStartTime = Time.time;
			}

			if(Time.time - _periscopeParticleDeactivationStartTime > 1.0f) {
				_periscopePivot.gameObject.SetActive(false);
			}

		} else {
			if(_foamPeriscopeFadeInStartTime < 0.0f) {
				_foamPeriscopeFadeInStartTime = Time.realtimeSinceStartup;
			}

			_alphaVelPeriscopeFoam = (Time.realtimeSinceStartup - _foamPeriscopeFadeInStartTime)/10.0f;
			if(_alphaVelPeriscopeFoam > 0.9f) {
				_foamPeriscopeFadeOutStartTime = -1.0f;
			} else {
				_foamPeriscopeFadeOutStartTime = _foamPeriscopeFadeInStartTime;
			}

			_alphaVelPeriscopeFoam = Mathf.Clamp(_alphaVelPeriscopeFoam, 0.0f, 0.9f);
			_periscopeParticleDeactivationStarted = false;
		}

		if(_alphaVelPeriscope > 0.0f && _periscopePivot.gameObject.activeSelf == false) {
			_periscopePivot.gameObject.SetActive(true);
		}

		_periscopePivot.position = new Vector3(_periscopePivot.position.x, 0.0f, _periscopePivot.position.z);
		_periscopeWave.startSpeed = _speedForParticles;
		_periscopeWaveTrail.startColor = new Color(0.75f, 0.75f, 0.8f, _alphaVelPeriscope);

		// foam wake on water surface
		_foamWavePeriscopeOverlayTexture.alpha = _alphaVelPeriscopeFoam;
		_foamPeriscopeTrailOverlay.GetComponent<Ceto.AddFoamTrail>().alpha = _alphaVelPeriscopeFoam/3.6f;
	}

	private void
	checkTailParticles() {
		
		// deactivate stern particles if submerged
		if(_tail.position.y < -0.22f) {
			_alphaVelTail = 0.0f;

			if(_sternParticleDeactivationStarted == false) {
				_sternParticleDeactivationStarted = true;
				_sternParticleDeactivationStartTime = Time.time;
			}

			if(Time.time - _sternParticleDeactivationStartTime > 1.0f) {
				_tailPivot.gameObject.SetActive(false);
			}
		} else {
			_sternParticleDeactivationStarted = false;
		}

		if(_alphaVelTail > 0.0f && _tailPivot.gameObject.activeSelf == false) {
			_tailPivot.gameObject.SetActive(true);
		}

		_sternWave.startColor = new Color (0.75f, 0.75f, 0.8f, _alphaVelTail);
	}
}
