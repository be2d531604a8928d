/*
 * Sets up a light unarmed boat: Awake runs the shared initialize first, then creates hidden map
 * icons and sets class, speed, hitpoints, tonnage and removal depth. Update just calls the shared
 * update.
 */
using UnityEngine;

public class IJNFishingBoatA : Ship
{
  void Awake() 
  {
    initialize();

    // Load map icons
    _mapIconPosition = (GameObject)Instantiate(Resources.Load("Map Ship Position", typeof(GameObject)));
    _mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
    _mapIconPosition.GetComponent<Renderer>().enabled = false;
    
    _mapIconCourse = (GameObject)Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
    _mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
    _mapIconCourse.GetComponent<Renderer>().enabled = false;

    _class          = "Fishing Boat";
    _isWarShip      = false;
    _maxVelocity    = 14.0f;
    // Both maxima start equal to the current values.
    _maxPossibleVelocity = _maxVelocity;
    _hullHitpoints  = 50;
    _maxHullHitPoints = _hullHitpoints;
    _tons           = 300;
    _removalDepth   = -2.5f;
  }
	
	void Update()
	{
    update();
	}

}
