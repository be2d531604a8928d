/*
 * Holds the player's career record and a snapshot of the running patrol in one Unity component
 * that outlives scene changes, and moves that snapshot to and from binary files under
 * Application.persistentDataPath. Awake makes the first instance the shared _instance and removes
 * any later copy, so the public fields are reached through that one object. save() copies every
 * persisted field into a PlayerData object written as player.dat, then writes each GameDataShip in
 * _ships as its own shipN.dat, with vectors split into floats. load() reverses both steps, reading
 * through SaveDataBinder, and after any read failure deletes the files and writes fresh ones from
 * the fields currently in memory.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// State lives in plain public fields that load and save copy one by one, by name. A new value only
/// survives a restart if it gets a matching field in PlayerData (or ShipsData) and an assignment in
/// both copy blocks below.
/// </summary>
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run. No code in this class clears it, and every later instance
	/// compares itself against it to decide whether to destroy itself.
	/// </summary>
	public static GameData _instance;
	
	#region Userdata Persistence
	// User
	public int _sunkenMerchantsTonnageSummaryEasy;
	/// <summary>
	/// Each difficulty has eight merchant fields and eight warship fields. For each of Summary,
	/// Overall, LastPatrol and CurrentAttack there is a tonnage and a count. load and save copy
	/// every one of them as stored, and nothing in this class adds them together or moves values
	/// between the buckets.
	/// </summary>
	public int _sunkenMerchantsTonnageOverallEasy;
	public int _sunkenMerchantsTonnageLastPatrolEasy;
	public int _sunkenMerchantsTonnageCurrentAttackEasy;
	public int _sunkenMerchantsSummaryEasy;
	public int _sunkenMerchantsOverallEasy;
	public int _sunkenMerchantsLastPatrolEasy;
	public int _sunkenMerchantsCurrentAttackEasy;
	
	public int _sunkenWarshipsTonnageSummaryEasy;
	public int _sunkenWarshipsTonnageOverallEasy;
	public int _sunkenWarshipsTonnageLastPatrolEasy;
	public int _sunkenWarshipsTonnageCurrentAttackEasy;
	public int _sunkenWarshipsSummaryEasy;
	public int _sunkenWarshipsOverallEasy;
	public int _sunkenWarshipsLastPatrolEasy;
	public int _sunkenWarshipsCurrentAttackEasy;

	public int _sunkenMerchantsTonnageSummaryMedium;
	public int _sunkenMerchantsTonnageOverallMedium;
	public int _sunkenMerchantsTonnageLastPatrolMedium;
	public int _sunkenMerchantsTonnageCurrentAttackMedium;
	public int _sunkenMerchantsSummaryMedium;
	public int _sunkenMerchantsOverallMedium;
	public int _sunkenMerchantsLastPatrolMedium;
	public int _sunkenMerchantsCurrentAttackMedium;
	
	public int _sunkenWarshipsTonnageSummaryMedium;
	public int _sunkenWarshipsTonnageOverallMedium;
	public int _sunkenWarshipsTonnageLastPatrolMedium;
	public int _sunkenWarshipsTonnageCurrentAttackMedium;
	public int _sunkenWarshipsSummaryMedium;
	public int _sunkenWarshipsOverallMedium;
	public int _sunkenWarshipsLastPatrolMedium;
	public int _sunkenWarshipsCurrentAttackMedium;
	
	public int _sunkenMerchantsTonnageSummaryHard;
	public int _sunkenMerchantsTonnageOverallHard;
	public int _sunkenMerchantsTonnageLastPatrolHard;
	public int _sunkenMerchantsTonnageCurrentAttackHard;
	public int _sunkenMerchantsSummaryHard;
	public int _sunkenMerchantsOverallHard;
	public int _sunkenMerchantsLastPatrolHard;
	public int _sunkenMerchantsCurrentAttackHard;
	
	public int _sunkenWarshipsTonnageSummaryHard;
	public int _sunkenWarshipsTonnageOverallHard;
	public int _sunkenWarshipsTonnageLastPatrolHard;
	public int _sunkenWarshipsTonnageCurrentAttackHard;
	public int _sunkenWarshipsSummaryHard;
	public int _sunkenWarshipsOverallHard;
	public int _sunkenWarshipsLastPatrolHard;
	public int _sunkenWarshipsCurrentAttackHard;
	
	/// <summary>
	/// These are raw counters, and no ratio is stored. A hit rate has to be worked out from a
	/// fired/hit pair by the code that reads them, and a fired count of zero has to be handled
	/// there.
	/// </summary>
	public int _firedTorpedos;
	public int _hitTorpedos;
	public int _bulletsFired;
	public int _bulletsHit;
	
	/// <summary>
	/// Each medal, including the four separate combat insignia flags, is one boolean stored in
	/// player.dat. Nothing in this class sets any of them.
	/// </summary>
	public bool _medalNavyCross;
	public bool _medalBronzeStar;
	public bool _medalPurpleHeart;
	public bool _medalNavyCommendation;
	public bool _medalAsiaticPacificCampaign;
	public bool _medalCombatInsignia0;
	public bool _medalCombatInsignia1;
	public bool _medalCombatInsignia2;
	public bool _medalCombatInsignia3;
	public bool _medalLegionOfMerrit;
	public bool _medalOfHonor;

	/// <summary>
	/// Neither this flag nor _isTrainingBattle is copied by load or save. Their starting values
	/// come from the component as placed in the scene, and they hold only what is set during the
	/// current run.
	/// </summary>
	public bool _shallLoadPreviousGame;
	
	public bool _isTrainingBattle;
	#endregion
	
	#region Session Persistence
	// Submarine
	public float _SubmarinePositionX;
	/// <summary>
	/// The world position is kept as three floats rather than a Vector3, matching the separate
	/// floats PlayerData receives. The map and global map positions below are split into X and Y
	/// the same way.
	/// </summary>
	public float _SubmarinePositionY;
	public float _SubmarinePositionZ;
	
	public float _SubmarineMapPositionX;
	public float _SubmarineMapPositionY;
	public float _SubmarineGlobalMapPositionX;
	public float _SubmarineGlobalMapPositionY;
	
	/// <summary>
	/// This is the only string in the session block. SaveDataBinder explicitly accepts
	/// System.String, so the name reads back, and a null name is written and restored as null.
	/// </summary>
	public string _SubmarineName;
	public float _SubmarineHeading;
	public float _SubmarinePatrolAreaStartX;
	public float _SubmarinePatrolAreaStartY;
	
	public float _SubmarinePeriscopeY;
	
	public float _SubmarineCurrentTargetSectorX;
	public float _SubmarineCurrentTargetSectorY;
	public float _SubmarineTargetSectorX;
	public float _SubmarineTargetSectorY;
	public float _SubmarineMapTargetPosX;
	public float _SubmarineMapTargetPosY;
	
	/// <summary>
	/// The map, travel and Midway flags are restored as saved, so a game reloaded in map mode
	/// reopens with these flags still set.
	/// </summary>
	public bool _SubmarineIsInMapMode;
	public bool _SubmarineIsInDetailMap;
	
	public bool _SubmarineMapTravelActive;
	
	public bool _SubmarineMidwayActive;
	
	public float _SubmarineSetDepth;
	public float _SubmarineDepthTarget;
	/// <summary>
	/// Like the other depth and velocity values, this is copied without range checks in either
	/// direction.
	/// </summary>
	public float _SubmarineLastDepthDiffForTimeWarp;
	public float _SubmarineVelocity;
	
	public float _SubmarineCurrentVisibilityDistance;
	public float _SubmarineTargetLeadAngle;
	public int _SubmarineGunAmmunition;
	
	/// <summary>
	/// The air and hull percentages are stored as floats exactly as given. No clamping happens in
	/// load or save.
	/// </summary>
	public float _SubmarineAirPercent;
	public float _SubmarineHullPercent;
	
	public bool _SubmarineIsTimeWarpPossible;
	public bool _SubmarineIsUnderAttack;
	public bool _SubmarineIsDestroyed;
	public bool _SubmarineIsDestroyedShowOuterView;
	public bool _SubmarineIsInAttackMission;
	public bool _SubmarineIsNewTargetOnHoldTillLogScreenIsGone;
	
	// 2. Steering
	public float _DepthSteeringDepth;
	public bool _DepthSteeringSink;
	
	// 3. Engine
	public int _EngineEngineTelegraph;
	/// <summary>
	/// Enum fields like this one, and those typed from Systems, StateManager, DialogManager,
	/// ViewStateManager and Weather, pass SaveDataBinder only if the enum is declared in the same
	/// assembly as GameData, because an enum type is not a primitive.
	/// </summary>
	public Engine.OperationMode _EngineOperationMode;
	public float _EnginePower;
	public float _EngineVelocity;
	public int _EngineDieselOil;
	public float _EngineBatteryPercent;
	public float _EngineCurrentThrust;
	
	// 4. Rudder Steering
	public float _RuddersteeringRudder;
	public float _RuddersteeringCurrentRudder;
	
	// 5. Systems
	public Systems.Status _SystemsStatusFwdTorpedoRoom;
	/// <summary>
	/// Each ship system has a status and two repair timings, and load and save always copy all
	/// three together. This class does not interpret them, so their units and the clock the finish
	/// time refers to are set by whatever code fills them.
	/// </summary>
	public float _SystemsRepairTimeFwdTorpedoRoom;
	public float _SystemsRepairFinishTimeFwdTorpedoRoom;
	public Systems.Status _SystemsStatusAftTorpedoRoom;
	public float _SystemsRepairTimeAftTorpedoRoom;
	public float _SystemsRepairFinishTimeAftTorpedoRoom;
	public Systems.Status _SystemsStatusDeckGun;
	public float _SystemsRepairTimeDeckGun;
	public float _SystemsRepairFinishTimeDeckGun;
	public Systems.Status _SystemsStatusMidShip;
	public float _SystemsRepairTimeMidShip;
	public float _SystemsRepairFinishTimeMidShip;
	public Systems.Status _SystemsStatusConningTower;
	public float _SystemsRepairTimeConningTower;
	public float _SystemsRepairFinishTimeConningTower;
	public Systems.Status _SystemsStatusElectricEngine;
	public float _SystemsRepairTimeElectricEngine;
	public float _SystemsRepairFinishTimeElectricEngine;
	public Systems.Status _SystemsStatusDieselEngines;
	public float _SystemsRepairTimeDieselEngines;
	public float _SystemsRepairFinishTimeDieselEngines;
	public Systems.Status _SystemsStatusDiesel1;
	public float _SystemsRepairTimeDiesel1;
	public float _SystemsRepairFinishTimeDiesel1;
	public Systems.Status _SystemsStatusDiesel2;
	public float _SystemsRepairTimeDiesel2;
	public float _SystemsRepairFinishTimeDiesel2;
	public Systems.Status _SystemsStatusDiesel3;
	public float _SystemsRepairTimeDiesel3;
	public float _SystemsRepairFinishTimeDiesel3;
	public Systems.Status _SystemsStatusDiesel4;
	public float _SystemsRepairTimeDiesel4;
	public float _SystemsRepairFinishTimeDiesel4;
	public Systems.Status _SystemsStatusBatteries;
	public float _SystemsRepairTimeBatteries;
	public float _SystemsRepairFinishTimeBatteries;
	public Systems.Status _SystemsStatusFuelTank;
	public float _SystemsRepairTimeFuelTank;
	public float _SystemsRepairFinishTimeFuelTank;
	public Systems.Status _SystemsStatusDivePlanes;
	public float _SystemsRepairTimeDivePlanes;
	public float _SystemsRepairFinishTimeDivePlanes;
	
	// 6. Torpedo Tubes
	public bool  _TorpedoTubesUseFWDTorpedos;
	/// <summary>
	/// Torpedo stock and loaded-tube counts are kept separately for forward and aft. They are
	/// copied as stored, with no check here that they are non-negative or add up.
	/// </summary>
	public int   _TorpedoTubesTorpedosFWD;
	public int   _TorpedoTubesTorpedosAFT;
	public int   _TorpedoTubesTorpedosFWDInTubes;
	public int   _TorpedoTubesTorpedosAFTInTubes;
	/// <summary>
	/// This lead angle is separate from _SubmarineTargetLeadAngle, and each is saved and restored
	/// on its own.
	/// </summary>
	public float _TorpedoTubesTargetLeadAngle;
	
	// 7. TOD, Sky and Sea
	public int _SessionTodSkyYear;
	/// <summary>
	/// The date parts are plain ints and are not validated here. A month or day read from
	/// player.dat reaches the rest of the game unchanged, and the hours value is a float.
	/// </summary>
	public int _SessionTodSkyMonth;
	public int _SessionTodSkyDay;
	public float _SessionTodSkyHours;
	public int _SessionTimeWarp;
	
	// 8. StateManager
	public StateManager.State _StateManagerCurrentState;
	/// <summary>
	/// The current and requested states are both persisted, so a transition still pending at save
	/// time is pending again after load.
	/// </summary>
	public StateManager.State _StateManagerRequestedState;
	
	// 9. DialogManager
	public bool _DialogManagerShowDialog;
	public DialogManager.State _DialogManagerCurrentState;
	
	// 10. ViewStateManager
	public ViewStateManager.State _ViewStateManagerCurrentViewState;
	/// <summary>
	/// All four view states (current, requested, previous and initial) are restored together, which
	/// keeps any back-navigation that relies on the previous state consistent with the reloaded
	/// view.
	/// </summary>
	public ViewStateManager.State _ViewStateManagerRequestedViewState;
	public ViewStateManager.State _ViewStateManagerPreviousViewState;
	public ViewStateManager.State _ViewStateManagerInitialViewState;
	
	// 11. Weather
	public Weather.Visibility _WeatherVisibility;
	public bool _WeatherIsRaining;
	
	// 12. ShipsManager
	public int _ShipsManagerNumberOfShips;
	/// <summary>
	/// _ShipsManagerCurrentShipId is neither saved nor loaded. _ShipsManagerNumberOfShips above is
	/// saved, and load uses it as the number of shipN.dat files to look for.
	/// </summary>
	public int _ShipsManagerCurrentShipId;
	/// <summary>
	/// The two zig-zag start times are saved and restored. No conversion happens in between.
	/// </summary>
	public float _ShipsManagerStartTimeZigZagLeft;
	public float _ShipsManagerStartTimeZigZagRight;
	
	/// <summary>
	/// The list holds GameDataShip objects in an untyped ArrayList. save() casts each entry, so
	/// anything else added through the list from getShipList makes the cast throw
	/// InvalidCastException. Awake creates the list only for the kept instance, and load replaces
	/// it with a new one.
	/// </summary>
	public ArrayList _ships;
	#endregion
	
	// Only lets the game's own types and primitives be read back from save files
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Builds an assembly-qualified name and resolves it with Type.GetType. A name that does
		/// not resolve yields null and falls through to the throw, so unknown types are rejected
		/// instead of being loaded.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type l_type = Type.GetType(typeName + ", " + assemblyName);
			// A type declared in GameData's assembly passes, as do int, float and bool
			// (primitives) and string. UnityEngine.Vector3, any List<T> and arrays such as int[]
			// fail, because they are neither primitive nor declared in GameData's assembly.
			if (l_type != null && (l_type.Assembly == typeof(GameData).Assembly || l_type.IsPrimitive || l_type == typeof(string))) {
				return l_type;
			}
			// The exception surfaces from Deserialize inside load()'s try block. A rejected type
			// is therefore handled like any other unreadable save: the files are deleted and
			// rewritten.
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}
	
	// *** Functions
	void Awake()
	{
		// The first GameData to wake becomes the shared instance. Only that instance creates the
		// ship list.
		if (_instance == null) {
			_instance = this;
			// Keeps this component's GameObject alive across scene loads, so the fields and ships
			// collected so far survive scene switches. Unity applies this only to root
			// GameObjects.
			DontDestroyOnLoad(this);
			// The list exists only once this line or load has run. clearShips, addShip and the
			// ship loop in save all dereference it.
			_ships = new ArrayList();
		} else if (_instance != this) {
			// A second GameData, for example from a scene loaded again, destroys its whole
			// GameObject rather than just the component, so any other components on that object go
			// with it.
			Destroy(gameObject);
		}
	}
	
	// ***
	// *** ShipsManager
	public void clearShips()
	{
		// Empties the shared list in place, so a reference obtained from getShipList sees the
		// change. _ShipsManagerNumberOfShips is left as it is and has to be lowered separately if
		// load should expect fewer ship files.
		_ships.Clear();
	}
	
	public void addShip(GameDataShip gdship)
	{
		// Appends by reference, with no null or duplicate check. The position a ship gets here
		// becomes its N in shipN.dat on the next save().
		_ships.Add(gdship);
	}
	
	public ArrayList getShipList()
	{
		// Returns the live list, not a copy. Because load assigns a new ArrayList to _ships, a
		// reference taken before load keeps pointing at the old list.
		return _ships;
	}
	
	// *** User Data
	public bool load()
	{
		// Returns true only when player.dat exists and it, plus every shipN.dat looked for,
		// deserializes and copies without throwing. A missing file leads to a fresh save and
		// false, and a failed read leads to deletion, a fresh save and false. On a first launch
		// there is no player.dat, so save() writes one from the component's starting values and
		// writes no ship files while _ships is empty.
		bool l_ret = false;
		
		// Check if we saved something before to load
		if (File.Exists(Application.persistentDataPath + "/player.dat")) {
			BinaryFormatter l_bf = new BinaryFormatter();
			// The binder has to be attached before Deserialize for its type checks to apply. It
			// affects only reading.
			l_bf.Binder = new SaveDataBinder();
			// The file is opened before the try block. An error while opening it therefore goes to
			// the caller and does not trigger the delete-and-rewrite path below.
			FileStream l_file = File.Open(Application.persistentDataPath + "/player.dat", FileMode.Open);
			try{
				
				// The cast throws if the root object is some other accepted type. The catch below
				// treats that the same way as damaged data.
				PlayerData l_data = (PlayerData)l_bf.Deserialize(l_file);
				// Closing straight after the read releases the file before the field copying and
				// ship reads. If Deserialize throws, the catch closes it instead.
				l_file.Close();
				
				// Transfer data
				_bulletsFired = l_data._bulletsFired;
				// These assignments mirror those in save() field for field. A field copied here
				// but never written there would always come back as PlayerData's default.
				_bulletsHit = l_data._bulletsHit;
				_firedTorpedos = l_data._firedTorpedos;
				_hitTorpedos = l_data._hitTorpedos;
				
				_medalNavyCross = l_data._medalNavyCross;
				_medalBronzeStar = l_data._medalBronzeStar;
				_medalPurpleHeart = l_data._medalPurpleHeart;
				_medalNavyCommendation = l_data._medalNavyCommendation;
				_medalAsiaticPacificCampaign = l_data._medalAsiaticPacificCampaign;
				_medalCombatInsignia0 = l_data._medalCombatInsignia0;
				_medalCombatInsignia1 = l_data._medalCombatInsignia1;
				_medalCombatInsignia2 = l_data._medalCombatInsignia2;
				_medalCombatInsignia3 = l_data._medalCombatInsignia3;
				_medalLegionOfMerrit = l_data._medalLegionOfMerrit;
				_medalOfHonor = l_data._medalOfHonor;
				
				// The career statistics for every difficulty are restored before any session data.
				// If a later ship file fails, these values are already in memory when the catch
				// block calls save().
				_sunkenMerchantsCurrentAttackEasy = l_data._sunkenMerchantsCurrentAttackEasy;
				_sunkenMerchantsLastPatrolEasy = l_data._sunkenMerchantsLastPatrolEasy;
				_sunkenMerchantsOverallEasy = l_data._sunkenMerchantsOverallEasy;
				_sunkenMerchantsSummaryEasy = l_data._sunkenMerchantsSummaryEasy;
				_sunkenMerchantsTonnageCurrentAttackEasy = l_data._sunkenMerchantsTonnageCurrentAttackEasy;
				_sunkenMerchantsTonnageLastPatrolEasy = l_data._sunkenMerchantsTonnageLastPatrolEasy;
				_sunkenMerchantsTonnageOverallEasy = l_data._sunkenMerchantsTonnageOverallEasy;
				_sunkenMerchantsTonnageSummaryEasy = l_data._sunkenMerchantsTonnageSummaryEasy;
				
				_sunkenWarshipsCurrentAttackEasy = l_data._sunkenWarshipsCurrentAttackEasy;
				_sunkenWarshipsLastPatrolEasy = l_data._sunkenWarshipsLastPatrolEasy;
				_sunkenWarshipsOverallEasy = l_data._sunkenWarshipsOverallEasy;
				_sunkenWarshipsSummaryEasy = l_data._sunkenWarshipsSummaryEasy;
				_sunkenWarshipsTonnageCurrentAttackEasy = l_data._sunkenWarshipsTonnageCurrentAttackEasy;
				_sunkenWarshipsTonnageLastPatrolEasy = l_data._sunkenWarshipsTonnageLastPatrolEasy;
				_sunkenWarshipsTonnageOverallEasy = l_data._sunkenWarshipsTonnageOverallEasy;
				_sunkenWarshipsTonnageSummaryEasy = l_data._sunkenWarshipsTonnageSummaryEasy;
				
				_sunkenMerchantsCurrentAttackMedium = l_data._sunkenMerchantsCurrentAttackMedium;
				_sunkenMerchantsLastPatrolMedium = l_data._sunkenMerchantsLastPatrolMedium;
				_sunkenMerchantsOverallMedium = l_data._sunkenMerchantsOverallMedium;
				_sunkenMerchantsSummaryMedium = l_data._sunkenMerchantsSummaryMedium;
				_sunkenMerchantsTonnageCurrentAttackMedium = l_data._sunkenMerchantsTonnageCurrentAttackMedium;
				_sunkenMerchantsTonnageLastPatrolMedium = l_data._sunkenMerchantsTonnageLastPatrolMedium;
				_sunkenMerchantsTonnageOverallMedium = l_data._sunkenMerchantsTonnageOverallMedium;
				_sunkenMerchantsTonnageSummaryMedium = l_data._sunkenMerchantsTonnageSummaryMedium;
				
				_sunkenWarshipsCurrentAttackMedium = l_data._sunkenWarshipsCurrentAttackMedium;
				_sunkenWarshipsLastPatrolMedium = l_data._sunkenWarshipsLastPatrolMedium;
				_sunkenWarshipsOverallMedium = l_data._sunkenWarshipsOverallMedium;
				_sunkenWarshipsSummaryMedium = l_data._sunkenWarshipsSummaryMedium;
				_sunkenWarshipsTonnageCurrentAttackMedium = l_data._sunkenWarshipsTonnageCurrentAttackMedium;
				_sunkenWarshipsTonnageLastPatrolMedium = l_data._sunkenWarshipsTonnageLastPatrolMedium;
				_sunkenWarshipsTonnageOverallMedium = l_data._sunkenWarshipsTonnageOverallMedium;
				_sunkenWarshipsTonnageSummaryMedium = l_data._sunkenWarshipsTonnageSummaryMedium;
				
				_sunkenMerchantsCurrentAttackHard = l_data._sunkenMerchantsCurrentAttackHard;
				_sunkenMerchantsLastPatrolHard = l_data._sunkenMerchantsLastPatrolHard;
				_sunkenMerchantsOverallHard = l_data._sunkenMerchantsOverallHard;
				_sunkenMerchantsSummaryHard = l_data._sunkenMerchantsSummaryHard;
				_sunkenMerchantsTonnageCurrentAttackHard = l_data._sunkenMerchantsTonnageCurrentAttackHard;
				_sunkenMerchantsTonnageLastPatrolHard = l_data._sunkenMerchantsTonnageLastPatrolHard;
				_sunkenMerchantsTonnageOverallHard = l_data._sunkenMerchantsTonnageOverallHard;
				_sunkenMerchantsTonnageSummaryHard = l_data._sunkenMerchantsTonnageSummaryHard;
				
				_sunkenWarshipsCurrentAttackHard = l_data._sunkenWarshipsCurrentAttackHard;
				_sunkenWarshipsLastPatrolHard = l_data._sunkenWarshipsLastPatrolHard;
				_sunkenWarshipsOverallHard = l_data._sunkenWarshipsOverallHard;
				_sunkenWarshipsSummaryHard = l_data._sunkenWarshipsSummaryHard;
				_sunkenWarshipsTonnageCurrentAttackHard = l_data._sunkenWarshipsTonnageCurrentAttackHard;
				_sunkenWarshipsTonnageLastPatrolHard = l_data._sunkenWarshipsTonnageLastPatrolHard;
				_sunkenWarshipsTonnageOverallHard = l_data._sunkenWarshipsTonnageOverallHard;
				_sunkenWarshipsTonnageSummaryHard = l_data._sunkenWarshipsTonnageSummaryHard;
				
				// Submarine
				_SubmarinePositionX = l_data._SubmarinePositionX;
				// The submarine's world, map and target-sector coordinates come back as separate
				// floats, the same shape save() stores them in.
				_SubmarinePositionY = l_data._SubmarinePositionY;
				_SubmarinePositionZ = l_data._SubmarinePositionZ;
				
				_SubmarineMapPositionX = l_data._SubmarineMapPositionX;
				_SubmarineMapPositionY = l_data._SubmarineMapPositionY;
				_SubmarineGlobalMapPositionX = l_data._SubmarineGlobalMapPositionX;
				_SubmarineGlobalMapPositionY = l_data._SubmarineGlobalMapPositionY;
				
				_SubmarineName = l_data._SubmarineName;
				_SubmarineHeading = l_data._SubmarineHeading;
				_SubmarinePatrolAreaStartX = l_data._SubmarinePatrolAreaStartX;
				_SubmarinePatrolAreaStartY = l_data._SubmarinePatrolAreaStartY;
				
				_SubmarinePeriscopeY = l_data._SubmarinePeriscopeY;
				
				_SubmarineCurrentTargetSectorX = l_data._SubmarineCurrentTargetSectorX;
				_SubmarineCurrentTargetSectorY = l_data._SubmarineCurrentTargetSectorY;
				_SubmarineTargetSectorX = l_data._SubmarineTargetSectorX;
				_SubmarineTargetSectorY = l_data._SubmarineTargetSectorY;
				_SubmarineMapTargetPosX = l_data._SubmarineMapTargetPosX;
				_SubmarineMapTargetPosY = l_data._SubmarineMapTargetPosY;
				
				_SubmarineIsInMapMode = l_data._SubmarineIsInMapMode;
				_SubmarineIsInDetailMap = l_data._SubmarineIsInDetailMap;
				
				_SubmarineMapTravelActive = l_data._SubmarineMapTravelActive;
				
				_SubmarineMidwayActive = l_data._SubmarineMidwayActive;
				
				_SubmarineSetDepth = l_data._SubmarineSetDepth;
				_SubmarineDepthTarget = l_data._SubmarineDepthTarget;
				_SubmarineLastDepthDiffForTimeWarp = l_data._SubmarineLastDepthDiffForTimeWarp;
				_SubmarineVelocity = l_data._SubmarineVelocity;
				
				_SubmarineCurrentVisibilityDistance = l_data._SubmarineCurrentVisibilityDistance;
				_SubmarineTargetLeadAngle = l_data._SubmarineTargetLeadAngle;
				_SubmarineGunAmmunition = l_data._SubmarineGunAmmunition;
				
				_SubmarineAirPercent = l_data._SubmarineAirPercent;
				_SubmarineHullPercent = l_data._SubmarineHullPercent;
				
				_SubmarineIsTimeWarpPossible = l_data._SubmarineIsTimeWarpPossible;
				_SubmarineIsUnderAttack = l_data._SubmarineIsUnderAttack;
				_SubmarineIsDestroyed = l_data._SubmarineIsDestroyed;
				_SubmarineIsDestroyedShowOuterView = l_data._SubmarineIsDestroyedShowOuterView;
				_SubmarineIsInAttackMission = l_data._SubmarineIsInAttackMission;
				_SubmarineIsNewTargetOnHoldTillLogScreenIsGone = l_data._SubmarineIsNewTargetOnHoldTillLogScreenIsGone;
				
				// 2. Steering
				_DepthSteeringDepth = l_data._DepthSteeringDepth;
				_DepthSteeringSink = l_data._DepthSteeringSink;
				
				// 3. Engine
				_EngineEngineTelegraph = l_data._EngineEngineTelegraph;
				// An enum value restored here is whatever number was stored. No check is made that
				// it names a defined member.
				_EngineOperationMode = l_data._EngineOperationMode;
				_EnginePower = l_data._EnginePower;
				_EngineVelocity = l_data._EngineVelocity;
				_EngineDieselOil = l_data._EngineDieselOil;
				_EngineBatteryPercent = l_data._EngineBatteryPercent;
				_EngineCurrentThrust = l_data._EngineCurrentThrust;
				
				// 4. Rudder Steering
				_RuddersteeringRudder = l_data._RuddersteeringRudder;
				_RuddersteeringCurrentRudder = l_data._RuddersteeringCurrentRudder;
				
				// 5. Systems
				_SystemsStatusFwdTorpedoRoom = l_data._SystemsStatusFwdTorpedoRoom;
				// The system statuses and repair timings are restored in the same order save()
				// writes them. The order only matters for readability, since each assignment is
				// independent.
				_SystemsRepairTimeFwdTorpedoRoom = l_data._SystemsRepairTimeFwdTorpedoRoom;
				_SystemsRepairFinishTimeFwdTorpedoRoom = l_data._SystemsRepairFinishTimeFwdTorpedoRoom;
				_SystemsStatusAftTorpedoRoom = l_data._SystemsStatusAftTorpedoRoom;
				_SystemsRepairTimeAftTorpedoRoom = l_data._SystemsRepairTimeAftTorpedoRoom;
				_SystemsRepairFinishTimeAftTorpedoRoom = l_data._SystemsRepairFinishTimeAftTorpedoRoom;
				_SystemsStatusDeckGun = l_data._SystemsStatusDeckGun;
				_SystemsRepairTimeDeckGun = l_data._SystemsRepairTimeDeckGun;
				_SystemsRepairFinishTimeDeckGun = l_data._SystemsRepairFinishTimeDeckGun;
				_SystemsStatusMidShip = l_data._SystemsStatusMidShip;
				_SystemsRepairTimeMidShip = l_data._SystemsRepairTimeMidShip;
				_SystemsRepairFinishTimeMidShip = l_data._SystemsRepairFinishTimeMidShip;
				_SystemsStatusConningTower = l_data._SystemsStatusConningTower;
				_SystemsRepairTimeConningTower = l_data._SystemsRepairTimeConningTower;
				_SystemsRepairFinishTimeConningTower = l_data._SystemsRepairFinishTimeConningTower;
				_SystemsStatusElectricEngine = l_data._SystemsStatusElectricEngine;
				_SystemsRepairTimeElectricEngine = l_data._SystemsRepairTimeElectricEngine;
				_SystemsRepairFinishTimeElectricEngine = l_data._SystemsRepairFinishTimeElectricEngine;
				_SystemsStatusDieselEngines = l_data._SystemsStatusDieselEngines;
				_SystemsRepairTimeDieselEngines = l_data._SystemsRepairTimeDieselEngines;
				_SystemsRepairFinishTimeDieselEngines = l_data._SystemsRepairFinishTimeDieselEngines;
				_SystemsStatusDiesel1 = l_data._SystemsStatusDiesel1;
				_SystemsRepairTimeDiesel1 = l_data._SystemsRepairTimeDiesel1;
				_SystemsRepairFinishTimeDiesel1 = l_data._SystemsRepairFinishTimeDiesel1;
				_SystemsStatusDiesel2 = l_data._SystemsStatusDiesel2;
				_SystemsRepairTimeDiesel2 = l_data._SystemsRepairTimeDiesel2;
				_SystemsRepairFinishTimeDiesel2 = l_data._SystemsRepairFinishTimeDiesel2;
				_SystemsStatusDiesel3 = l_data._SystemsStatusDiesel3;
				_SystemsRepairTimeDiesel3 = l_data._SystemsRepairTimeDiesel3;
				_SystemsRepairFinishTimeDiesel3 = l_data._SystemsRepairFinishTimeDiesel3;
				_SystemsStatusDiesel4 = l_data._SystemsStatusDiesel4;
				_SystemsRepairTimeDiesel4 = l_data._SystemsRepairTimeDiesel4;
				_SystemsRepairFinishTimeDiesel4 = l_data._SystemsRepairFinishTimeDiesel4;
				_SystemsStatusBatteries = l_data._SystemsStatusBatteries;
				_SystemsRepairTimeBatteries = l_data._SystemsRepairTimeBatteries;
				_SystemsRepairFinishTimeBatteries = l_data._SystemsRepairFinishTimeBatteries;
				_SystemsStatusFuelTank = l_data._SystemsStatusFuelTank;
				_SystemsRepairTimeFuelTank = l_data._SystemsRepairTimeFuelTank;
				_SystemsRepairFinishTimeFuelTank = l_data._SystemsRepairFinishTimeFuelTank;
				_SystemsStatusDivePlanes = l_data._SystemsStatusDivePlanes;
				_SystemsRepairTimeDivePlanes = l_data._SystemsRepairTimeDivePlanes;
				_SystemsRepairFinishTimeDivePlanes = l_data._SystemsRepairFinishTimeDivePlanes;
				
				// 6. Torpedo Tubes
				_TorpedoTubesUseFWDTorpedos = l_data._TorpedoTubesUseFWDTorpedos;
				// Torpedo counts are restored without comparing them against the forward or aft
				// capacities.
				_TorpedoTubesTorpedosFWD = l_data._TorpedoTubesTorpedosFWD;
				_TorpedoTubesTorpedosAFT = l_data._TorpedoTubesTorpedosAFT;
				_TorpedoTubesTorpedosFWDInTubes = l_data._TorpedoTubesTorpedosFWDInTubes;
				_TorpedoTubesTorpedosAFTInTubes = l_data._TorpedoTubesTorpedosAFTInTubes;
				_TorpedoTubesTargetLeadAngle    = l_data._TorpedoTubesTargetLeadAngle;
				
				// 7. TOD, Sky and Sea
				_SessionTodSkyYear = l_data._SessionTodSkyYear;
				// The time of day and time warp are restored exactly as saved.
				_SessionTodSkyMonth = l_data._SessionTodSkyMonth;
				_SessionTodSkyDay = l_data._SessionTodSkyDay;
				_SessionTodSkyHours = l_data._SessionTodSkyHours;
				_SessionTimeWarp = l_data._SessionTimeWarp;
				
				// 8. StateManager
				_StateManagerCurrentState = l_data._StateManagerCurrentState;
				// The requested state is restored next to the current one, so a transition still
				// pending at save time is pending again after load.
				_StateManagerRequestedState = l_data._StateManagerRequestedState;
				
				// 9. DialogManager
				_DialogManagerShowDialog = l_data._DialogManagerShowDialog;
				// The dialog flag and dialog state are restored together.
				_DialogManagerCurrentState = l_data._DialogManagerCurrentState;
				
				// 10. ViewStateManager
				_ViewStateManagerCurrentViewState = l_data._ViewStateManagerCurrentViewState;
				// All four view states come back together so the view history stays consistent.
				_ViewStateManagerRequestedViewState = l_data._ViewStateManagerRequestedViewState;
				_ViewStateManagerPreviousViewState = l_data._ViewStateManagerPreviousViewState;
				_ViewStateManagerInitialViewState = l_data._ViewStateManagerInitialViewState;
				
				// 11. Weather
				_WeatherVisibility = l_data._WeatherVisibility;
				// Weather visibility and rain are restored as saved, with no recalculation.
				_WeatherIsRaining = l_data._WeatherIsRaining;
				
				// 12. ShipsManager
				_ShipsManagerStartTimeZigZagLeft = l_data._ShipsManagerStartTimeZigZagLeft;
				// The zig-zag timing is restored before the ship list is rebuilt.
				_ShipsManagerStartTimeZigZagRight = l_data._ShipsManagerStartTimeZigZagRight;
				// This count, not the number of files on disk, sets how many ship indices the loop
				// below tries.
				_ShipsManagerNumberOfShips = l_data._ShipsManagerNumberOfShips;
				// A new list replaces the old one instead of clearing it, so ship objects held
				// from before load are no longer in _ships.
				_ships = new ArrayList();
				
				// For example, with _ShipsManagerNumberOfShips = 3 and only ship0.dat and
				// ship2.dat present, _ships ends with two entries, with the ship from ship2.dat at
				// index 1. A later save() writes that ship as ship1.dat.
				for (int m = 0; m < _ShipsManagerNumberOfShips; m++) {
					// A missing ship file is skipped silently and does not count as a failure, so
					// load can still return true.
					if (File.Exists(Application.persistentDataPath + "/ship" + m.ToString() + ".dat")) {
						BinaryFormatter l_bfShip = new BinaryFormatter();
						l_bfShip.Binder = new SaveDataBinder();
						// This open happens inside the outer try block. Unlike player.dat, a
						// failure opening a ship file leads to the delete-and-rewrite path.
						FileStream l_fileShip = File.Open(Application.persistentDataPath + "/ship" + m.ToString() + ".dat", FileMode.Open);
						ShipsData l_dataShip;
						// The finally block closes the ship file even when Deserialize or the cast
						// throws. The exception then continues to the outer catch.
						try {
							l_dataShip = (ShipsData)l_bfShip.Deserialize(l_fileShip);
						} finally {
							l_fileShip.Close();
						}
						
						// Transfer data
						GameDataShip l_gdShip = new GameDataShip();
						
						// A fresh GameDataShip is filled from the file for each ship, so entries
						// in _ships share no objects with the deserialized data.
						l_gdShip._ShipsManagerShipDataId = l_dataShip._ShipsManagerShipDataId;
						l_gdShip._ShipsManagerShipDataName = l_dataShip._ShipsManagerShipDataName;
						l_gdShip._ShipsManagerShipDataStatus = l_dataShip._ShipsManagerShipDataStatus;
						// Vectors are rebuilt from the separate floats ShipsData holds.
						// SaveDataBinder would reject Unity's Vector3 and Vector2 in save data,
						// because they are neither primitives nor declared in GameData's assembly.
						l_gdShip._ShipsManagerShipPosition = new Vector3(l_dataShip._ShipsManagerShipPositionX, l_dataShip._ShipsManagerShipPositionY, l_dataShip._ShipsManagerShipPositionZ);
						l_gdShip._ShipsManagerShipRotation = new Vector3(l_dataShip._ShipsManagerShipRotationX, l_dataShip._ShipsManagerShipRotationY, l_dataShip._ShipsManagerShipRotationZ);
						l_gdShip._ShipsManagerShipSmoke1StartTime = l_dataShip._ShipsManagerShipSmoke1StartTime;
						l_gdShip._ShipsManagerShipFire2StartTime = l_dataShip._ShipsManagerShipFire2StartTime;
						l_gdShip._ShipsManagerShipFire3StartTime = l_dataShip._ShipsManagerShipFire3StartTime;
						l_gdShip._ShipsManagerShipHitsCount = l_dataShip._ShipsManagerShipHitsCount;
						l_gdShip._ShipsManagerShipId = l_dataShip._ShipsManagerShipId;
						l_gdShip._ShipsManagerShipClass = l_dataShip._ShipsManagerShipClass;
						l_gdShip._ShipsManagerShipMapPos = new Vector2(l_dataShip._ShipsManagerShipMapPosX, l_dataShip._ShipsManagerShipMapPosY);
						l_gdShip._ShipsManagerShipLastKnownMapPos = new Vector2(l_dataShip._ShipsManagerShipLastKnownMapPosX, l_dataShip._ShipsManagerShipLastKnownMapPosY);
						l_gdShip._ShipsManagerShipLastKnownHeading = l_dataShip._ShipsManagerShipLastKnownHeading;
						l_gdShip._ShipsManagerShipLocalDetailMapPos = new Vector2(l_dataShip._ShipsManagerShipLocalDetailMapPosX, l_dataShip._ShipsManagerShipLocalDetailMapPosY);
						// The sinking flag, compartment states and flood values are copied as
						// stored. Nothing here recomputes them from the hit count or the hit
						// points.
						l_gdShip._ShipsManagerShipIsSinking = l_dataShip._ShipsManagerShipIsSinking;
						l_gdShip._ShipsManagerShipBowCompartement = l_dataShip._ShipsManagerShipBowCompartement;
						l_gdShip._ShipsManagerShipCenterCompartement = l_dataShip._ShipsManagerShipCenterCompartement;
						l_gdShip._ShipsManagerShipTailCompartement = l_dataShip._ShipsManagerShipTailCompartement;
						l_gdShip._ShipsManagerShipFloodBowCompartement = l_dataShip._ShipsManagerShipFloodBowCompartement;
						l_gdShip._ShipsManagerShipFloodCenterCompartement = l_dataShip._ShipsManagerShipFloodCenterCompartement;
						l_gdShip._ShipsManagerShipFloodTailCompartement = l_dataShip._ShipsManagerShipFloodTailCompartement;
						// The three hit positions are rebuilt from X/Y/Z floats, the same way as
						// the ship's position.
						l_gdShip._ShipsManagerShipHitPosition1 = new Vector3(l_dataShip._ShipsManagerShipHitPosition1X, l_dataShip._ShipsManagerShipHitPosition1Y, l_dataShip._ShipsManagerShipHitPosition1Z);
						l_gdShip._ShipsManagerShipHitPosition2 = new Vector3(l_dataShip._ShipsManagerShipHitPosition2X, l_dataShip._ShipsManagerShipHitPosition2Y, l_dataShip._ShipsManagerShipHitPosition2Z);
						l_gdShip._ShipsManagerShipHitPosition3 = new Vector3(l_dataShip._ShipsManagerShipHitPosition3X, l_dataShip._ShipsManagerShipHitPosition3Y, l_dataShip._ShipsManagerShipHitPosition3Z);
						l_gdShip._ShipsManagerShipRudder = l_dataShip._ShipsManagerShipRudder;
						l_gdShip._ShipsManagerShipCurrentRudder = l_dataShip._ShipsManagerShipCurrentRudder;
						l_gdShip._ShipsManagerShipMaxVelocity = l_dataShip._ShipsManagerShipMaxVelocity;
						l_gdShip._ShipsManagerShipRudderThrust = l_dataShip._ShipsManagerShipRudderThrust;
						l_gdShip._ShipsManagerShipNewVelocity = l_dataShip._ShipsManagerShipNewVelocity;
						l_gdShip._ShipsManagerShipCurrentVelocity = l_dataShip._ShipsManagerShipCurrentVelocity;
						l_gdShip._ShipsManagerShipZSinkingAngle = l_dataShip._ShipsManagerShipZSinkingAngle;
						// Current and maximum hull hit points are restored independently. No check
						// keeps the current value at or below the maximum.
						l_gdShip._ShipsManagerShipHullHitpoints = l_dataShip._ShipsManagerShipHullHitpoints;
						l_gdShip._ShipsManagerShipMaxHullHitPoints = l_dataShip._ShipsManagerShipMaxHullHitPoints;
						l_gdShip._ShipsManagerShipTons = l_dataShip._ShipsManagerShipTons;
						l_gdShip._ShipsManagerShipFirstVelocityDecreaseAfterHit = l_dataShip._ShipsManagerShipFirstVelocityDecreaseAfterHit;
						l_gdShip._ShipsManagerShipIsWarShip = l_dataShip._ShipsManagerShipIsWarShip;
						l_gdShip._ShipsManagerShipIsSubmarine = l_dataShip._ShipsManagerShipIsSubmarine;
						l_gdShip._ShipsManagerShipAvoidCollisions = l_dataShip._ShipsManagerShipAvoidCollisions;
						l_gdShip._ShipsManagerShipYValue = l_dataShip._ShipsManagerShipYValue;
						l_gdShip._ShipsManagerShipRemovalDepth = l_dataShip._ShipsManagerShipRemovalDepth;
						l_gdShip._ShipsManagerIsHuntingSubmarine = l_dataShip._ShipsManagerIsHuntingSubmarine;
						
						// Ships are appended in file-index order, so list positions after load
						// follow the order in which the files were found.
						_ships.Add(l_gdShip);
					}
				}
				
				// Success is recorded only after the player data and every ship file found have
				// been copied.
				l_ret = true;
				
			} catch (Exception) {
				// Any exception from opening a ship file, deserializing, binder rejection, casting
				// or copying lands here. Closing again is harmless when the stream was already
				// closed after a successful player read.
				l_file.Close();
				// Removing the unreadable player.dat means the next load cannot fail on the same
				// contents.
				File.Delete(Application.persistentDataPath + "/player.dat");
				// Only ship0.dat to ship9.dat are removed here. Files with higher indices stay in
				// place.
				for (int k = 0; k < 10; k++) {
					if (File.Exists(Application.persistentDataPath + "/ship" + k.ToString() + ".dat")) {
						File.Delete(Application.persistentDataPath + "/ship" + k.ToString() + ".dat");
					}
				}
				
				// Writes whatever the fields hold right now, including values already copied from
				// player.dat before the failure. If player.dat reads but ship1.dat fails, the
				// restored statistics and the ship from ship0.dat are saved again, and ship1
				// onward are lost.
				save();
				// l_ret is still false here, because it is set to true only after the full read
				// succeeds.
				return l_ret;
			}
			
		} else {
			// With no save on disk, a new one is written from the current fields, and the method
			// returns false.
			save();
		}
		
		return l_ret;
	}
	
	/// <summary>
	/// Writes player.dat first, then deletes ship0.dat to ship9.dat, then writes one shipN.dat per
	/// entry of _ships in list order. No binder is attached, because SaveDataBinder only affects
	/// reading. After a session that had five ships and now has three, ship0 to ship2 are written
	/// and ship3 and ship4 are removed by the deletion step.
	/// </summary>
	public void save()
	{
		// Save Object
		BinaryFormatter l_bf = new BinaryFormatter();
		// File.Create replaces any existing player.dat rather than appending to it.
		FileStream l_file = File.Create(Application.persistentDataPath + "/player.dat");
		// A new PlayerData is filled on every call, so no value from an earlier save carries over
		// unless the matching field still holds it.
		PlayerData l_data = new PlayerData();
		
		// Transfer Data
		l_data._bulletsFired = _bulletsFired;
		// Each assignment here has a counterpart in load(). Keeping the two lists identical is
		// what makes a save round-trip.
		l_data._bulletsHit = _bulletsHit;
		l_data._firedTorpedos = _firedTorpedos;
		l_data._hitTorpedos = _hitTorpedos;
		
		l_data._medalNavyCross = _medalNavyCross;
		l_data._medalBronzeStar = _medalBronzeStar;
		l_data._medalPurpleHeart = _medalPurpleHeart;
		l_data._medalNavyCommendation = _medalNavyCommendation;
		l_data._medalAsiaticPacificCampaign = _medalAsiaticPacificCampaign;
		l_data._medalCombatInsignia0 = _medalCombatInsignia0;
		l_data._medalCombatInsignia1 = _medalCombatInsignia1;
		l_data._medalCombatInsignia2 = _medalCombatInsignia2;
		l_data._medalCombatInsignia3 = _medalCombatInsignia3;
		l_data._medalLegionOfMerrit = _medalLegionOfMerrit;
		l_data._medalOfHonor = _medalOfHonor;
		
		// The per-difficulty statistics are written in the same grouping load() reads them in.
		l_data._sunkenMerchantsCurrentAttackEasy = _sunkenMerchantsCurrentAttackEasy;
		l_data._sunkenMerchantsLastPatrolEasy = _sunkenMerchantsLastPatrolEasy;
		l_data._sunkenMerchantsOverallEasy = _sunkenMerchantsOverallEasy;
		l_data._sunkenMerchantsSummaryEasy = _sunkenMerchantsSummaryEasy;
		l_data._sunkenMerchantsTonnageCurrentAttackEasy = _sunkenMerchantsTonnageCurrentAttackEasy;
		l_data._sunkenMerchantsTonnageLastPatrolEasy = _sunkenMerchantsTonnageLastPatrolEasy;
		l_data._sunkenMerchantsTonnageOverallEasy = _sunkenMerchantsTonnageOverallEasy;
		l_data._sunkenMerchantsTonnageSummaryEasy = _sunkenMerchantsTonnageSummaryEasy;
		
		l_data._sunkenWarshipsCurrentAttackEasy = _sunkenWarshipsCurrentAttackEasy;
		l_data._sunkenWarshipsLastPatrolEasy = _sunkenWarshipsLastPatrolEasy;
		l_data._sunkenWarshipsOverallEasy = _sunkenWarshipsOverallEasy;
		l_data._sunkenWarshipsSummaryEasy = _sunkenWarshipsSummaryEasy;
		l_data._sunkenWarshipsTonnageCurrentAttackEasy = _sunkenWarshipsTonnageCurrentAttackEasy;
		l_data._sunkenWarshipsTonnageLastPatrolEasy = _sunkenWarshipsTonnageLastPatrolEasy;
		l_data._sunkenWarshipsTonnageOverallEasy = _sunkenWarshipsTonnageOverallEasy;
		l_data._sunkenWarshipsTonnageSummaryEasy = _sunkenWarshipsTonnageSummaryEasy;
		
		l_data._sunkenMerchantsCurrentAttackMedium = _sunkenMerchantsCurrentAttackMedium;
		l_data._sunkenMerchantsLastPatrolMedium = _sunkenMerchantsLastPatrolMedium;
		l_data._sunkenMerchantsOverallMedium = _sunkenMerchantsOverallMedium;
		l_data._sunkenMerchantsSummaryMedium = _sunkenMerchantsSummaryMedium;
		l_data._sunkenMerchantsTonnageCurrentAttackMedium = _sunkenMerchantsTonnageCurrentAttackMedium;
		l_data._sunkenMerchantsTonnageLastPatrolMedium = _sunkenMerchantsTonnageLastPatrolMedium;
		l_data._sunkenMerchantsTonnageOverallMedium = _sunkenMerchantsTonnageOverallMedium;
		l_data._sunkenMerchantsTonnageSummaryMedium = _sunkenMerchantsTonnageSummaryMedium;
		
		l_data._sunkenWarshipsCurrentAttackMedium = _sunkenWarshipsCurrentAttackMedium;
		l_data._sunkenWarshipsLastPatrolMedium = _sunkenWarshipsLastPatrolMedium;
		l_data._sunkenWarshipsOverallMedium = _sunkenWarshipsOverallMedium;
		l_data._sunkenWarshipsSummaryMedium = _sunkenWarshipsSummaryMedium;
		l_data._sunkenWarshipsTonnageCurrentAttackMedium = _sunkenWarshipsTonnageCurrentAttackMedium;
		l_data._sunkenWarshipsTonnageLastPatrolMedium = _sunkenWarshipsTonnageLastPatrolMedium;
		l_data._sunkenWarshipsTonnageOverallMedium = _sunkenWarshipsTonnageOverallMedium;
		l_data._sunkenWarshipsTonnageSummaryMedium = _sunkenWarshipsTonnageSummaryMedium;
		
		l_data._sunkenMerchantsCurrentAttackHard = _sunkenMerchantsCurrentAttackHard;
		l_data._sunkenMerchantsLastPatrolHard = _sunkenMerchantsLastPatrolHard;
		l_data._sunkenMerchantsOverallHard = _sunkenMerchantsOverallHard;
		l_data._sunkenMerchantsSummaryHard = _sunkenMerchantsSummaryHard;
		l_data._sunkenMerchantsTonnageCurrentAttackHard = _sunkenMerchantsTonnageCurrentAttackHard;
		l_data._sunkenMerchantsTonnageLastPatrolHard = _sunkenMerchantsTonnageLastPatrolHard;
		l_data._sunkenMerchantsTonnageOverallHard = _sunkenMerchantsTonnageOverallHard;
		l_data._sunkenMerchantsTonnageSummaryHard = _sunkenMerchantsTonnageSummaryHard;
		
		l_data._sunkenWarshipsCurrentAttackHard = _sunkenWarshipsCurrentAttackHard;
		l_data._sunkenWarshipsLastPatrolHard = _sunkenWarshipsLastPatrolHard;
		l_data._sunkenWarshipsOverallHard = _sunkenWarshipsOverallHard;
		l_data._sunkenWarshipsSummaryHard = _sunkenWarshipsSummaryHard;
		l_data._sunkenWarshipsTonnageCurrentAttackHard = _sunkenWarshipsTonnageCurrentAttackHard;
		l_data._sunkenWarshipsTonnageLastPatrolHard = _sunkenWarshipsTonnageLastPatrolHard;
		l_data._sunkenWarshipsTonnageOverallHard = _sunkenWarshipsTonnageOverallHard;
		l_data._sunkenWarshipsTonnageSummaryHard = _sunkenWarshipsTonnageSummaryHard;
		
		// Submarine
		l_data._SubmarinePositionX = _SubmarinePositionX;
		// The submarine position is written as three floats, the shape load() expects.
		l_data._SubmarinePositionY = _SubmarinePositionY;
		l_data._SubmarinePositionZ = _SubmarinePositionZ;
		
		l_data._SubmarineMapPositionX = _SubmarineMapPositionX;
		l_data._SubmarineMapPositionY = _SubmarineMapPositionY;
		l_data._SubmarineGlobalMapPositionX = _SubmarineGlobalMapPositionX;
		l_data._SubmarineGlobalMapPositionY = _SubmarineGlobalMapPositionY;
		
		l_data._SubmarineName = _SubmarineName;
		l_data._SubmarineHeading = _SubmarineHeading;
		l_data._SubmarinePatrolAreaStartX = _SubmarinePatrolAreaStartX;
		l_data._SubmarinePatrolAreaStartY = _SubmarinePatrolAreaStartY;
		
		l_data._SubmarinePeriscopeY = _SubmarinePeriscopeY;
		
		l_data._SubmarineCurrentTargetSectorX = _SubmarineCurrentTargetSectorX;
		l_data._SubmarineCurrentTargetSectorY = _SubmarineCurrentTargetSectorY;
		l_data._SubmarineTargetSectorX = _SubmarineTargetSectorX;
		l_data._SubmarineTargetSectorY = _SubmarineTargetSectorY;
		l_data._SubmarineMapTargetPosX = _SubmarineMapTargetPosX;
		l_data._SubmarineMapTargetPosY = _SubmarineMapTargetPosY;
		
		l_data._SubmarineIsInMapMode = _SubmarineIsInMapMode;
		l_data._SubmarineIsInDetailMap = _SubmarineIsInDetailMap;
		
		l_data._SubmarineMapTravelActive = _SubmarineMapTravelActive;
		
		l_data._SubmarineMidwayActive = _SubmarineMidwayActive;
		
		l_data._SubmarineSetDepth = _SubmarineSetDepth;
		l_data._SubmarineDepthTarget = _SubmarineDepthTarget;
		l_data._SubmarineLastDepthDiffForTimeWarp = _SubmarineLastDepthDiffForTimeWarp;
		l_data._SubmarineVelocity = _SubmarineVelocity;
		
		l_data._SubmarineCurrentVisibilityDistance = _SubmarineCurrentVisibilityDistance;
		l_data._SubmarineTargetLeadAngle = _SubmarineTargetLeadAngle;
		l_data._SubmarineGunAmmunition = _SubmarineGunAmmunition;
		
		l_data._SubmarineAirPercent = _SubmarineAirPercent;
		l_data._SubmarineHullPercent = _SubmarineHullPercent;
		
		l_data._SubmarineIsTimeWarpPossible = _SubmarineIsTimeWarpPossible;
		l_data._SubmarineIsUnderAttack = _SubmarineIsUnderAttack;
		l_data._SubmarineIsDestroyed = _SubmarineIsDestroyed;
		l_data._SubmarineIsDestroyedShowOuterView = _SubmarineIsDestroyedShowOuterView;
		l_data._SubmarineIsInAttackMission = _SubmarineIsInAttackMission;
		l_data._SubmarineIsNewTargetOnHoldTillLogScreenIsGone = _SubmarineIsNewTargetOnHoldTillLogScreenIsGone;
		
		// 2. Steering
		l_data._DepthSteeringDepth = _DepthSteeringDepth;
		l_data._DepthSteeringSink = _DepthSteeringSink;
		
		// 3. Engine
		l_data._EngineEngineTelegraph = _EngineEngineTelegraph;
		// Enum values are written as their enum type. Reading them back depends on SaveDataBinder
		// accepting that type.
		l_data._EngineOperationMode = _EngineOperationMode;
		l_data._EnginePower = _EnginePower;
		l_data._EngineVelocity = _EngineVelocity;
		l_data._EngineDieselOil = _EngineDieselOil;
		l_data._EngineBatteryPercent = _EngineBatteryPercent;
		l_data._EngineCurrentThrust = _EngineCurrentThrust;
		
		// 4. Rudder Steering
		l_data._RuddersteeringRudder = _RuddersteeringRudder;
		l_data._RuddersteeringCurrentRudder = _RuddersteeringCurrentRudder;
		
		// 5. Systems
		l_data._SystemsStatusFwdTorpedoRoom = _SystemsStatusFwdTorpedoRoom;
		// Every system's status and repair timings are written together, mirroring load().
		l_data._SystemsRepairTimeFwdTorpedoRoom = _SystemsRepairTimeFwdTorpedoRoom;
		l_data._SystemsRepairFinishTimeFwdTorpedoRoom = _SystemsRepairFinishTimeFwdTorpedoRoom;
		l_data._SystemsStatusAftTorpedoRoom = _SystemsStatusAftTorpedoRoom;
		l_data._SystemsRepairTimeAftTorpedoRoom = _SystemsRepairTimeAftTorpedoRoom;
		l_data._SystemsRepairFinishTimeAftTorpedoRoom = _SystemsRepairFinishTimeAftTorpedoRoom;
		l_data._SystemsStatusDeckGun = _SystemsStatusDeckGun;
		l_data._SystemsRepairTimeDeckGun = _SystemsRepairTimeDeckGun;
		l_data._SystemsRepairFinishTimeDeckGun = _SystemsRepairFinishTimeDeckGun;
		l_data._SystemsStatusMidShip = _SystemsStatusMidShip;
		l_data._SystemsRepairTimeMidShip = _SystemsRepairTimeMidShip;
		l_data._SystemsRepairFinishTimeMidShip = _SystemsRepairFinishTimeMidShip;
		l_data._SystemsStatusConningTower = _SystemsStatusConningTower;
		l_data._SystemsRepairTimeConningTower = _SystemsRepairTimeConningTower;
		l_data._SystemsRepairFinishTimeConningTower = _SystemsRepairFinishTimeConningTower;
		l_data._SystemsStatusElectricEngine = _SystemsStatusElectricEngine;
		l_data._SystemsRepairTimeElectricEngine = _SystemsRepairTimeElectricEngine;
		l_data._SystemsRepairFinishTimeElectricEngine = _SystemsRepairFinishTimeElectricEngine;
		l_data._SystemsStatusDieselEngines = _SystemsStatusDieselEngines;
		l_data._SystemsRepairTimeDieselEngines = _SystemsRepairTimeDieselEngines;
		l_data._SystemsRepairFinishTimeDieselEngines = _SystemsRepairFinishTimeDieselEngines;
		l_data._SystemsStatusDiesel1 = _SystemsStatusDiesel1;
		l_data._SystemsRepairTimeDiesel1 = _SystemsRepairTimeDiesel1;
		l_data._SystemsRepairFinishTimeDiesel1 = _SystemsRepairFinishTimeDiesel1;
		l_data._SystemsStatusDiesel2 = _SystemsStatusDiesel2;
		l_data._SystemsRepairTimeDiesel2 = _SystemsRepairTimeDiesel2;
		l_data._SystemsRepairFinishTimeDiesel2 = _SystemsRepairFinishTimeDiesel2;
		l_data._SystemsStatusDiesel3 = _SystemsStatusDiesel3;
		l_data._SystemsRepairTimeDiesel3 = _SystemsRepairTimeDiesel3;
		l_data._SystemsRepairFinishTimeDiesel3 = _SystemsRepairFinishTimeDiesel3;
		l_data._SystemsStatusDiesel4 = _SystemsStatusDiesel4;
		l_data._SystemsRepairTimeDiesel4 = _SystemsRepairTimeDiesel4;
		l_data._SystemsRepairFinishTimeDiesel4 = _SystemsRepairFinishTimeDiesel4;
		l_data._SystemsStatusBatteries = _SystemsStatusBatteries;
		l_data._SystemsRepairTimeBatteries = _SystemsRepairTimeBatteries;
		l_data._SystemsRepairFinishTimeBatteries = _SystemsRepairFinishTimeBatteries;
		l_data._SystemsStatusFuelTank = _SystemsStatusFuelTank;
		l_data._SystemsRepairTimeFuelTank = _SystemsRepairTimeFuelTank;
		l_data._SystemsRepairFinishTimeFuelTank = _SystemsRepairFinishTimeFuelTank;
		l_data._SystemsStatusDivePlanes = _SystemsStatusDivePlanes;
		l_data._SystemsRepairTimeDivePlanes = _SystemsRepairTimeDivePlanes;
		l_data._SystemsRepairFinishTimeDivePlanes = _SystemsRepairFinishTimeDivePlanes;
		
		// 6. Torpedo Tubes
		l_data._TorpedoTubesUseFWDTorpedos = _TorpedoTubesUseFWDTorpedos;
		// The torpedo counts and lead angle are written unchanged.
		l_data._TorpedoTubesTorpedosFWD = _TorpedoTubesTorpedosFWD;
		l_data._TorpedoTubesTorpedosAFT = _TorpedoTubesTorpedosAFT;
		l_data._TorpedoTubesTorpedosFWDInTubes = _TorpedoTubesTorpedosFWDInTubes;
		l_data._TorpedoTubesTorpedosAFTInTubes = _TorpedoTubesTorpedosAFTInTubes;
		l_data._TorpedoTubesTargetLeadAngle    = _TorpedoTubesTargetLeadAngle;
		
		// 7. TOD, Sky and Sea
		l_data._SessionTodSkyYear = _SessionTodSkyYear;
		// The date and time of day are saved as separate parts, with no conversion to a combined
		// timestamp.
		l_data._SessionTodSkyMonth = _SessionTodSkyMonth;
		l_data._SessionTodSkyDay = _SessionTodSkyDay;
		l_data._SessionTodSkyHours = _SessionTodSkyHours;
		l_data._SessionTimeWarp = _SessionTimeWarp;
		
		// 8. StateManager
		l_data._StateManagerCurrentState = _StateManagerCurrentState;
		// The pending requested state is saved alongside the current one.
		l_data._StateManagerRequestedState = _StateManagerRequestedState;
		
		// 9. DialogManager
		l_data._DialogManagerShowDialog = _DialogManagerShowDialog;
		// The dialog visibility and dialog state are saved together.
		l_data._DialogManagerCurrentState = _DialogManagerCurrentState;
		
		// 10. ViewStateManager
		l_data._ViewStateManagerCurrentViewState = _ViewStateManagerCurrentViewState;
		// All four view states are written so the view history can be rebuilt.
		l_data._ViewStateManagerRequestedViewState = _ViewStateManagerRequestedViewState;
		l_data._ViewStateManagerPreviousViewState = _ViewStateManagerPreviousViewState;
		l_data._ViewStateManagerInitialViewState = _ViewStateManagerInitialViewState;
		
		// 11. Weather
		l_data._WeatherVisibility = _WeatherVisibility;
		// The rain flag is saved next to visibility.
		l_data._WeatherIsRaining = _WeatherIsRaining;
		
		// 12. ShipsManager
		l_data._ShipsManagerStartTimeZigZagLeft = _ShipsManagerStartTimeZigZagLeft;
		l_data._ShipsManagerStartTimeZigZagRight = _ShipsManagerStartTimeZigZagRight;
		// The count comes from this field, not from _ships.Count. load() uses it as the upper
		// bound for ship indices, so the two need to agree for every ship written below to be read
		// back.
		l_data._ShipsManagerNumberOfShips = _ShipsManagerNumberOfShips;
		
		// The player record is fully written and closed before any ship file is touched.
		l_bf.Serialize(l_file, l_data);
		l_file.Close();
		
		// Delete any existing former ship list
		for (int k = 0; k < 10; k++) {
			// Clearing the old files first means ships removed from the list since the last save
			// do not reappear, as long as their index was below ten.
			if (File.Exists(Application.persistentDataPath + "/ship" + k.ToString() + ".dat")) {
				File.Delete(Application.persistentDataPath + "/ship" + k.ToString() + ".dat");
			}
		}
		
		// Save ships
		for (int m = 0; m < _ships.Count; m++) {
			// Each ship gets its own formatter and file. N in shipN.dat is the list position, not
			// the ship's id.
			BinaryFormatter l_bfShip = new BinaryFormatter();
			FileStream l_fileShip = File.Create(Application.persistentDataPath + "/ship" + m.ToString() + ".dat");
			ShipsData l_dataShip = new ShipsData();
			// The cast throws for any entry that is not a GameDataShip.
			GameDataShip l_gdShip = (GameDataShip)_ships[m];
			
			l_dataShip._ShipsManagerShipDataId = l_gdShip._ShipsManagerShipDataId;
			l_dataShip._ShipsManagerShipDataName = l_gdShip._ShipsManagerShipDataName;
			l_dataShip._ShipsManagerShipDataStatus = l_gdShip._ShipsManagerShipDataStatus;
			// Vectors are split into separate floats, which load() reassembles into Vector3 and
			// Vector2.
			l_dataShip._ShipsManagerShipPositionX = l_gdShip._ShipsManagerShipPosition.x;
			l_dataShip._ShipsManagerShipPositionY = l_gdShip._ShipsManagerShipPosition.y;
			l_dataShip._ShipsManagerShipPositionZ = l_gdShip._ShipsManagerShipPosition.z;
			l_dataShip._ShipsManagerShipRotationX = l_gdShip._ShipsManagerShipRotation.x;
			l_dataShip._ShipsManagerShipRotationY = l_gdShip._ShipsManagerShipRotation.y;
			l_dataShip._ShipsManagerShipRotationZ = l_gdShip._ShipsManagerShipRotation.z;
			l_dataShip._ShipsManagerShipSmoke1StartTime = l_gdShip._ShipsManagerShipSmoke1StartTime;
			l_dataShip._ShipsManagerShipFire2StartTime = l_gdShip._ShipsManagerShipFire2StartTime;
			l_dataShip._ShipsManagerShipFire3StartTime = l_gdShip._ShipsManagerShipFire3StartTime;
			l_dataShip._ShipsManagerShipHitsCount = l_gdShip._ShipsManagerShipHitsCount;
			// Both id fields and the class are written so load() can restore them unchanged.
			l_dataShip._ShipsManagerShipId = l_gdShip._ShipsManagerShipId;
			l_dataShip._ShipsManagerShipClass = l_gdShip._ShipsManagerShipClass;
			l_dataShip._ShipsManagerShipMapPosX = l_gdShip._ShipsManagerShipMapPos.x;
			l_dataShip._ShipsManagerShipMapPosY = l_gdShip._ShipsManagerShipMapPos.y;
			l_dataShip._ShipsManagerShipLastKnownMapPosX = l_gdShip._ShipsManagerShipLastKnownMapPos.x;
			l_dataShip._ShipsManagerShipLastKnownMapPosY = l_gdShip._ShipsManagerShipLastKnownMapPos.y;
			l_dataShip._ShipsManagerShipLastKnownHeading = l_gdShip._ShipsManagerShipLastKnownHeading;
			l_dataShip._ShipsManagerShipLocalDetailMapPosX = l_gdShip._ShipsManagerShipLocalDetailMapPos.x;
			l_dataShip._ShipsManagerShipLocalDetailMapPosY = l_gdShip._ShipsManagerShipLocalDetailMapPos.y;
			l_dataShip._ShipsManagerShipIsSinking = l_gdShip._ShipsManagerShipIsSinking;
			l_dataShip._ShipsManagerShipBowCompartement = l_gdShip._ShipsManagerShipBowCompartement;
			l_dataShip._ShipsManagerShipCenterCompartement = l_gdShip._ShipsManagerShipCenterCompartement;
			l_dataShip._ShipsManagerShipTailCompartement = l_gdShip._ShipsManagerShipTailCompartement;
			l_dataShip._ShipsManagerShipFloodBowCompartement = l_gdShip._ShipsManagerShipFloodBowCompartement;
			l_dataShip._ShipsManagerShipFloodCenterCompartement = l_gdShip._ShipsManagerShipFloodCenterCompartement;
			l_dataShip._ShipsManagerShipFloodTailCompartement = l_gdShip._ShipsManagerShipFloodTailCompartement;
			// The three hit positions are split into X, Y and Z for the same reason as the ship
			// position.
			l_dataShip._ShipsManagerShipHitPosition1X = l_gdShip._ShipsManagerShipHitPosition1.x;
			l_dataShip._ShipsManagerShipHitPosition1Y = l_gdShip._ShipsManagerShipHitPosition1.y;
			l_dataShip._ShipsManagerShipHitPosition1Z = l_gdShip._ShipsManagerShipHitPosition1.z;
			l_dataShip._ShipsManagerShipHitPosition2X = l_gdShip._ShipsManagerShipHitPosition2.x;
			l_dataShip._ShipsManagerShipHitPosition2Y = l_gdShip._ShipsManagerShipHitPosition2.y;
			l_dataShip._ShipsManagerShipHitPosition2Z = l_gdShip._ShipsManagerShipHitPosition2.z;
			l_dataShip._ShipsManagerShipHitPosition3X = l_gdShip._ShipsManagerShipHitPosition3.x;
			l_dataShip._ShipsManagerShipHitPosition3Y = l_gdShip._ShipsManagerShipHitPosition3.y;
			l_dataShip._ShipsManagerShipHitPosition3Z = l_gdShip._ShipsManagerShipHitPosition3.z;
			l_dataShip._ShipsManagerShipRudder = l_gdShip._ShipsManagerShipRudder;
			l_dataShip._ShipsManagerShipCurrentRudder = l_gdShip._ShipsManagerShipCurrentRudder;
			l_dataShip._ShipsManagerShipMaxVelocity = l_gdShip._ShipsManagerShipMaxVelocity;
			l_dataShip._ShipsManagerShipRudderThrust = l_gdShip._ShipsManagerShipRudderThrust;
			l_dataShip._ShipsManagerShipNewVelocity = l_gdShip._ShipsManagerShipNewVelocity;
			l_dataShip._ShipsManagerShipCurrentVelocity = l_gdShip._ShipsManagerShipCurrentVelocity;
			l_dataShip._ShipsManagerShipZSinkingAngle = l_gdShip._ShipsManagerShipZSinkingAngle;
			// Current and maximum hull hit points are written separately and restored
			// independently.
			l_dataShip._ShipsManagerShipHullHitpoints = l_gdShip._ShipsManagerShipHullHitpoints;
			l_dataShip._ShipsManagerShipMaxHullHitPoints = l_gdShip._ShipsManagerShipMaxHullHitPoints;
			l_dataShip._ShipsManagerShipTons = l_gdShip._ShipsManagerShipTons;
			l_dataShip._ShipsManagerShipFirstVelocityDecreaseAfterHit = l_gdShip._ShipsManagerShipFirstVelocityDecreaseAfterHit;
			l_dataShip._ShipsManagerShipIsWarShip = l_gdShip._ShipsManagerShipIsWarShip;
			l_dataShip._ShipsManagerShipIsSubmarine = l_gdShip._ShipsManagerShipIsSubmarine;
			l_dataShip._ShipsManagerShipAvoidCollisions = l_gdShip._ShipsManagerShipAvoidCollisions;
			l_dataShip._ShipsManagerShipYValue = l_gdShip._ShipsManagerShipYValue;
			l_dataShip._ShipsManagerShipRemovalDepth = l_gdShip._ShipsManagerShipRemovalDepth;
			l_dataShip._ShipsManagerIsHuntingSubmarine = l_gdShip._ShipsManagerIsHuntingSubmarine;
			
			// Serializing and then closing finishes this ship's file before the next index is
			// created.
			l_bfShip.Serialize(l_fileShip, l_dataShip);
			l_fileShip.Close();
		}

	}
	
}
