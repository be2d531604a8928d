/*
 * Drives one enemy ship or submarine in the patrol action: its motion, damage, flooding and
 * sinking, its visual effects, and its icon on the detail map. initialize finds the shared scene
 * objects and resets state; Awake calls it for a new game and load calls it when a saved game is
 * restored. FixedUpdate moves and floods the hull, update ramps speed, runs deck effects, map icon
 * and wake and records a sinking once, and LateUpdate keeps the effects upright. Hits come in
 * through setTorpedoHitPosition and setBulletHitPosition, which lower hitpoints, cut speed, spawn
 * smoke or fire and mark compartments for applyVerticalForce to flood. Position is kept twice, as
 * a world transform and as a map position advanced from each physics step's displacement; save and
 * load copy the persistent fields to and from GameDataShip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class Ship : MonoBehaviour
{
	/// <summary>
	/// Both map icons are placed through their tk2dCameraAnchor; updateMapIcon hides them every
	/// frame and re-enables them only in the map view with the detail map open.
	/// </summary>
	public GameObject _mapIconPosition;
	protected tk2dSprite _mapIconPositionSprite;
	public GameObject _mapIconCourse;
	protected tk2dSprite _mapIconCourseSprite;
	/// <summary>
	/// Prefabs; each damage stage instantiates its own copy parented to the ship at the hit
	/// position.
	/// </summary>
	public GameObject _fireOnDeck;
	public GameObject _smokeOnDeck;
	protected ShipsManager _shipsManager;
	/// <summary>
	/// Replaced in initialize by a hidden runtime instance loaded from Resources, which Start then
	/// clones for the six time labels.
	/// </summary>
	public GameObject _circleText;
	/// <summary>
	/// The extrapolation lines and labels exist only if the preference was on in Start, and
	/// updateMapIcon touches them only under the same preference.
	/// </summary>
	protected VectorLine _shipExtrapolationLine;
	protected VectorLine _shipExtrapolationMarksLine;
	/// <summary>
	/// Dots for the recent track points; created in initialize whatever the preferences.
	/// </summary>
	public VectorLine _trackLineShips;
	protected GameObject _shipExtraLine5mTextGO;
	protected tk2dCameraAnchor _shipExtraLine5mTextAnchor;
	protected GameObject _shipExtraLine15mTextGO;
	protected tk2dCameraAnchor _shipExtraLine15mTextAnchor;
	protected GameObject _shipExtraLine30mTextGO;
	protected tk2dCameraAnchor _shipExtraLine30mTextAnchor;
	protected GameObject _shipExtraLine45mTextGO;
	protected tk2dCameraAnchor _shipExtraLine45mTextAnchor;
	protected GameObject _shipExtraLine1hTextGO;
	protected tk2dCameraAnchor _shipExtraLine1hTextAnchor;
	protected GameObject _shipExtraLine2hTextGO;
	protected tk2dCameraAnchor _shipExtraLine2hTextAnchor;
	/// <summary>
	/// Three effect slots, each with an instance, start time, started flag and saved hit position:
	/// slot 1 is smoke, slots 2 and 3 are fire. A start time of -1 marks an empty slot; save and
	/// load keep only the times and hit positions and rebuild the instances from them.
	/// </summary>
	protected GameObject _smokeOnDeckInst1;
	protected ParticleSystem _smokeOnDeckSmoke1;
	protected float _smoke1StartTime;
	protected bool _smoke1Started;
	protected GameObject _fireOnDeckInst2;
	protected ParticleSystem _fireOnDeckSmoke2;
	/// <summary>
	/// Fire slots are played and stopped through this script component instead of the child
	/// ParticleSystem.
	/// </summary>
	protected MirzaBeig.ParticleSystems.ParticleSystems _fireOnDeckSmoke2Script;
	protected float _fire2StartTime;
	protected bool _fire2Started;
	protected GameObject _fireOnDeckInst3;
	protected ParticleSystem _fireOnDeckSmoke3;
	protected MirzaBeig.ParticleSystems.ParticleSystems _fireOnDeckSmoke3Script;
	protected float _fire3StartTime;
	protected bool _fire3Started;
	/// <summary>
	/// Stays 0 until the first hit, and applyVerticalForce does nothing while it is 0, so sinkShip
	/// sets it to 5 to let flooding run.
	/// </summary>
	protected int _hitsCount;
	protected Color32 _lineColor;
	protected Color32 _trackPointsColorShips;
	protected int _id;
	protected string _class;
	/// <summary>
	/// True map position, advanced in applyMainThrust. The last known position and heading follow
	/// it only while the ship is within the submarine's visibility distance, and the detail map
	/// icon is drawn from them.
	/// </summary>
	protected Vector2 _mapPos;
	protected Vector2 _lastKnownMapPos;
	protected float _lastKnownHeading;
	/// <summary>
	/// _lastKnownMapPos converted to detail map coordinates relative to the submarine; refreshed in
	/// setRelativePosition.
	/// </summary>
	protected Vector2 _localDetailMapPos;
	/// <summary>
	/// World XZ position at the previous physics step; the difference to the current one is the
	/// displacement added to _mapPos.
	/// </summary>
	protected Vector2 _lastLocalPosition;
	/// <summary>
	/// Up to ten Vector2 map positions, oldest first. It stays null until setMapPosition creates
	/// it, and update returns early while it is null.
	/// </summary>
	protected ArrayList _trackPoints;
	protected Session _session;
	protected Weather _weather;
	protected Submarine _submarine;
	protected Camera _tk2dcamera;
	protected StateManager _stateManager;
	protected ViewStateManager _viewStateManager;
	protected float _currentMapZoom;
	protected bool _isSinking;
	protected bool _updatedGameData;
	/// <summary>
	/// Flood levels from 0 to 1, raised by applyVerticalForce while the matching flag is set. Below
	/// 0.15 in all three the hull is held level at the waterline; above 0.5 in any of them the wake
	/// effects stop.
	/// </summary>
	protected float _bowCompartement;
	protected float _centerCompartement;
	protected float _tailCompartement;
	protected bool _floodBowCompartement;
	protected bool _floodCenterCompartement;
	protected bool _floodTailCompartement;
	/// <summary>
	/// Latest hit in the ship's local space; the numbered copies remember where each effect slot
	/// was placed so load can rebuild it there.
	/// </summary>
	protected Vector3 _hitPosition;
	protected Vector3 _hitPosition1;
	protected Vector3 _hitPosition2;
	protected Vector3 _hitPosition3;
	protected ScreenShaker _screenShaker;
	public ParticleSystem _leftBugWave;
	public ParticleSystem _leftBugWaveTrail;
	public ParticleSystem _rightBugWave;
	public ParticleSystem _rightBugWaveTrail;
	public ParticleSystem _tailWave;
	public ParticleSystem _foam;
	public ParticleSystem _bubbles;
	public ParticleSystem _bubblesTrail;
	public ParticleSystem _pipeSmoke;
	public Transform _bowPivot;
	public Transform _tailPivot;
	public Transform _foamPivot;
	protected Transform _propeller1;
	/// <summary>
	/// _rudder is a target value and _currentRudder the one used for turning; setRudder and
	/// collision avoidance write _currentRudder directly.
	/// </summary>
	protected float _rudder;
	protected float _currentRudder;
	/// <summary>
	/// _maxVelocity is the fixed top speed used to clamp setVelocity and to scale wake and
	/// propeller effects. _maxPossibleVelocity starts equal to it, shrinks with every damage speed
	/// cut, and is what setMaxVelocity orders.
	/// </summary>
	protected float _maxVelocity;
	protected float _maxPossibleVelocity;
	protected float _rudderThrust;
	/// <summary>
	/// _newVelocity is the ordered speed and _currentVelocity the actual one, which update ramps
	/// toward the order.
	/// </summary>
	protected float _newVelocity;
	protected float _currentVelocity;
	/// <summary>
	/// Roll applied while sinking, grown in applyVerticalForce and clamped to ±30 degrees.
	/// </summary>
	protected float _zSinkingAngle;
	/// <summary>
	/// Hitpoints start at 100 in initialize; the damage stages use the percentage of
	/// _maxHullHitPoints that is left.
	/// </summary>
	protected int _hullHitpoints;
	protected int _maxHullHitPoints;
	protected int _tons;
	/// <summary>
	/// True until the first hit, which then only cuts speed by 20 percent and skips the smoke and
	/// fire stages.
	/// </summary>
	protected bool _firstVelocityDecreaseAfterHit;
	protected Transform _pipe;
	protected Transform _bow;
	protected Transform _tail;
	/// <summary>
	/// Records whether wake and deck effects are active, so updateParticles switches them only when
	/// the map view is entered or left.
	/// </summary>
	protected bool _particlesEnabled;
	protected bool _updatedLocalPositionAfterMapLeave;
	protected bool _isWarShip;
	protected bool _isSubmarine;
	protected bool _avoidCollisions;
	/// <summary>
	/// Waterline height used to pin the hull; initialize sets -0.1, but setRelativePosition sets it
	/// to 0 every frame.
	/// </summary>
	protected float _yValue;
	/// <summary>
	/// hasSunk reports true once the hull is below this height.
	/// </summary>
	protected float _removalDepth;
	protected bool _isHuntingSubmarine;
	/// <summary>
	/// The first AudioSource in the ship's children; update stops it while the patrol action is not
	/// running.
	/// </summary>
	protected AudioSource _propellerSound;

	/// <summary>
	/// Restores a ship from saved data. initialize runs first to rebuild scene references and reset
	/// runtime state, and the saved fields then overwrite it. _maxVelocity is read before
	/// initialize and put back afterwards, because initialize would set it to 10; the saved maximum
	/// goes to _maxPossibleVelocity.
	/// </summary>
	public void load(GameDataShip gdship)
	{
		float maxVelocity = _maxVelocity;
		initialize();
		transform.position = gdship._ShipsManagerShipPosition;
		transform.eulerAngles = gdship._ShipsManagerShipRotation;
		// Each start time is clamped to the range from -1 to the current session clock. -1 keeps a
		// slot empty, and a saved time later than the clock becomes now, so update measures the
		// start delay from a moment that has already come. Example: saved 500 with the clock at 20
		// gives 20, and the smoke plays about one second later.
		_smoke1StartTime = Mathf.Clamp(gdship._ShipsManagerShipSmoke1StartTime, -1f, Time.realtimeSinceStartup);
		_fire2StartTime = Mathf.Clamp(gdship._ShipsManagerShipFire2StartTime, -1f, Time.realtimeSinceStartup);
		_fire3StartTime = Mathf.Clamp(gdship._ShipsManagerShipFire3StartTime, -1f, Time.realtimeSinceStartup);
		_hitsCount = gdship._ShipsManagerShipHitsCount;
		_id = gdship._ShipsManagerShipId;
		_class = gdship._ShipsManagerShipClass;
		_mapPos = gdship._ShipsManagerShipMapPos;
		_lastKnownMapPos = gdship._ShipsManagerShipLastKnownMapPos;
		_lastKnownHeading = gdship._ShipsManagerShipLastKnownHeading;
		_localDetailMapPos = gdship._ShipsManagerShipLocalDetailMapPos;
		_isSinking = gdship._ShipsManagerShipIsSinking;
		_bowCompartement = gdship._ShipsManagerShipBowCompartement;
		_centerCompartement = gdship._ShipsManagerShipCenterCompartement;
		_tailCompartement = gdship._ShipsManagerShipTailCompartement;
		_floodBowCompartement = gdship._ShipsManagerShipFloodBowCompartement;
		_floodCenterCompartement = gdship._ShipsManagerShipFloodCenterCompartement;
		_floodTailCompartement = gdship._ShipsManagerShipFloodTailCompartement;
		_hitPosition1 = gdship._ShipsManagerShipHitPosition1;
		_hitPosition2 = gdship._ShipsManagerShipHitPosition2;
		_hitPosition3 = gdship._ShipsManagerShipHitPosition3;
		_rudder = gdship._ShipsManagerShipRudder;
		_currentRudder = gdship._ShipsManagerShipCurrentRudder;
		_maxVelocity = maxVelocity;
		_maxPossibleVelocity = gdship._ShipsManagerShipMaxVelocity;
		_rudderThrust = gdship._ShipsManagerShipRudderThrust;
		_newVelocity = gdship._ShipsManagerShipNewVelocity;
		_currentVelocity = gdship._ShipsManagerShipCurrentVelocity;
		_zSinkingAngle = gdship._ShipsManagerShipZSinkingAngle;
		_hullHitpoints = gdship._ShipsManagerShipHullHitpoints;
		_maxHullHitPoints = gdship._ShipsManagerShipMaxHullHitPoints;
		_tons = gdship._ShipsManagerShipTons;
		_firstVelocityDecreaseAfterHit = gdship._ShipsManagerShipFirstVelocityDecreaseAfterHit;
		_isWarShip = gdship._ShipsManagerShipIsWarShip;
		_isSubmarine = gdship._ShipsManagerShipIsSubmarine;
		_avoidCollisions = gdship._ShipsManagerShipAvoidCollisions;
		_yValue = gdship._ShipsManagerShipYValue;
		_removalDepth = gdship._ShipsManagerShipRemovalDepth;
		_isHuntingSubmarine = gdship._ShipsManagerIsHuntingSubmarine;
		// Effects are rebuilt at their saved local hit positions, smoke at deck height 0 and fire
		// 0.8 above it, as in the hit handlers. initialize cleared the started flags, so update
		// plays the effects again after their delays.
		if (_smoke1StartTime >= 0f)
		{
			_smokeOnDeckInst1 = UnityEngine.Object.Instantiate(_smokeOnDeck, transform.position, transform.rotation);
			_smokeOnDeckInst1.transform.Translate(new Vector3(_hitPosition1.x, 0f, _hitPosition1.z));
			_smokeOnDeckInst1.transform.parent = transform;
			_smokeOnDeckSmoke1 = (_smokeOnDeckInst1.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
		}
		if (_fire2StartTime >= 0f)
		{
			_fireOnDeckInst2 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
			_fireOnDeckInst2.transform.Translate(new Vector3(_hitPosition2.x, 0.8f, _hitPosition2.z));
			_fireOnDeckInst2.transform.parent = transform;
			_fireOnDeckSmoke2 = (_fireOnDeckInst2.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
			_fireOnDeckSmoke2Script = (_fireOnDeckInst2.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
		}
		if (_fire3StartTime >= 0f)
		{
			_fireOnDeckInst3 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
			_fireOnDeckInst3.transform.Translate(new Vector3(_hitPosition3.x, 0.8f, _hitPosition3.z));
			_fireOnDeckInst3.transform.parent = transform;
			_fireOnDeckSmoke3 = (_fireOnDeckInst3.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
			_fireOnDeckSmoke3Script = (_fireOnDeckInst3.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
		}
	}

	/// <summary>
	/// Copies the persistent fields into a new GameDataShip in the same order that load reads them.
	/// The max-velocity slot gets _maxPossibleVelocity, which load puts back into that same field.
	/// Effect instances are not stored, because their start times and hit positions are enough to
	/// recreate them.
	/// </summary>
	public GameDataShip save()
	{
		GameDataShip result = new GameDataShip();
		result._ShipsManagerShipPosition = transform.position;
		result._ShipsManagerShipRotation = transform.eulerAngles;
		result._ShipsManagerShipSmoke1StartTime = _smoke1StartTime;
		result._ShipsManagerShipFire2StartTime = _fire2StartTime;
		result._ShipsManagerShipFire3StartTime = _fire3StartTime;
		result._ShipsManagerShipHitsCount = _hitsCount;
		result._ShipsManagerShipId = _id;
		result._ShipsManagerShipClass = _class;
		result._ShipsManagerShipMapPos = _mapPos;
		result._ShipsManagerShipLastKnownMapPos = _lastKnownMapPos;
		result._ShipsManagerShipLastKnownHeading = _lastKnownHeading;
		result._ShipsManagerShipLocalDetailMapPos = _localDetailMapPos;
		result._ShipsManagerShipIsSinking = _isSinking;
		result._ShipsManagerShipBowCompartement = _bowCompartement;
		result._ShipsManagerShipCenterCompartement = _centerCompartement;
		result._ShipsManagerShipTailCompartement = _tailCompartement;
		result._ShipsManagerShipFloodBowCompartement = _floodBowCompartement;
		result._ShipsManagerShipFloodCenterCompartement = _floodCenterCompartement;
		result._ShipsManagerShipFloodTailCompartement = _floodTailCompartement;
		result._ShipsManagerShipHitPosition1 = _hitPosition1;
		result._ShipsManagerShipHitPosition2 = _hitPosition2;
		result._ShipsManagerShipHitPosition3 = _hitPosition3;
		result._ShipsManagerShipRudder = _rudder;
		result._ShipsManagerShipCurrentRudder = _currentRudder;
		result._ShipsManagerShipMaxVelocity = _maxPossibleVelocity;
		result._ShipsManagerShipRudderThrust = _rudderThrust;
		result._ShipsManagerShipNewVelocity = _newVelocity;
		result._ShipsManagerShipCurrentVelocity = _currentVelocity;
		result._ShipsManagerShipZSinkingAngle = _zSinkingAngle;
		result._ShipsManagerShipHullHitpoints = _hullHitpoints;
		result._ShipsManagerShipMaxHullHitPoints = _maxHullHitPoints;
		result._ShipsManagerShipTons = _tons;
		result._ShipsManagerShipFirstVelocityDecreaseAfterHit = _firstVelocityDecreaseAfterHit;
		result._ShipsManagerShipIsWarShip = _isWarShip;
		result._ShipsManagerShipIsSubmarine = _isSubmarine;
		result._ShipsManagerShipAvoidCollisions = _avoidCollisions;
		result._ShipsManagerShipYValue = _yValue;
		result._ShipsManagerShipRemovalDepth = _removalDepth;
		result._ShipsManagerIsHuntingSubmarine = _isHuntingSubmarine;
		return result;
	}

	public bool isHuntingSubmarine()
	{
		return _isHuntingSubmarine;
	}

	public void avoidCollisions(bool avoid)
	{
		_avoidCollisions = avoid;
	}

	/// <summary>
	/// Sets the rudder used for turning directly, without going through _rudder.
	/// </summary>
	public void setRudder(float rudder)
	{
		_currentRudder = rudder;
	}

	public bool isWarShip()
	{
		return _isWarShip;
	}

	public float getMaxVelocity()
	{
		return _maxVelocity;
	}

	/// <summary>
	/// Orders the damage-reduced maximum, not _maxVelocity.
	/// </summary>
	public void setMaxVelocity()
	{
		_newVelocity = _maxPossibleVelocity;
	}

	/// <summary>
	/// Caps the order at _maxVelocity. Example: with _maxVelocity 10, setVelocity(14) orders 10.
	/// </summary>
	public void setVelocity(float velocity)
	{
		if (velocity > _maxVelocity)
		{
			velocity = _maxVelocity;
		}
		_newVelocity = velocity;
	}

	/// <summary>
	/// Cuts the ordered speed and the damage ceiling by the same percentage, so repeated cuts
	/// compound. Example: 10 knots cut by 20 percent gives 8, and a further 30 percent gives 5.6;
	/// 100 percent gives 0 for both.
	/// </summary>
	public void decreaseVelocityByPercent(float percent)
	{
		_newVelocity -= _newVelocity * percent / 100f;
		_maxPossibleVelocity -= _maxPossibleVelocity * percent / 100f;
	}

	public float getVelocity()
	{
		return _currentVelocity;
	}

	/// <summary>
	/// Ordered speed, which differs from getVelocity while the ramp in update catches up.
	/// </summary>
	public float getSetVelocity()
	{
		return _newVelocity;
	}

	/// <summary>
	/// Heading in degrees, taken from the transform's world yaw.
	/// </summary>
	public float getAngle()
	{
		return transform.eulerAngles.y;
	}

	public bool isSinking()
	{
		return _isSinking;
	}

	public int getHitsCount()
	{
		return _hitsCount;
	}

	/// <summary>
	/// When a previous game is being loaded, initialize is left to load, so the reset happens
	/// before the saved state is applied rather than after it.
	/// </summary>
	private void Awake()
	{
		if (!GameData._instance._shallLoadPreviousGame)
		{
			initialize();
		}
	}

	/// <summary>
	/// Builds the course extrapolation line, its tick marks and six time labels only when the
	/// preference is on; updateMapIcon repositions them each frame. initialize must already have
	/// run, because the labels clone _circleText and anchor to _tk2dcamera.
	/// </summary>
	private void Start()
	{
		if (Preferences._instance._showMapDriveExtrapolationLines)
		{
			_shipExtrapolationLine = new VectorLine("Ship Extrapolation Line", new List<Vector3>(), 2f, LineType.Continuous);
			_shipExtrapolationLine.SetColor(_lineColor);
			_shipExtrapolationLine.Draw3DAuto();
			_shipExtrapolationMarksLine = new VectorLine("Ship Extrapolation Marks Line", new List<Vector3>(), 2f, LineType.Discrete);
			_shipExtrapolationMarksLine.SetColor(_lineColor);
			_shipExtrapolationMarksLine.Draw3DAuto();
			// Each label is a clone of the hidden _circleText at depth 3.2, colored like the line;
			// Commit applies the text and color changes to the text mesh.
			_shipExtraLine5mTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text5m = _shipExtraLine5mTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine5mTextAnchor = _shipExtraLine5mTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine5mTextAnchor.AnchorCamera = _tk2dcamera;
			text5m.text = "5m";
			text5m.color = _lineColor;
			text5m.Commit();
			_shipExtraLine15mTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text15m = _shipExtraLine15mTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine15mTextAnchor = _shipExtraLine15mTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine15mTextAnchor.AnchorCamera = _tk2dcamera;
			text15m.text = "15m";
			text15m.color = _lineColor;
			text15m.Commit();
			_shipExtraLine30mTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text30m = _shipExtraLine30mTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine30mTextAnchor = _shipExtraLine30mTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine30mTextAnchor.AnchorCamera = _tk2dcamera;
			text30m.text = "30m";
			text30m.color = _lineColor;
			text30m.Commit();
			_shipExtraLine45mTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text45m = _shipExtraLine45mTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine45mTextAnchor = _shipExtraLine45mTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine45mTextAnchor.AnchorCamera = _tk2dcamera;
			text45m.text = "45m";
			text45m.color = _lineColor;
			text45m.Commit();
			_shipExtraLine1hTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text1h = _shipExtraLine1hTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine1hTextAnchor = _shipExtraLine1hTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine1hTextAnchor.AnchorCamera = _tk2dcamera;
			text1h.text = "1h";
			text1h.color = _lineColor;
			text1h.Commit();
			_shipExtraLine2hTextGO = UnityEngine.Object.Instantiate(_circleText, new Vector3(0f, 0f, 3.2f), Quaternion.identity);
			tk2dTextMesh text2h = _shipExtraLine2hTextGO.GetComponent<tk2dTextMesh>();
			_shipExtraLine2hTextAnchor = _shipExtraLine2hTextGO.GetComponent<tk2dCameraAnchor>();
			_shipExtraLine2hTextAnchor.AnchorCamera = _tk2dcamera;
			text2h.text = "2h";
			text2h.color = _lineColor;
			text2h.Commit();
		}
	}

	/// <summary>
	/// Looks up the ships manager, session, weather, state managers, submarine, camera and screen
	/// shaker by object name, so each of these objects must exist in the scene. It then resets
	/// damage, speed, flooding and effect state to those of an undamaged ship, with 10 for both
	/// speed limits and 100 hitpoints.
	/// </summary>
	public void initialize()
	{
		_shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
		// Replaces the inspector reference with a hidden runtime copy loaded from Resources; Start
		// clones this copy.
		_circleText = (UnityEngine.Object.Instantiate(Resources.Load("Detail Map Circle Text", typeof(GameObject))) as GameObject);
		_circleText.GetComponent<Renderer>().enabled = false;
		_session = GameObject.Find("Session").GetComponent<Session>();
		_weather = GameObject.Find("Weather").GetComponent<Weather>();
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_tk2dcamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_screenShaker = GameObject.Find("Map View").GetComponent<ScreenShaker>();
		_propellerSound = (base.GetComponentInChildren<AudioSource>() as AudioSource);
		_hitsCount = 0;
		_smokeOnDeckInst1 = null;
		_fireOnDeckInst2 = null;
		_fireOnDeckInst3 = null;
		_smoke1StartTime = -1f;
		_fire2StartTime = -1f;
		_fire3StartTime = -1f;
		_smoke1Started = false;
		_fire2Started = false;
		_fire3Started = false;
		_rudder = 0f;
		_maxVelocity = 10f;
		_maxPossibleVelocity = _maxVelocity;
		_newVelocity = 0f;
		_currentVelocity = 0f;
		_rudderThrust = -20f;
		_isSinking = false;
		_updatedGameData = false;
		_bowCompartement = 0f;
		_centerCompartement = 0f;
		_tailCompartement = 0f;
		_floodBowCompartement = false;
		_floodCenterCompartement = false;
		_floodTailCompartement = false;
		_zSinkingAngle = 0f;
		_hullHitpoints = 100;
		_maxHullHitPoints = _hullHitpoints;
		_isSubmarine = false;
		_avoidCollisions = false;
		_yValue = -0.1f;
		_removalDepth = -7f;
		_isHuntingSubmarine = false;
		// Child parts are found by path. A missing path leaves the field null, and only _pipe and
		// _propeller1 are null-checked later.
		_pipe = transform.Find("ROOT/schornstein1");
		_bow = transform.Find("ROOT/bug");
		_tail = transform.Find("ROOT/heck");
		_propeller1 = transform.Find("ROOT/schraube1/ijn_freighter_schraube");
		_currentMapZoom = 1f;
		_particlesEnabled = true;
		_lineColor = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);
		_trackPointsColorShips = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);
		_trackLineShips = new VectorLine("Past Line Ships", new List<Vector3>(), 2f, LineType.Points);
		_trackLineShips.SetColor(_trackPointsColorShips);
		_trackLineShips.Draw3DAuto();
		_class = "Ship";
		_updatedLocalPositionAfterMapLeave = true;
		// Places the ship at the waterline from _mapPos, relative to the submarine's map position.
		// Storing that position as the last local position means the first applyMainThrust step
		// adds no jump to _mapPos.
		Vector2 localPosition = Utils.mapToLocalCoordinates(_mapPos, _submarine.getMapPosition());
		transform.position = new Vector3(localPosition.x, _yValue, localPosition.y);
		_lastLocalPosition = new Vector2(transform.position.x, transform.position.z);
		_firstVelocityDecreaseAfterHit = true;
	}

	/// <summary>
	/// Forces a sinking without damage: it stops the ordered speed, floods the tail and sets a
	/// nonzero hit count, so that applyVerticalForce, which skips ships that have not been hit,
	/// starts lowering the hull.
	/// </summary>
	public void sinkShip()
	{
		_newVelocity = 0f;
		_floodTailCompartement = true;
		_isSinking = true;
		_hitsCount = 5;
	}

	public string getClass()
	{
		return _class;
	}

	/// <summary>
	/// Runs after update each frame and resets the effects to world rotation zero, so smoke and
	/// fire stay upright while the parent ship rolls, pitches and turns.
	/// </summary>
	private void LateUpdate()
	{
		if (_smokeOnDeckInst1 != null && _smokeOnDeckSmoke1 != null)
		{
			_smokeOnDeckSmoke1.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		if (_fireOnDeckInst2 != null)
		{
			_fireOnDeckInst2.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		if (_fireOnDeckInst3 != null)
		{
			_fireOnDeckInst3.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Physics motion runs only during the patrol action, outside the log view, and when no game
	/// over has been requested. addBuoyancy runs last and sets the roll; update later in the frame
	/// damps that roll or replaces it with the sinking angle.
	/// </summary>
	private void FixedUpdate()
	{
		StateManager.State currentState = _stateManager.getCurrentState();
		StateManager.State requestedState = _stateManager.getRequestedState();
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		if (viewState == ViewStateManager.State.LogView || currentState != StateManager.State.GAME_PATROL_ACTION || requestedState == StateManager.State.GAME_PATROL_GAME_OVER)
		{
			return;
		}
		applyMainThrust();
		applyVerticalForce();
		addBuoyancy();
	}

	private void Update()
	{
		update();
	}

	/// <summary>
	/// While touching another collider, the Rigidbody is frozen in height and in rotation about X
	/// and Y. Leaving contact clears every constraint on the Rigidbody.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		GetComponent<Rigidbody>().constraints = (RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY);
	}

	private void OnCollisionExit(Collision collision)
	{
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// Per-frame logic, called from Update. It waits while a saved game is still loading, and while
	/// the action is paused it only silences the propeller. Otherwise it ramps speed, runs deck
	/// effects, refreshes map position, icon and particles, levels or tilts the hull, records a
	/// sinking once, keeps the track and steers around nearby ships.
	/// </summary>
	public void update()
	{
		if (GameData._instance._shallLoadPreviousGame && !_session.isLoadingFinished())
		{
			return;
		}

		StateManager.State currentState = _stateManager.getCurrentState();
		StateManager.State requestedState = _stateManager.getRequestedState();
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		if (viewState == ViewStateManager.State.LogView || currentState != StateManager.State.GAME_PATROL_ACTION || requestedState == StateManager.State.GAME_PATROL_GAME_OVER)
		{
			if (_propellerSound.isPlaying)
			{
				_propellerSound.Stop();
			}
			return;
		}
		// Speed moves toward the order by deltaTime times time warp per frame and stops once the
		// integer parts match. Example: current 3.2 and order 5.0 keep rising until current passes
		// 5.0; order 5.6 stops the ramp as soon as current reaches 5.0; current 7.5 with order 5.6
		// falls only to just under 6.
		if ((int)_currentVelocity != (int)_newVelocity)
		{
			float timeWarp = _session.getTimeWarp();
			// A time warp above 4000 counts as 1 here, as it does in applyMainThrust.
			if (timeWarp > 4000.0)
			{
				timeWarp = 1f;
			}
			if (_newVelocity > _currentVelocity)
			{
				_currentVelocity += Time.deltaTime * timeWarp;
			}
			else
			{
				_currentVelocity -= Time.deltaTime * timeWarp;
			}
		}
		// Smoke plays one second after its start time and fires three seconds after theirs, each
		// only once per instance because of the started flags. When an effect's world height drops
		// below -0.1 as the hull goes under, it is stopped and scheduled for destruction 15
		// seconds later.
		if (_smokeOnDeckInst1)
		{
			if (!_smoke1Started && Time.realtimeSinceStartup - _smoke1StartTime > 1f)
			{
				_smoke1Started = true;
				if (_smokeOnDeckSmoke1)
				{
					_smokeOnDeckSmoke1.Play();
				}
			}
			if (_smokeOnDeckInst1.transform.position.y < -0.1f)
			{
				if (_smokeOnDeckSmoke1)
				{
					_smokeOnDeckSmoke1.Stop();
				}
				UnityEngine.Object.Destroy(_smokeOnDeckInst1, 15f);
			}
		}
		if (_fireOnDeckInst2)
		{
			if (!_fire2Started && Time.realtimeSinceStartup - _fire2StartTime > 3f)
			{
				_fire2Started = true;
				if (_fireOnDeckSmoke2Script)
				{
					_fireOnDeckSmoke2Script.play();
				}
			}
			if (_fireOnDeckInst2.transform.position.y < -0.1f)
			{
				if (_fireOnDeckSmoke2Script)
				{
					_fireOnDeckSmoke2Script.stop();
				}
				UnityEngine.Object.Destroy(_fireOnDeckInst2, 15f);
			}
		}
		if (_fireOnDeckInst3)
		{
			if (!_fire3Started && Time.realtimeSinceStartup - _fire3StartTime > 3f)
			{
				_fire3Started = true;
				if (_fireOnDeckSmoke3Script)
				{
					_fireOnDeckSmoke3Script.play();
				}
			}
			if (_fireOnDeckInst3.transform.position.y < -0.1f)
			{
				if (_fireOnDeckSmoke3Script)
				{
					_fireOnDeckSmoke3Script.stop();
				}
				UnityEngine.Object.Destroy(_fireOnDeckInst3, 15f);
			}
		}
		// setRelativePosition must run before updateMapIcon, which places the icon from the
		// _localDetailMapPos it computes.
		setRelativePosition();
		updateMapIcon();
		updateParticles();
		// While no compartment is flooded past 0.15, roll and pitch decay toward level. Angles
		// above 180 are first mapped to negatives, so multiplying shrinks them toward zero from
		// either side. The factor 0.4 to the power deltaTime leaves 40 percent per second at any
		// frame rate: a roll of 10 degrees becomes 4 after one second, and 350 (that is, -10)
		// becomes -4, stored as 356.
		if (_bowCompartement < 0.15f && _centerCompartement < 0.15f && _tailCompartement < 0.15f)
		{
			float roll = transform.localEulerAngles.z;
			if (roll > 180f)
			{
				roll -= 360f;
			}
			float damping = Mathf.Pow(0.4f, Time.deltaTime);
			roll *= damping;
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, roll);
			float pitch = transform.localEulerAngles.x;
			if (pitch > 180f)
			{
				pitch -= 360f;
			}
			pitch *= damping;
			transform.localEulerAngles = new Vector3(pitch, transform.localEulerAngles.y, transform.localEulerAngles.z);
		}
		// Once the tail holds some water, the hull may not rise above the waterline height.
		if (_tailCompartement > 0.1f && transform.position.y > _yValue)
		{
			transform.position = new Vector3(transform.position.x, _yValue, transform.position.z);
		}
		// A sinking ship adds to the statistics once, guarded by _updatedGameData. The per-type
		// tally compares the exact runtime type, so a class derived from one of these types is not
		// counted in it.
		if (_isSinking)
		{
			if (!_updatedGameData)
			{
				if (base.GetType() == typeof(IJNBattleship))
				{
					Globals._sunkBattleships++;
				}
				else if (base.GetType() == typeof(IJNTankerA))
				{
					Globals._sunkTankers++;
				}
				else if (base.GetType() == typeof(IJNDestroyer))
				{
					Globals._sunkDestroyers++;
				}
				else if (base.GetType() == typeof(IJNLightCruiser))
				{
					Globals._sunkLightCruisers++;
				}
				else if (base.GetType() == typeof(IJNCarrier))
				{
					Globals._sunkCarriers++;
				}
				else if (base.GetType() == typeof(IJNGunboat))
				{
					Globals._sunkGunboats++;
				}
				else if (base.GetType() == typeof(IJNTroopTransporter))
				{
					Globals._sunkTroopTransports++;
				}
				else if (base.GetType() == typeof(IJNMediumFreighterA))
				{
					Globals._sunkFreighters++;
				}
				// The sinking goes to the counters for the current difficulty, split into warships
				// and merchants by _isWarShip. Training battles update only the current-attack
				// counters; other battles also add one ship and _tons of tonnage to the last
				// patrol, overall and summary totals. The data is saved right after.
				switch (Preferences._instance._difficulty)
				{
				case Preferences.Difficulty.EASY:
					if (_isWarShip)
					{
						GameData._instance._sunkenWarshipsCurrentAttackEasy++;
						GameData._instance._sunkenWarshipsTonnageCurrentAttackEasy += _tons;
						if (!GameData._instance._isTrainingBattle)
						{
							GameData._instance._sunkenWarshipsLastPatrolEasy++;
							GameData._instance._sunkenWarshipsOverallEasy++;
							GameData._instance._sunkenWarshipsSummaryEasy++;
							GameData._instance._sunkenWarshipsTonnageLastPatrolEasy += _tons;
							GameData._instance._sunkenWarshipsTonnageOverallEasy += _tons;
							GameData._instance._sunkenWarshipsTonnageSummaryEasy += _tons;
						}
						break;
					}
					GameData._instance._sunkenMerchantsCurrentAttackEasy++;
					GameData._instance._sunkenMerchantsTonnageCurrentAttackEasy += _tons;
					if (!GameData._instance._isTrainingBattle)
					{
						GameData._instance._sunkenMerchantsLastPatrolEasy++;
						GameData._instance._sunkenMerchantsOverallEasy++;
						GameData._instance._sunkenMerchantsSummaryEasy++;
						GameData._instance._sunkenMerchantsTonnageLastPatrolEasy += _tons;
						GameData._instance._sunkenMerchantsTonnageOverallEasy += _tons;
						GameData._instance._sunkenMerchantsTonnageSummaryEasy += _tons;
					}
					break;
				case Preferences.Difficulty.MEDIUM:
					if (_isWarShip)
					{
						GameData._instance._sunkenWarshipsCurrentAttackMedium++;
						GameData._instance._sunkenWarshipsTonnageCurrentAttackMedium += _tons;
						if (!GameData._instance._isTrainingBattle)
						{
							GameData._instance._sunkenWarshipsLastPatrolMedium++;
							GameData._instance._sunkenWarshipsOverallMedium++;
							GameData._instance._sunkenWarshipsSummaryMedium++;
							GameData._instance._sunkenWarshipsTonnageLastPatrolMedium += _tons;
							GameData._instance._sunkenWarshipsTonnageOverallMedium += _tons;
							GameData._instance._sunkenWarshipsTonnageSummaryMedium += _tons;
						}
						break;
					}
					GameData._instance._sunkenMerchantsCurrentAttackMedium++;
					GameData._instance._sunkenMerchantsTonnageCurrentAttackMedium += _tons;
					if (!GameData._instance._isTrainingBattle)
					{
						GameData._instance._sunkenMerchantsLastPatrolMedium++;
						GameData._instance._sunkenMerchantsOverallMedium++;
						GameData._instance._sunkenMerchantsSummaryMedium++;
						GameData._instance._sunkenMerchantsTonnageLastPatrolMedium += _tons;
						GameData._instance._sunkenMerchantsTonnageOverallMedium += _tons;
						GameData._instance._sunkenMerchantsTonnageSummaryMedium += _tons;
					}
					break;
				case Preferences.Difficulty.HARD:
					if (_isWarShip)
					{
						GameData._instance._sunkenWarshipsCurrentAttackHard++;
						GameData._instance._sunkenWarshipsTonnageCurrentAttackHard += _tons;
						if (!GameData._instance._isTrainingBattle)
						{
							GameData._instance._sunkenWarshipsLastPatrolHard++;
							GameData._instance._sunkenWarshipsOverallHard++;
							GameData._instance._sunkenWarshipsSummaryHard++;
							GameData._instance._sunkenWarshipsTonnageLastPatrolHard += _tons;
							GameData._instance._sunkenWarshipsTonnageOverallHard += _tons;
							GameData._instance._sunkenWarshipsTonnageSummaryHard += _tons;
						}
						break;
					}
					GameData._instance._sunkenMerchantsCurrentAttackHard++;
					GameData._instance._sunkenMerchantsTonnageCurrentAttackHard += _tons;
					if (!GameData._instance._isTrainingBattle)
					{
						GameData._instance._sunkenMerchantsLastPatrolHard++;
						GameData._instance._sunkenMerchantsOverallHard++;
						GameData._instance._sunkenMerchantsSummaryHard++;
						GameData._instance._sunkenMerchantsTonnageLastPatrolHard += _tons;
						GameData._instance._sunkenMerchantsTonnageOverallHard += _tons;
						GameData._instance._sunkenMerchantsTonnageSummaryHard += _tons;
					}
					break;
				}
				GameData._instance.save();
				_updatedGameData = true;
			}
			// While sinking, the roll built up in applyVerticalForce replaces whatever roll the
			// hull had.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, _zSinkingAngle);
		}
		// Nothing below runs until setMapPosition has created the track list, including collision
		// avoidance and the propeller.
		if (_trackPoints == null)
		{
			return;
		}
		// A new point is stored only after the ship has moved more than 0.05 map units from the
		// last one, and only ten are kept, the oldest being dropped. For an empty list the
		// distance stays 0, so an empty list never gets a point here.
		float trackPointDistance = 0f;
		if (_trackPoints.Count > 0)
		{
			trackPointDistance = Vector2.Distance(_mapPos, (Vector2)_trackPoints[_trackPoints.Count - 1]);
		}
		if (trackPointDistance > 0.05f)
		{
			_trackPoints.Add(_mapPos);
		}
		if (_trackPoints.Count > 10)
		{
			_trackPoints.RemoveAt(0);
		}
		// A result of 0 means no ship to avoid, and the current rudder is then left unchanged.
		if (_avoidCollisions)
		{
			int avoidRudder = avoidCollisionWithOtherShips();
			if (avoidRudder != 0)
			{
				_currentRudder = avoidRudder;
			}
		}
		// The propeller turns 10 degrees per frame when the ordered speed equals _maxVelocity,
		// scaled linearly by the order; an order of 5 out of 10 gives 5 degrees per frame.
		float rps = 10f * _newVelocity / _maxVelocity;
		if (_propeller1 != null)
		{
			_propeller1.Rotate(new Vector3(0f, 0f, rps));
		}
	}
    /// <summary>
    /// Finds the nearest other ship within 500 metres that lies within 70 degrees of this ship's
    /// direction of travel, and returns a rudder value steering away from it, or 0 if there is
    /// none. The ship travels along -forward, so Angle(toOther, forward) near 180 means straight
    /// ahead, and taking 180 from it and the absolute value gives the angle off the heading.
    /// Example: a ship dead ahead gives 180, hence 0; a ship abeam gives 90, hence 90, and is
    /// ignored.
    /// </summary>
    public int avoidCollisionWithOtherShips()
    {
        int returnValue = 0;

        ArrayList shipsList = _shipsManager.getShipsList();
        Ship closestShip = null;
        float closestShipDistance = 10000f;
        for (int i = 0; i < shipsList.Count; i++)
        {
            Ship currentShip = _shipsManager.getShipAtIndex(i);
            if (currentShip == null)
            {
                continue;
            }

            // Ships are told apart by id, so two ships with the same id would skip each other.
            if (currentShip.getId() == getId())
            {
                continue;
            }
            // World units are converted to metres for the 500 metre test; the starting best
            // distance of 10000 is larger than any distance that passes it.
            float distance = Vector3.Distance(transform.position, currentShip.transform.position) * Constants.METER_PER_UNIT;
            if (distance < 500.0f)
            {
                Vector3 toOther = currentShip.transform.position - transform.position;
                float angle = Mathf.Abs(Vector3.Angle(toOther, transform.forward) - 180.0f);
                if (angle < 70.0f && distance < closestShipDistance)
                {
                    closestShipDistance = distance;
                    closestShip = currentShip;
                }
            }
        }
        if (closestShip != null)
        {
            Vector3 toOther = closestShip.transform.position - transform.position;
            // The side comes from Utils.angleDirection, negated. The cast to int truncates toward
            // zero, so only a result of magnitude 1 or more changes the rudder.
            float crossProduct = -Utils.angleDirection(transform.forward, toOther, transform.up);
            returnValue = (int)crossProduct;
        }

        return returnValue;

    }
    /// <summary>
    /// Applies a torpedo hit at world point pos. Outside easy difficulty and training, the ships
    /// manager is told to start zigzagging, and outside training the submarine records its first
    /// torpedo hit. Damage is 80 to 120, because the integer Range excludes 121, and reaching 0
    /// hitpoints starts the sinking. The remaining hull percentage then picks at most one damage
    /// stage, and the hit's local z picks a compartment to flood.
    /// </summary>
    public void setTorpedoHitPosition(Vector3 pos)
	{
		if (Preferences._instance._difficulty != Preferences.Difficulty.EASY && !GameData._instance._isTrainingBattle)
		{
			_shipsManager.startZigZag();
		}
        if (!GameData._instance._isTrainingBattle)
        {
            _submarine.setFirstTorpedoHitFlag();
        }
        // The random generator is reseeded from the session time in milliseconds before each draw.
        UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
		UnityEngine.Random.Range(0f, 0f);
		int damage = UnityEngine.Random.Range(80, 121);
		_hullHitpoints -= damage;
		if (_hullHitpoints <= 0)
		{
			_hullHitpoints = 0;
			_isSinking = true;
		}
		_hitsCount++;
		_hitPosition = transform.InverseTransformPoint(pos);
		// After the first-hit rule, 40 to 70 percent cuts speed by 30 percent on every such hit
		// and adds smoke if there is none, 20 to 40 percent adds the first fire with a 30 percent
		// cut, and below 20 percent adds the second fire and stops the ship. Example: from 100
		// hitpoints, a first hit of 90 leaves 10 percent but takes only the 20 percent first-hit
		// cut, and a second hit then sinks the ship.
		float hullPercent = 100f * _hullHitpoints / _maxHullHitPoints;
		if (_firstVelocityDecreaseAfterHit)
		{
			_firstVelocityDecreaseAfterHit = false;
			decreaseVelocityByPercent(20f);
		}
		else if (hullPercent > 40f && hullPercent < 70f)
		{
			decreaseVelocityByPercent(30f);
			if (_smoke1StartTime < 0f)
			{
				_hitPosition1 = _hitPosition;
				_smokeOnDeckInst1 = UnityEngine.Object.Instantiate(_smokeOnDeck, transform.position, transform.rotation);
				_smokeOnDeckInst1.transform.Translate(new Vector3(_hitPosition.x, 0f, _hitPosition.z));
				_smokeOnDeckInst1.transform.parent = transform;
				_smokeOnDeckSmoke1 = (_smokeOnDeckInst1.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
				_smoke1StartTime = Time.realtimeSinceStartup;
			}
		}
		else if (hullPercent > 20f && hullPercent < 40f)
		{
			if (_fire2StartTime < 0f)
			{
				decreaseVelocityByPercent(30f);
				_hitPosition2 = _hitPosition;
				_fireOnDeckInst2 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
				_fireOnDeckInst2.transform.Translate(new Vector3(_hitPosition.x, 0.8f, _hitPosition.z));
				_fireOnDeckInst2.transform.parent = transform;
				_fireOnDeckSmoke2 = (_fireOnDeckInst2.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
				_fireOnDeckSmoke2Script = (_fireOnDeckInst2.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
				_fire2StartTime = Time.realtimeSinceStartup;
			}
		}
		else if (hullPercent < 20f && _fire3StartTime < 0f)
		{
			decreaseVelocityByPercent(100f);
			_hitPosition3 = _hitPosition;
			_fireOnDeckInst3 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
			_fireOnDeckInst3.transform.Translate(new Vector3(_hitPosition.x, 0.8f, _hitPosition.z));
			_fireOnDeckInst3.transform.parent = transform;
			_fireOnDeckSmoke3 = (_fireOnDeckInst3.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
			_fireOnDeckSmoke3Script = (_fireOnDeckInst3.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
			_fire3StartTime = Time.realtimeSinceStartup;
		}
		// Local z picks the flooded compartment: beyond 0.6 the tail floods and speed drops by
		// another 90 percent, below -0.5 the bow floods, and anything between floods the center.
		// Every torpedo hit floods one of them.
		if (_hitPosition.z > 0.6f)
		{
			decreaseVelocityByPercent(90f);
			_floodTailCompartement = true;
		}
		else if (_hitPosition.z < -0.5f)
		{
			_floodBowCompartement = true;
		}
		else
		{
			_floodCenterCompartement = true;
		}
	}

	/// <summary>
	/// Applies a gunfire hit: 16 to 25 damage, the same zigzag trigger but no torpedo flag on the
	/// submarine, and the same stages as a torpedo. The smoke stage cuts speed only when it creates
	/// the smoke, and compartments flood only in the last stage, chosen by local z, or when
	/// hitpoints reach 0, which floods the center.
	/// </summary>
	public void setBulletHitPosition(Vector3 pos)
	{
		if (Preferences._instance._difficulty != Preferences.Difficulty.EASY && !GameData._instance._isTrainingBattle)
		{
			_shipsManager.startZigZag();
		}
		UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
		UnityEngine.Random.Range(0f, 0f);
		int damage = UnityEngine.Random.Range(16, 26);
		_hullHitpoints -= damage;
		if (_hullHitpoints <= 0)
		{
			_hullHitpoints = 0;
			_isSinking = true;
			_floodCenterCompartement = true;
		}
		_hitsCount++;
		_hitPosition = transform.InverseTransformPoint(pos);
		float hullPercent = 100f * _hullHitpoints / _maxHullHitPoints;
		if (_firstVelocityDecreaseAfterHit)
		{
			_firstVelocityDecreaseAfterHit = false;
			decreaseVelocityByPercent(20f);
		}
		else if (hullPercent > 40f && hullPercent < 70f)
		{
			if (_smoke1StartTime < 0f)
			{
				decreaseVelocityByPercent(30f);
				_hitPosition1 = _hitPosition;
				_smokeOnDeckInst1 = UnityEngine.Object.Instantiate(_smokeOnDeck, transform.position, transform.rotation);
				_smokeOnDeckInst1.transform.Translate(new Vector3(_hitPosition.x, 0f, _hitPosition.z));
				_smokeOnDeckInst1.transform.parent = transform;
				_smokeOnDeckSmoke1 = (_smokeOnDeckInst1.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
				_smoke1StartTime = Time.realtimeSinceStartup;
			}
		}
		else if (hullPercent > 20f && hullPercent < 40f)
		{
			if (_fire2StartTime < 0f)
			{
				decreaseVelocityByPercent(30f);
				_hitPosition2 = _hitPosition;
				_fireOnDeckInst2 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
				_fireOnDeckInst2.transform.Translate(new Vector3(_hitPosition.x, 0.8f, _hitPosition.z));
				_fireOnDeckInst2.transform.parent = transform;
				_fireOnDeckSmoke2 = (_fireOnDeckInst2.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
				_fireOnDeckSmoke2Script = (_fireOnDeckInst2.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
				_fire2StartTime = Time.realtimeSinceStartup;
			}
		}
		else if (hullPercent < 20f && _fire3StartTime < 0f)
		{
			if (_hitPosition.z > 0.6f)
			{
				_floodTailCompartement = true;
			}
			else if (_hitPosition.z < -0.5f)
			{
				_floodBowCompartement = true;
			}
			else
			{
				_floodCenterCompartement = true;
			}
			decreaseVelocityByPercent(100f);
			_hitPosition3 = _hitPosition;
			_fireOnDeckInst3 = UnityEngine.Object.Instantiate(_fireOnDeck, transform.position, transform.rotation);
			_fireOnDeckInst3.transform.Translate(new Vector3(_hitPosition.x, 0.8f, _hitPosition.z));
			_fireOnDeckInst3.transform.parent = transform;
			_fireOnDeckSmoke3 = (_fireOnDeckInst3.GetComponentInChildren<ParticleSystem>() as ParticleSystem);
			_fireOnDeckSmoke3Script = (_fireOnDeckInst3.GetComponent<MirzaBeig.ParticleSystems.ParticleSystems>() as MirzaBeig.ParticleSystems.ParticleSystems);
			_fire3StartTime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// The id lets avoidCollisionWithOtherShips skip this ship when it walks the ship list.
	/// </summary>
	public void setId(int id)
	{
		_id = id;
	}

	public int getId()
	{
		return _id;
	}

	/// <summary>
	/// Scale factor for detail map offsets, icon placement, ticks and the track in updateMapIcon.
	/// </summary>
	public void setMapZoom(float zoom)
	{
		_currentMapZoom = zoom;
	}

	/// <summary>
	/// updateMapIcon sets these renderers again on every update, so this setting lasts only until
	/// then.
	/// </summary>
	public void setMapVisibility(bool visible)
	{
		_mapIconPosition.GetComponent<Renderer>().enabled = visible;
		_mapIconCourse.GetComponent<Renderer>().enabled = visible;
	}

	/// <summary>
	/// Moves the ship to a map position. The last known position and heading follow, the world
	/// position comes from the submarine's map and local positions at the waterline, and the track
	/// restarts with this single point. Resetting _lastLocalPosition keeps applyMainThrust from
	/// adding the jump to _mapPos.
	/// </summary>
	public void setMapPosition(Vector2 pos)
	{
		_mapPos = pos;
		_lastKnownMapPos = _mapPos;
		_lastKnownHeading = transform.eulerAngles.y;
		Vector2 localPosition = Utils.mapToLocalCoordinates(_mapPos, _submarine.getMapPosition()) + _submarine.getLocalPositionXY();
		transform.position = new Vector3(localPosition.x, _yValue, localPosition.y);
		_lastLocalPosition = new Vector2(transform.position.x, transform.position.z);
		if (_trackPoints == null)
		{
			_trackPoints = new ArrayList();
		}
		_trackPoints.Clear();
		_trackPoints.Add(_mapPos);
	}

	public Vector2 getMapPosition()
	{
		return _mapPos;
	}

	public ArrayList getTrackPoints()
	{
		return _trackPoints;
	}

	public Vector2 getLocalDetailMapPosition()
	{
		return _localDetailMapPos;
	}

	/// <summary>
	/// True once the hull is below _removalDepth, which is -7 unless load restores another value.
	/// </summary>
	public bool hasSunk()
	{
		return transform.position.y < _removalDepth;
	}

	/// <summary>
	/// Decides whether the submarine is detected at the given distance, which is compared directly
	/// with the Constants ranges. angleOffBow is |Angle - 180|, from 0 to 180, and the aspect
	/// factor grows from 1 when the line to the ship is at 90 degrees to the submarine's forward
	/// axis to 3 when it lies along that axis. Each branch scales its base range by a random 0.9 to
	/// 1.1 and a difficulty factor of 0.75, 1 or 1.5. Example: an angle of 45 gives an aspect of 2,
	/// and with a random factor of 1.0 on hard the range is three times the base.
	/// </summary>
	protected bool isSubmarineInDetectionRange(Vector3 subPos, Vector3 shipPos, int distance)
	{
		bool result = false;
		Vector3 toShip = shipPos - subPos;
		Vector3 forward = _submarine.transform.forward;
		float angleOffBow = Mathf.Abs(Vector3.Angle(toShip, forward) - 180f);
		float aspectFactor = 1f + 2f * Mathf.Abs(angleOffBow - 90f) / 90f;
		Weather.Visibility visibility = _weather.getVisibility();
		// With the bridge under water, periscope view uses the periscope range for the current
		// visibility with no aspect factor. Other submerged views use a fixed base of 585 with the
		// aspect factor and detect only after the submarine has recorded a torpedo hit. On the
		// surface, the end-on range for the visibility is scaled by the aspect factor.
		if (_submarine.isBridgeUnderWater())
		{
			ViewStateManager.State currentState = _viewStateManager.getCurrentState();
			if (currentState == ViewStateManager.State.PeriscopeView)
			{
				float periscopeRange = 0f;
				// A visibility matching none of the four cases leaves the range at 0, so the check
				// returns false.
				switch (visibility)
				{
				case Weather.Visibility.poor:
					periscopeRange = Constants.VIS_POOR_PERISCOPE;
					break;
				case Weather.Visibility.fair:
					periscopeRange = Constants.VIS_FAIR_PERISCOPE;
					break;
				case Weather.Visibility.good:
					periscopeRange = Constants.VIS_GOOD_PERISCOPE;
					break;
				case Weather.Visibility.superb:
					periscopeRange = Constants.VIS_SUPERB_PERISCOPE;
					break;
				}
				UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
				UnityEngine.Random.Range(0f, 0f);
				float randomFactor = UnityEngine.Random.Range(0.9f, 1.1f);
				float difficultyFactor = 1f;
				switch (Preferences._instance._difficulty)
				{
				case Preferences.Difficulty.EASY:
					difficultyFactor = 0.75f;
					break;
				case Preferences.Difficulty.MEDIUM:
					difficultyFactor = 1f;
					break;
				case Preferences.Difficulty.HARD:
					difficultyFactor = 1.5f;
					break;
				}
				if (distance < periscopeRange * randomFactor * difficultyFactor)
				{
					result = true;
				}
			}
			else
			{
				UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
				UnityEngine.Random.Range(0f, 0f);
				float randomFactor = UnityEngine.Random.Range(0.9f, 1.1f);
				float difficultyFactor = 1f;
				switch (Preferences._instance._difficulty)
				{
				case Preferences.Difficulty.EASY:
					difficultyFactor = 0.75f;
					break;
				case Preferences.Difficulty.MEDIUM:
					difficultyFactor = 1f;
					break;
				case Preferences.Difficulty.HARD:
					difficultyFactor = 1.5f;
					break;
				}
				if (distance < 585f * aspectFactor * randomFactor * difficultyFactor && _submarine.hasFirstTorpedoHit())
				{
					result = true;
				}
			}
		}
		else
		{
			float sightRange = 0f;
			switch (visibility)
			{
			case Weather.Visibility.poor:
				sightRange = Constants.VIS_POOR_END_ON * aspectFactor;
				break;
			case Weather.Visibility.fair:
				sightRange = Constants.VIS_FAIR_END_ON * aspectFactor;
				break;
			case Weather.Visibility.good:
				sightRange = Constants.VIS_GOOD_END_ON * aspectFactor;
				break;
			case Weather.Visibility.superb:
				sightRange = Constants.VIS_SUPERB_END_ON * aspectFactor;
				break;
			}
			UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000f));
			UnityEngine.Random.Range(0f, 0f);
			float randomFactor = UnityEngine.Random.Range(0.9f, 1.1f);
			float difficultyFactor = 1f;
			switch (Preferences._instance._difficulty)
			{
			case Preferences.Difficulty.EASY:
				difficultyFactor = 0.75f;
				break;
			case Preferences.Difficulty.MEDIUM:
				difficultyFactor = 1f;
				break;
			case Preferences.Difficulty.HARD:
				difficultyFactor = 1.5f;
				break;
			}
			if (distance < sightRange * randomFactor * difficultyFactor)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Redraws the ship's detail map presentation every frame. Everything is hidden first, so
	/// nothing shows for a sinking ship or outside the map view with the detail map open. Within
	/// the submarine's visibility distance, or 1000 when it is submerged, the icon is solid and the
	/// last known position and heading are refreshed; beyond it the icon is half transparent with a
	/// lost sprite and no course arrow. All placement adds the screen shake offset and scales by
	/// the map zoom.
	/// </summary>
	protected void updateMapIcon()
	{
		if (Preferences._instance._showMapDriveExtrapolationLines)
		{
			_shipExtrapolationLine.points3.Clear();
			_shipExtrapolationMarksLine.points3.Clear();
			_shipExtraLine5mTextGO.GetComponent<Renderer>().enabled = false;
			_shipExtraLine15mTextGO.GetComponent<Renderer>().enabled = false;
			_shipExtraLine30mTextGO.GetComponent<Renderer>().enabled = false;
			_shipExtraLine45mTextGO.GetComponent<Renderer>().enabled = false;
			_shipExtraLine1hTextGO.GetComponent<Renderer>().enabled = false;
			_shipExtraLine2hTextGO.GetComponent<Renderer>().enabled = false;
		}
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		_mapIconCourse.GetComponent<Renderer>().enabled = false;
		_trackLineShips.active = false;
		if (isSinking())
		{
			return;
		}
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		bool isMapView = currentState == ViewStateManager.State.MapView;
		bool isInDetailMap = _submarine.isInDetailMap();
		if (isMapView && isInDetailMap)
		{
			float dX = _screenShaker.getDX();
			float dY = _screenShaker.getDY();
			_mapIconPosition.GetComponent<Renderer>().enabled = true;
			_trackLineShips.active = true;
			float visibilityDistance = _submarine.getCurrentVisibilityDistance();
			if (_submarine.isUnderWater())
			{
				visibilityDistance = 1000f;
			}
			// The map distance is converted to yards so it can be compared with the visibility
			// distance.
			float distance = Constants.MAP_YARD_PER_PIXEL * Vector2.Distance(_submarine.getMapPosition(), _mapPos);
			if (distance < visibilityDistance)
			{
				_lastKnownMapPos = _mapPos;
				_lastKnownHeading = transform.eulerAngles.y;
			}
			if (_currentVelocity > 1f)
			{
				_mapIconCourse.GetComponent<Renderer>().enabled = true;
				// The time labels need a speed above 1 knot and the ship within visibility.
				if (Preferences._instance._showMapDriveExtrapolationLines && distance < visibilityDistance)
				{
					_shipExtraLine5mTextGO.GetComponent<Renderer>().enabled = true;
					_shipExtraLine15mTextGO.GetComponent<Renderer>().enabled = true;
					_shipExtraLine30mTextGO.GetComponent<Renderer>().enabled = true;
					_shipExtraLine45mTextGO.GetComponent<Renderer>().enabled = true;
					_shipExtraLine1hTextGO.GetComponent<Renderer>().enabled = true;
					_shipExtraLine2hTextGO.GetComponent<Renderer>().enabled = true;
				}
			}
			if (distance > visibilityDistance)
			{
				Color color = _mapIconPositionSprite.color;
				color.a = 0.5f;
				_mapIconPositionSprite.color = color;
				color = _mapIconCourseSprite.color;
				color.a = 0.5f;
				_mapIconCourseSprite.color = color;
				if (_isSubmarine)
				{
					_mapIconPositionSprite.SetSprite("enemy_submarine_lost_icon");
				}
				else if (_isWarShip)
				{
					_mapIconPositionSprite.SetSprite("enemy_warship_lost_icon");
				}
				else
				{
					_mapIconPositionSprite.SetSprite("enemy_ship_lost_icon");
				}
				_mapIconCourse.GetComponent<Renderer>().enabled = false;
			}
			else
			{
				Color color2 = _mapIconPositionSprite.color;
				color2.a = 1f;
				_mapIconPositionSprite.color = color2;
				color2 = _mapIconCourseSprite.color;
				color2.a = 1f;
				_mapIconCourseSprite.color = color2;
				if (_isSubmarine)
				{
					_mapIconPositionSprite.SetSprite("enemy_submarine_icon");
				}
				else if (_isWarShip)
				{
					_mapIconPositionSprite.SetSprite("enemy_warship_icon");
				}
				else
				{
					_mapIconPositionSprite.SetSprite("enemy_ship_icon");
				}
				_mapIconCourse.GetComponent<Renderer>().enabled = true;
			}
			// Both icons share one anchored offset: the zoomed detail map position plus the shake.
			tk2dSprite positionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
			tk2dCameraAnchor positionAnchor = positionSprite.GetComponent<tk2dCameraAnchor>();
			positionAnchor.AnchorCamera = _tk2dcamera;
			positionAnchor.AnchorOffsetPixels = _currentMapZoom * _localDetailMapPos + new Vector2(dX, dY);
			tk2dSprite courseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
			tk2dCameraAnchor courseAnchor = courseSprite.GetComponent<tk2dCameraAnchor>();
			courseAnchor.AnchorCamera = _tk2dcamera;
			courseAnchor.AnchorOffsetPixels = _currentMapZoom * _localDetailMapPos + new Vector2(dX, dY);
			// The arrow is rotated by 180 minus the last known heading, and the course direction
			// in map space is (-sin h, -cos h). Each of the 25 extrapolation points lies one step
			// further along it, a step being the speed converted to km/h, then to map pixels, and
			// divided by 4.
			courseSprite.transform.eulerAngles = new Vector3(0f, 0f, 180f - _lastKnownHeading);
			Vector2 direction = new Vector2(-Mathf.Sin(_lastKnownHeading * Mathf.Deg2Rad), -Mathf.Cos(_lastKnownHeading * Mathf.Deg2Rad));
			Vector2 step = direction * _currentVelocity * Constants.KNOTS_TO_KMH / Constants.MAP_KM_PER_PIXEL / 4f;
			// Ticks lie at right angles to the current heading, since h - 270 equals h + 90 and
			// turns the direction a quarter turn. direction is the tick half-length in screen
			// pixels (10 reference pixels times zoom, scaled by Screen.height over SCREEN_Y), and
			// tick removes that screen scaling so it can be used in anchor offsets.
			float tickAngle = base.transform.eulerAngles.y - 270f;
			direction = 10f * _currentMapZoom * new Vector2(-Mathf.Sin(tickAngle * Mathf.Deg2Rad), -Mathf.Cos(tickAngle * Mathf.Deg2Rad)) * Screen.height / Constants.SCREEN_Y;
			Vector2 tick = direction / (Screen.height / Constants.SCREEN_Y);
			if (Preferences._instance._showMapDriveExtrapolationLines)
			{
				if (_currentVelocity > 1f && distance < visibilityDistance)
				{
					// Points 1, 3, 6, 9, 12 and 24 get full-length ticks and carry the 5m, 15m,
					// 30m, 45m, 1h and 2h labels, placed two tick lengths to one side; the other
					// points get half-length ticks and point 0 gets none. Detail map offsets are
					// scaled from the reference height SCREEN_Y to the real screen height and
					// placed around the screen centre at depth 3.25.
					for (int i = 0; i < 25; i++)
					{
						Vector2 mapOffset = i * step;
						Vector2 detailPos = _currentMapZoom * (_localDetailMapPos + Utils.mapToDetailMapCoordinates(mapOffset, Vector2.zero));
						float dx = detailPos.x * Screen.height / Constants.SCREEN_Y;
						float dy = detailPos.y * Screen.height / Constants.SCREEN_Y;
						_shipExtrapolationLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + dx, Screen.height / 2f + dy, 3.25f)));
						if (i > 0)
						{
							if (i == 1 || i == 3 || i == 6 || i == 9 || i == 12 || i == 24)
							{
								_shipExtrapolationMarksLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + dx - direction.x, Screen.height / 2f + dy - direction.y, 3.25f)));
								_shipExtrapolationMarksLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + dx + direction.x, Screen.height / 2f + dy + direction.y, 3.25f)));
							}
							else
							{
								_shipExtrapolationMarksLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + dx - direction.x / 2f, Screen.height / 2f + dy - direction.y / 2f, 3.25f)));
								_shipExtrapolationMarksLine.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + dx + direction.x / 2f, Screen.height / 2f + dy + direction.y / 2f, 3.25f)));
							}
						}
						switch (i)
						{
						case 1:
							_shipExtraLine5mTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						case 3:
							_shipExtraLine15mTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						case 6:
							_shipExtraLine30mTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						case 9:
							_shipExtraLine45mTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						case 12:
							_shipExtraLine1hTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						case 24:
							_shipExtraLine2hTextAnchor.AnchorOffsetPixels = new Vector2(detailPos.x - 2f * tick.x, detailPos.y - 2f * tick.y);
							continue;
						}
					}
				}
				_shipExtrapolationLine.SetColor(_lineColor);
				_shipExtrapolationMarksLine.SetColor(_lineColor);
			}
			// Track points are drawn only within visibility. Each one is placed relative to the
			// current map position, shifted by the icon's detail map offset, scaled to pixels and
			// moved by the shake, and it is dropped if it lands off screen.
			_trackLineShips.points3.Clear();
            if (distance < visibilityDistance)
            {
                for (int j = 0; j < _trackPoints.Count; j++)
                {
                    Vector2 trackPoint = (Vector2)_trackPoints[j];
                    Vector2 trackOffset = _currentMapZoom * Utils.mapToDetailMapCoordinates(trackPoint, _mapPos);
                    float x = trackOffset.x;
                    float y = trackOffset.y;
                    Vector2 screenOffset = _currentMapZoom * _localDetailMapPos;
                    screenOffset.x = (screenOffset.x + x) * Screen.height / Constants.SCREEN_Y;
                    screenOffset.y = (screenOffset.y + y) * Screen.height / Constants.SCREEN_Y;
                    Vector3 screenPoint = new Vector3(Screen.width / 2f + screenOffset.x + dX, Screen.height / 2f + screenOffset.y + dY, 3.25f);
                    if (screenPoint.x >= 0f && screenPoint.x <= Screen.width && screenPoint.y >= 0f && screenPoint.y <= Screen.height)
                    {
                        _trackLineShips.points3.Add(_tk2dcamera.ScreenToWorldPoint(screenPoint));
                    }
                }
            }
            _trackLineShips.SetColor(_trackPointsColorShips);
		}
	}

	/// <summary>
	/// Sets the waterline to 0 and pins the hull and both wake pivots to it while no compartment is
	/// above 0.15. In the detail map view it also recomputes the icon position from the last known
	/// map position relative to the submarine.
	/// </summary>
	protected void setRelativePosition()
	{
		_yValue = 0f;
		if (_bowCompartement < 0.15f && _centerCompartement < 0.15f && _tailCompartement < 0.15f)
		{
			transform.position = new Vector3(transform.position.x, _yValue, transform.position.z);
			_bowPivot.position = new Vector3(_bowPivot.position.x, _yValue, _bowPivot.position.z);
			_tailPivot.position = new Vector3(_tailPivot.position.x, _yValue, _tailPivot.position.z);
		}
		Vector2 mapPosition = _submarine.getMapPosition();
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		bool isMapView = currentState == ViewStateManager.State.MapView;
		bool isInDetailMap = _submarine.isInDetailMap();
		if (isMapView && isInDetailMap)
		{
			_localDetailMapPos = Utils.mapToDetailMapCoordinates(_lastKnownMapPos, mapPosition);
		}
	}

	/// <summary>
	/// Shifts every stored track point by a local displacement converted to map units relative to
	/// the submarine's map position; the list must already exist.
	/// </summary>
	public void relocateTrackPoints(float dx, float dz)
	{
		for (int i = 0; i < _trackPoints.Count; i++)
		{
			Vector2 trackPoint = (Vector2)_trackPoints[i];
			Vector2 value = trackPoint + Utils.localToMapCoordinates(new Vector2(dx, dz), _submarine.getMapPosition());
			_trackPoints[i] = value;
		}
	}

	/// <summary>
	/// Moves the ship in the world and shifts _lastLocalPosition by the same amount, so
	/// applyMainThrust sees no displacement from the move and _mapPos stays unchanged.
	/// </summary>
	public void relocatePosition(float dx, float dz)
	{
		transform.position = new Vector3(transform.position.x + dx, transform.position.y, transform.position.z + dz);
		_lastLocalPosition = new Vector2(_lastLocalPosition.x + dx, _lastLocalPosition.y + dz);
	}

	/// <summary>
	/// Each physics step sets the Rigidbody velocity along the ship's -forward axis from the
	/// current speed and time warp, adds the XZ displacement since the previous step to _mapPos,
	/// and then yaws the hull by the rudder.
	/// </summary>
	protected void applyMainThrust()
	{
		float timeWarp = _session.getTimeWarp();
		if (timeWarp > 4000.0)
		{
			timeWarp = 1f;
		}
		GetComponent<Rigidbody>().velocity = transform.TransformDirection(-Vector3.forward * _currentVelocity * timeWarp * Constants.KNOTS_TO_UNIT_PER_SECOND);
		Vector2 localStep = new Vector2(transform.position.x, transform.position.z) - _lastLocalPosition;
		_lastLocalPosition = new Vector2(transform.position.x, transform.position.z);
		_mapPos += Utils.localToMapCoordinates(localStep, Vector2.zero);
		// The turn rate scales with speed over 25 knots but never falls below a quarter, so a
		// stopped ship can still turn. Example: at 10 knots the factor is 0.4, and with rudder 1,
		// warp 1 and a 0.02 s step the hull yaws -0.024 degrees. Inside FixedUpdate,
		// Time.deltaTime returns the fixed step.
		float turnFactor = _currentVelocity / 25f;
		if (turnFactor < 0.25f)
		{
			turnFactor = 0.25f;
		}
		transform.Rotate(0f, -3f * _currentRudder * turnFactor * timeWarp * Time.deltaTime, 0f);
	}

	/// <summary>
	/// Advances flooding and sinking each physics step, but only once the ship has been hit. Each
	/// flagged compartment gains 0.0005 times the time warp per step. While afloat, levels are
	/// capped at 0.25, the hull is pinned to the waterline and pitch is held within ±2 degrees, so
	/// the 0.5 thresholds that stop the ship and spread water to the center are reached only once
	/// it is sinking.
	/// </summary>
	protected void applyVerticalForce()
	{
		if (_hitsCount == 0)
		{
			return;
		}
		float timeWarp = _session.getTimeWarp();
		// The bow and tail push down at their end with 20 times their level. Sinking ships over
		// 15000 tons, and submarines, are held within ±7 degrees of pitch and lose the push once
		// pitch reaches 6.5; lighter sinking ships are pushed with no pitch limit.
		if (_floodBowCompartement)
		{
			_bowCompartement += 0.0005f * timeWarp;
			if (_bowCompartement > 0.5f)
			{
				_newVelocity = 0f;
				if (_bowCompartement > 1f)
				{
					_bowCompartement = 1f;
				}
				_floodCenterCompartement = true;
			}
			Vector3 force = Vector3.zero;
			if (!_isSinking)
			{
				if (_bowCompartement > 0.25f)
				{
					_bowCompartement = 0.25f;
				}
				force = _bowCompartement * 20f * Vector3.down;
				transform.position = new Vector3(transform.position.x, _yValue, transform.position.z);
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (pitch > 2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			else if (_isSinking && (_tons > 15000 || _isSubmarine))
			{
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (Mathf.Abs(pitch) < 6.5f)
				{
					force = _bowCompartement * 20f * Vector3.down;
				}
				if (pitch > 7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			else if (_isSinking)
			{
				force = _bowCompartement * 20f * Vector3.down;
			}
			GetComponent<Rigidbody>().AddForceAtPosition(force, _bow.position);
		}
		// The center applies no force. It lowers the hull by 0.01 times its level per second of
		// warped time, and stops the ship once it is full.
		if (_floodCenterCompartement)
		{
			_centerCompartement += 0.0005f * timeWarp;
			if (_centerCompartement > 1f)
			{
				_newVelocity = 0f;
				_centerCompartement = 1f;
			}
			if (!_isSinking)
			{
				if (_centerCompartement > 0.25f)
				{
					_centerCompartement = 0.25f;
				}
				transform.position = new Vector3(transform.position.x, _yValue, transform.position.z);
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (pitch > 2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			else if (_tons > 15000 || _isSubmarine)
			{
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (pitch > 7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			transform.position = new Vector3(transform.position.x, transform.position.y - 0.01f * _centerCompartement * Time.deltaTime * timeWarp, transform.position.z);
		}
		if (_floodTailCompartement)
		{
			_tailCompartement += 0.0005f * timeWarp;
			if (_tailCompartement > 0.5f)
			{
				_newVelocity = 0f;
				if (_tailCompartement > 1f)
				{
					_tailCompartement = 1f;
				}
				_floodCenterCompartement = true;
			}
			Vector3 force = Vector3.zero;
			if (!_isSinking)
			{
				if (_tailCompartement > 0.25f)
				{
					_tailCompartement = 0.25f;
				}
				force = _tailCompartement * 20f * Vector3.down;
				transform.position = new Vector3(transform.position.x, _yValue, transform.position.z);
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (pitch > 2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -2f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-2f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			else if (_isSinking && (_tons > 15000 || _isSubmarine))
			{
				float pitch = transform.rotation.eulerAngles.x;
				if (pitch > 180f)
				{
					pitch -= 360f;
				}
				if (Mathf.Abs(pitch) < 6.5f)
				{
					force = _tailCompartement * 20f * Vector3.down;
				}
				if (pitch > 7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
				else if (pitch < -7f)
				{
					transform.rotation = Quaternion.Euler(new Vector3(-7f, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				}
			}
			else if (_isSinking)
			{
				force = _tailCompartement * 20f * Vector3.down;
			}
			GetComponent<Rigidbody>().AddForceAtPosition(force, _tail.position);
		}
		// While sinking, the ship is stopped and rolls away from the hit side at 0.02 degrees
		// times the warp per step, positive for a negative local x, up to ±30 degrees. It also
		// drops 0.1 units per warped second. Example: at warp 1, the descent alone takes a hull
		// from height 0 to the default removal depth of -7 in about 70 seconds.
		if (!_isSinking)
		{
			_zSinkingAngle = 0f;
		}
		else
		{
			_newVelocity = 0f;
			if (_hitPosition.x < 0f)
			{
				_zSinkingAngle += 0.02f * timeWarp;
			}
			else
			{
				_zSinkingAngle -= 0.02f * timeWarp;
			}
		}
		_zSinkingAngle = Mathf.Clamp(_zSinkingAngle, -30f, 30f);
		if (_isSinking)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y - 0.1f * Time.deltaTime * timeWarp, transform.position.z);
		}
	}

	protected void computeRudderForce()
	{
		float rudderDifference = _rudder - _currentRudder;
		_currentRudder += rudderDifference * Time.deltaTime / 2f;
	}

	/// <summary>
	/// Sets a gentle roll of ±2 degrees that follows a sine of real time, one cycle about every 6.3
	/// seconds; update damps it while the hull is dry and replaces it with the sinking angle while
	/// sinking.
	/// </summary>
	protected void addBuoyancy()
	{
		float roll = 2f * Mathf.Sin(Time.realtimeSinceStartup);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, roll);
	}

	/// <summary>
	/// Turns wake, funnel and deck effects off when the map view is entered and back on when it is
	/// left, each change happening once because of _particlesEnabled. Outside the map view it tunes
	/// the wake every frame from speed and ambient light.
	/// </summary>
	protected void updateParticles()
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		bool isMapView = currentState == ViewStateManager.State.MapView;
		if (isMapView)
		{
			if (_particlesEnabled)
			{
				_bowPivot.gameObject.SetActive(false);
				_tailPivot.gameObject.SetActive(false);
				_foamPivot.gameObject.SetActive(false);
				if (_pipe != null)
				{
					_pipe.gameObject.SetActive(false);
				}
				if (_smokeOnDeckInst1 != null)
				{
					if (_smokeOnDeckSmoke1)
					{
						_smokeOnDeckSmoke1.Stop();
					}
					_smokeOnDeckInst1.SetActive(false);
				}
				if (_fireOnDeckInst2 != null)
				{
					if (_fireOnDeckSmoke2Script)
					{
						_fireOnDeckSmoke2Script.stop();
					}
					_fireOnDeckInst2.SetActive(false);
				}
				if (_fireOnDeckInst3 != null)
				{
					if (_fireOnDeckSmoke3Script)
					{
						_fireOnDeckSmoke3Script.stop();
					}
					_fireOnDeckInst3.SetActive(false);
				}
				_particlesEnabled = false;
			}
			return;
		}
		if (!_particlesEnabled)
		{
			_bowPivot.gameObject.SetActive(true);
			_tailPivot.gameObject.SetActive(true);
			_foamPivot.gameObject.SetActive(true);
			if (_pipe != null)
			{
				_pipe.gameObject.SetActive(true);
			}
			if (_smokeOnDeckInst1 != null)
			{
				_smokeOnDeckInst1.SetActive(true);
				if (_smokeOnDeckSmoke1)
				{
					_smokeOnDeckSmoke1.Play();
				}
			}
			if (_fireOnDeckInst2 != null)
			{
				_fireOnDeckInst2.SetActive(true);
				if (_fireOnDeckSmoke2Script)
				{
					_fireOnDeckSmoke2Script.play();
				}
			}
			if (_fireOnDeckInst3 != null)
			{
				_fireOnDeckInst3.SetActive(true);
				if (_fireOnDeckSmoke3Script)
				{
					_fireOnDeckSmoke3Script.play();
				}
			}
			_particlesEnabled = true;
		}
		if (_pipeSmoke != null)
		{
			_pipeSmoke.transform.eulerAngles = new Vector3(0f, _pipeSmoke.transform.eulerAngles.y, 0f);
		}
		// The ship moves along local -z, so forward speed is the negated local z velocity. A
		// negative value means it is going astern, which hides the bow and tail waves.
		float forwardVelocity = -base.transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).z;
		// The blue channel of the ambient light, clamped to 0.25 to 1, dims every wake alpha in
		// darker light.
		float brightness = RenderSettings.ambientLight.b;
		brightness = Mathf.Clamp(brightness, 0.25f, 1f);
		// Example at 6 knots: speedFactor is 0.6 and bowWaveSpeed is 0.4 / 4 = 0.1, so the bow
		// waves start at 0.05 and their trails get alpha 0.6 times brightness.
		float speedFactor = getVelocity() / 10f;
		float bowWaveSpeed = getVelocity() / 15f;
		speedFactor = Mathf.Clamp(speedFactor, 0f, 1f);
		bowWaveSpeed = Mathf.Clamp(bowWaveSpeed, 0.1f, 1f) / 4f;
		float bowWaveAlpha = speedFactor * brightness;
		float tailWaveAlpha = Mathf.Abs(_currentVelocity / _maxVelocity);
		tailWaveAlpha = Mathf.Clamp(tailWaveAlpha, 0f, 1f) * brightness;
		float foamAlpha = 1f * brightness;
		float bubblesTrailAlpha = 0f;
		// Bubble speed is the speed ratio limited to ±0.2 and pushed 0.1 further from zero, so its
		// size is always 0.1 to 0.3. Example: a ratio of 0.5 gives 0.3 and a ratio of 0 gives 0.1.
		float bubblesSpeed = Mathf.Clamp(_currentVelocity / _maxVelocity, -0.2f, 0.2f);
		if (bubblesSpeed < 0f)
		{
			bubblesSpeed = Mathf.Clamp(bubblesSpeed - 0.1f, -0.3f, -0.1f);
		}
		else
		{
			bubblesSpeed = Mathf.Clamp(bubblesSpeed + 0.1f, 0.1f, 0.3f);
		}
		// Funnel smoke stops once the funnel is below water or the hull has less than 40 percent
		// left.
		if (_pipe != null)
		{
			float hullPercent = 100f * _hullHitpoints / _maxHullHitPoints;
			if (_pipe.position.y < 0f || hullPercent < 40f)
			{
				_pipeSmoke.Stop();
			}
		}
		if (forwardVelocity < 0f)
		{
			bowWaveAlpha = 0f;
			tailWaveAlpha = 0f;
		}
		_leftBugWave.startSpeed = bowWaveSpeed / 2f;
		_leftBugWaveTrail.startSpeed = bowWaveSpeed / 2f;
		_leftBugWaveTrail.startColor = new Color(1f, 1f, 1f, bowWaveAlpha);
		_rightBugWave.startSpeed = bowWaveSpeed / 2f;
		_rightBugWaveTrail.startSpeed = bowWaveSpeed / 2f;
		_rightBugWaveTrail.startColor = new Color(1f, 1f, 1f, bowWaveAlpha);
		_tailWave.startColor = new Color(1f, 1f, 1f, tailWaveAlpha);
		// Once any compartment is more than half full, the bow, tail and foam systems are stopped
		// instead of tinted.
		if (_bowCompartement > 0.5f || _centerCompartement > 0.5f || _tailCompartement > 0.5f)
		{
			if (_leftBugWave.isPlaying)
			{
				_leftBugWave.Stop();
			}
			if (_rightBugWave.isPlaying)
			{
				_rightBugWave.Stop();
			}
			if (_tailWave.isPlaying)
			{
				_tailWave.Stop();
			}
			if (_foam.isPlaying)
			{
				_foam.Stop();
			}
		}
		else
		{
			_foam.startColor = new Color(1f, 1f, 1f, foamAlpha);
		}
		if (_bubbles != null)
		{
			_bubbles.startSpeed = bubblesSpeed;
			_bubblesTrail.startColor = new Color(1f, 1f, 1f, bubblesTrailAlpha);
		}
	}
}
