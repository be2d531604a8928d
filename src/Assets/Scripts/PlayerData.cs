/*
 * Flat record of the player's persistent state, marked [Serializable] for .NET serialization and
 * holding only public fields with no logic. It groups career statistics per difficulty, firing and
 * distance counters, medals, the submarine's position, navigation, depth and resources, engine and
 * rudder settings, per-subsystem damage and repair timing, torpedo counts, the sky date and time,
 * time warp, the game, dialog and view state machines, weather, and a few ships-manager values.
 * Serializers map data onto these fields by name, so renaming, removing or retyping one changes
 * how data saved earlier maps onto it.
 */
using System;
using System.Xml.XPath;
using System.Xml.Serialization;
using UnityEngine;

[Serializable()]
class PlayerData
{
	/// <summary>
	/// Easy block: merchant and warship stats, each as tonnage and as count, at four scopes
	/// (Summary, Overall, LastPatrol, CurrentAttack), 16 ints; the Medium and Hard blocks repeat
	/// this order exactly, so a new stat needs adding in all three.
	/// </summary>
	public int _sunkenMerchantsTonnageSummaryEasy;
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
	/// These five counters are kept once for all difficulties; each hit count sits beside its fired
	/// count, for torpedos and for bullets.
	/// </summary>
	public int _drivenMiles;
	public int _firedTorpedos;
	public int _hitTorpedos;
	public int _bulletsFired;
	public int _bulletsHit;
	
	/// <summary>
	/// One bool per medal; the four combat insignia levels are separate flags numbered 0..3 rather
	/// than one integer.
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
	/// World position as three floats, not a Vector3; map and global map positions follow as X/Y
	/// pairs.
	/// </summary>
	public float _SubmarinePositionX;
	public float _SubmarinePositionY;
	public float _SubmarinePositionZ;
	public float _SubmarineMapPositionX;
	public float _SubmarineMapPositionY;
	public float _SubmarineGlobalMapPositionX;
	public float _SubmarineGlobalMapPositionY;
	public string _SubmarineName;
	public float _SubmarineHeading;
	/// <summary>
	/// Patrol area start, current target sector, target sector and map target position are each
	/// stored as X/Y float pairs.
	/// </summary>
	public float _SubmarinePatrolAreaStartX;
	public float _SubmarinePatrolAreaStartY;
	public float _SubmarinePeriscopeY;
	public float _SubmarineCurrentTargetSectorX;
	public float _SubmarineCurrentTargetSectorY;
	public float _SubmarineTargetSectorX;
	public float _SubmarineTargetSectorY;
	public float _SubmarineMapTargetPosX;
	public float _SubmarineMapTargetPosY;
	public bool _SubmarineIsInMapMode;
	public bool _SubmarineIsInDetailMap;
	public bool _SubmarineMapTravelActive;
	public bool _SubmarineMidwayActive;
	public float _SubmarineSetDepth;
	public float _SubmarineDepthTarget;
	public float _SubmarineLastDepthDiffForTimeWarp;
	public float _SubmarineVelocity;
	public float _SubmarineCurrentVisibilityDistance;
	public float _SubmarineTargetLeadAngle;
	public int _SubmarineGunAmmunition;
	public float _SubmarineAirPercent;
	public float _SubmarineHullPercent;
	public bool _SubmarineIsTimeWarpPossible;
	public bool _SubmarineIsUnderAttack;
	public bool _SubmarineIsDestroyed;
	public bool _SubmarineIsDestroyedShowOuterView;
	public bool _SubmarineIsInAttackMission;
	public bool _SubmarineIsNewTargetOnHoldTillLogScreenIsGone;
	
	/// <summary>
	/// Depth steering keeps its own depth and sink flag, separate from the submarine's set depth
	/// and depth target above.
	/// </summary>
	public float _DepthSteeringDepth;
	public bool _DepthSteeringSink;
	
	public int _EngineEngineTelegraph;
	/// <summary>
	/// Enum-typed fields such as this one store the enum value, so reordering or renumbering that
	/// enum changes what older data decodes to.
	/// </summary>
	public Engine.OperationMode _EngineOperationMode;
	public float _EnginePower;
	public float _EngineVelocity;
	public int _EngineDieselOil;
	public float _EngineBatteryPercent;
	public float _EngineCurrentThrust;
	
	public float _RuddersteeringRudder;
	public float _RuddersteeringCurrentRudder;
	
	/// <summary>
	/// Fourteen subsystems, each as a triple of status, repair time and repair finish time in that
	/// order; a new subsystem needs all three fields.
	/// </summary>
	public Systems.Status _SystemsStatusFwdTorpedoRoom;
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
	
	/// <summary>
	/// Torpedo counts forward and aft, each with a separate in-tubes count; the bool selects
	/// forward torpedos.
	/// </summary>
	public bool _TorpedoTubesUseFWDTorpedos;
	public int _TorpedoTubesTorpedosFWD;
	public int _TorpedoTubesTorpedosAFT;
	public int _TorpedoTubesTorpedosFWDInTubes;
	public int _TorpedoTubesTorpedosAFTInTubes;
	public float _TorpedoTubesTargetLeadAngle;
	
	/// <summary>
	/// The sky date is split into integer year, month and day, with the time of day as fractional
	/// hours.
	/// </summary>
	public int _SessionTodSkyYear;
	public int _SessionTodSkyMonth;
	public int _SessionTodSkyDay;
	public float _SessionTodSkyHours;
	
	public int _SessionTimeWarp;
	
	/// <summary>
	/// Current and requested states are stored separately, so a requested change not yet applied is
	/// saved along with the active state.
	/// </summary>
	public StateManager.State _StateManagerCurrentState;
	public StateManager.State _StateManagerRequestedState;
	
	public bool _DialogManagerShowDialog;
	public DialogManager.State _DialogManagerCurrentState;
	
	public ViewStateManager.State _ViewStateManagerCurrentViewState;
	public ViewStateManager.State _ViewStateManagerRequestedViewState;
	public ViewStateManager.State _ViewStateManagerPreviousViewState;
	public ViewStateManager.State _ViewStateManagerInitialViewState;
	
	public Weather.Visibility _WeatherVisibility;
	public bool _WeatherIsRaining;
	
	/// <summary>
	/// Ships-manager timing for zig-zag turns and the ship count; individual ships are not part of
	/// this record.
	/// </summary>
	public float _ShipsManagerStartTimeZigZagLeft;
	public float _ShipsManagerStartTimeZigZagRight;
	public int _ShipsManagerNumberOfShips;
}
