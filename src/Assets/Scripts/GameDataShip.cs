/*
 * Plain per-ship record of public fields with no behavior of its own. The fields cover identity
 * (two integer ids, name, class, status), the 3D pose, several 2D map positions with a last known
 * heading, smoke and fire start times, a hit count and three hit positions, three hull
 * compartments with matching flood flags, rudder and velocity values, sinking state, hull
 * hitpoints against their maximum, tonnage, and role flags.
 */
using UnityEngine;

public class GameDataShip
{
    public int _ShipsManagerShipDataId;
	public string _ShipsManagerShipDataName;
	public string _ShipsManagerShipDataStatus;
	public Vector3 _ShipsManagerShipPosition;
	public Vector3 _ShipsManagerShipRotation;
	public float _ShipsManagerShipSmoke1StartTime;
	public float _ShipsManagerShipFire2StartTime;
	public float _ShipsManagerShipFire3StartTime;
	public int _ShipsManagerShipHitsCount;
	public int _ShipsManagerShipId;
	public string _ShipsManagerShipClass;
	public Vector2 _ShipsManagerShipMapPos;
	public Vector2 _ShipsManagerShipLastKnownMapPos;
	public float _ShipsManagerShipLastKnownHeading;
	public Vector2 _ShipsManagerShipLocalDetailMapPos;
	public bool _ShipsManagerShipIsSinking;
	/// <summary>
	/// Bow, center and tail each have a float here and a bool flag in the next three fields; keep
	/// both sets in the same order.
	/// </summary>
	public float _ShipsManagerShipBowCompartement;
	public float _ShipsManagerShipCenterCompartement;
	public float _ShipsManagerShipTailCompartement;
	public bool _ShipsManagerShipFloodBowCompartement;
	public bool _ShipsManagerShipFloodCenterCompartement;
	public bool _ShipsManagerShipFloodTailCompartement;
	public Vector3 _ShipsManagerShipHitPosition1;
	public Vector3 _ShipsManagerShipHitPosition2;
	public Vector3 _ShipsManagerShipHitPosition3;
	public float _ShipsManagerShipRudder;
	public float _ShipsManagerShipCurrentRudder;
	public float _ShipsManagerShipMaxVelocity;
	public float _ShipsManagerShipRudderThrust;
	public float _ShipsManagerShipNewVelocity;
	public float _ShipsManagerShipCurrentVelocity;
	public float _ShipsManagerShipZSinkingAngle;
	public int _ShipsManagerShipHullHitpoints;
	public int _ShipsManagerShipMaxHullHitPoints;
	public int _ShipsManagerShipTons;
	public bool _ShipsManagerShipFirstVelocityDecreaseAfterHit;
	public bool _ShipsManagerShipIsWarShip;
	public bool _ShipsManagerShipIsSubmarine;
	public bool _ShipsManagerShipAvoidCollisions;
	public float _ShipsManagerShipYValue;
	public float _ShipsManagerShipRemovalDepth;
	public bool _ShipsManagerIsHuntingSubmarine;
}
