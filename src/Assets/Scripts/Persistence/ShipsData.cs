/*
 * Holds one ship's saved state as a flat record of public fields covering identity, status,
 * position and rotation, effect start times, map positions, compartment values and flooding flags,
 * hit positions, steering and speed, hull hitpoints and role flags. It has no methods, so any code
 * that saves or loads a ship must copy each field in and out itself. The Serializable attribute
 * lets serializers that honour it write these public fields as they are.
 */
using System;

[System.Serializable]
internal class ShipsData
{

#region Ship Field Declarations

	public int _ShipsManagerShipDataId;
	public string _ShipsManagerShipDataName;
	public string _ShipsManagerShipDataStatus;
	/// <summary>
	/// Position and rotation are each stored as three separate floats, one per axis, rather than as
	/// a vector value.
	/// </summary>
	public float _ShipsManagerShipPositionX;
	public float _ShipsManagerShipPositionY;
	public float _ShipsManagerShipPositionZ;
	public float _ShipsManagerShipRotationX;
	public float _ShipsManagerShipRotationY;
	public float _ShipsManagerShipRotationZ;
	
	public float _ShipsManagerShipSmoke1StartTime;	// Smoke1 = Exhaust
	public float _ShipsManagerShipFire2StartTime;	// Fire2 = Relief fire front
	public float _ShipsManagerShipFire3StartTime;	// Fire3 = Relief fire aft
	
	public int _ShipsManagerShipHitsCount;
	public int _ShipsManagerShipId;
	public string _ShipsManagerShipClass;

	public float _ShipsManagerShipMapPosX;
	public float _ShipsManagerShipMapPosY;
	public float _ShipsManagerShipLastKnownMapPosX;
	public float _ShipsManagerShipLastKnownMapPosY;
	public float _ShipsManagerShipLastKnownHeading;
	public float _ShipsManagerShipLocalDetailMapPosX;
	public float _ShipsManagerShipLocalDetailMapPosY;
	
	public bool _ShipsManagerShipIsSinking;
	public float _ShipsManagerShipBowCompartement;
	public float _ShipsManagerShipCenterCompartement;
	public float _ShipsManagerShipTailCompartement;
	
	public bool _ShipsManagerShipFloodBowCompartement;
	public bool _ShipsManagerShipFloodCenterCompartement;
	public bool _ShipsManagerShipFloodTailCompartement;

	/// <summary>
	/// There is fixed room for exactly three hit positions, each split into X, Y and Z floats.
	/// </summary>
	public float _ShipsManagerShipHitPosition1X;
	public float _ShipsManagerShipHitPosition1Y;
	public float _ShipsManagerShipHitPosition1Z;
	public float _ShipsManagerShipHitPosition2X;
	public float _ShipsManagerShipHitPosition2Y;
	public float _ShipsManagerShipHitPosition2Z;
	public float _ShipsManagerShipHitPosition3X;
	public float _ShipsManagerShipHitPosition3Y;
	public float _ShipsManagerShipHitPosition3Z;

	public float _ShipsManagerShipRudder;
	public float _ShipsManagerShipCurrentRudder;
	public float _ShipsManagerShipMaxVelocity;
	public float _ShipsManagerShipRudderThrust;
	public float _ShipsManagerShipNewVelocity;
	public float _ShipsManagerShipCurrentVelocity;
	
	public float _ShipsManagerShipZSinkingAngle;
	
	/// <summary>
	/// Current and maximum hull hitpoints are kept side by side, so both can be restored together.
	/// </summary>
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

#endregion

}
