using UnityEngine;
using System;

/// <summary>
/// Gunboat warship. While the submarine is detected and its bridge is above water it steers at it;
/// its two guns aim and fire independently of the hunt state.
/// </summary>
public class IJNGunboat : Ship
{
  public ParticleSystem _pipeSmoke2;
  public GameObject _gunMuzzleFire1;
  public ParticleSystem _gunMuzzleFireSmoke1;
  public GameObject _gunMuzzleFire2;
  public ParticleSystem _gunMuzzleFireSmoke2;

  protected Transform _pipe2;

  private UnityEngine.Object _bullet;

  private Transform _gunYaw1;
  private Transform _gunMuzzleFirePosition1;
  private GameObject _gunMuzzleFireInstance1;
  private ParticleSystem _gunMuzzleFireSmokeInstance1;

  private Transform _gunYaw2;
  private Transform _gunMuzzleFirePosition2;
  private GameObject _gunMuzzleFireInstance2;
  private ParticleSystem _gunMuzzleFireSmokeInstance2;

  private float _gunPitch;

  private float _gunFireStartTime;
  private bool _fireGun;

  private float _gunDeltaPosition;

  protected bool _newAttackRunPreparationStarted;
  protected bool _newAttackRunPreparationFinished;

  void Awake()
  {
    initialize();

    // Load map icons
    _mapIconPosition = (GameObject)Instantiate(Resources.Load("Map Warship Position", typeof(GameObject)));
    _mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
    _mapIconPosition.GetComponent<Renderer>().enabled = false;
    
    _mapIconCourse = (GameObject)Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
    _mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
    _mapIconCourse.GetComponent<Renderer>().enabled = false;

    _gunYaw1 = transform.Find("ROOT/kanone1/ijn_gunboat_canon");
    _gunMuzzleFirePosition1 = transform.Find("ROOT/kanone1/ijn_gunboat_canon/ROOT/schuss1");
    _gunYaw2 = transform.Find("ROOT/kanone2/ijn_gunboat_canon");
    _gunMuzzleFirePosition2 = transform.Find("ROOT/kanone2/ijn_gunboat_canon/ROOT/schuss1");
    _bullet = Resources.Load("Destroyer Bullet");
    _gunPitch = 10.0f;

    _newAttackRunPreparationStarted = false;
    // Finished starts true so that the first attack run is allowed to begin.
    _newAttackRunPreparationFinished = true; //reset to false, if destroyer starts first run

    _pipe = transform.Find("ROOT/schornstein1");
    _pipe2 = transform.Find("ROOT/schornstein2");

    _class          = "Gunboat";
    _isWarShip      = true;
    _maxVelocity    = 18.0f;
    _maxPossibleVelocity = _maxVelocity;
    _hullHitpoints  = 90;
    _maxHullHitPoints = _hullHitpoints;
    _tons           = 800;
    _removalDepth   = -2.0f;
  }
	
	void Update() 
	{
    update();

    updateAdditionalParticles();

    if (_isSinking)
    {
      return;
    }

    float timeWarp = _session.getTimeWarp();
    if (timeWarp > 4000.0f)
    {
      timeWarp = 1.0f;
    }
    
    ViewStateManager.State viewState = _viewStateManager.getCurrentState();
    bool isMapView = (viewState == ViewStateManager.State.MapView);
    bool isDetailMap = _submarine.isInDetailMap();

    EstimatedSubmarinePosition submarinePosition = _submarine.getEstimatedPosition();
    Vector3 subPosition, myPosition;
    int subDistanceInYards;
    // On the detail map the submarine is placed at the origin and this ship in map-local
    // coordinates, so the distance is only approximate.
    if (isMapView && isDetailMap)
    {
      // map view
      Vector2 subPositionInMap = submarinePosition.getLastKnownMapPosition();
      Vector2 subZeroPosition = new Vector2(0.0f, 0.0f);
      Vector2 subPositionInLocalCoordinates = Utils.mapToLocalCoordinates(_mapPos, subPositionInMap);
      subPosition = new Vector3(subZeroPosition.x, 0.0f, subZeroPosition.y);
      myPosition = new Vector3(subPositionInLocalCoordinates.x, 0.0f, subPositionInLocalCoordinates.y);

      subDistanceInYards = (int)(Constants.UNIT_TO_YARD*Vector3.Distance(subPosition, myPosition)); // hack: rough estimation of distance
    }
    else
    {
      // periscope view
      subPosition = submarinePosition.getLastKnownRealPosition();
      myPosition = transform.position;

      subDistanceInYards = (int)(Constants.UNIT_TO_YARD*Vector3.Distance(subPosition, myPosition));
    }
    
    // conning tower wrecked when ship is near
    if (subDistanceInYards < 60 && viewState == ViewStateManager.State.PeriscopeView && _submarine.getSystems().getConningTowerStatus() != Systems.Status.WRECKED)
    {
      _submarine.getSystems().setConningTowerStatus(Systems.Status.WRECKED);
      _submarine.movePeriscopeDown(false);
      _viewStateManager.requestState(ViewStateManager.State.SystemView, 0.25f, false);
      _submarine.shakeScreens(1.0f);
    }
      
    // Once the bridge is submerged the hunt stops, and the rudder is not set by this branch.
    if (_submarine.isBridgeUnderWater())
    {
      _isHuntingSubmarine = false;
    }
    else if (isSubmarineInDetectionRange(subPosition, myPosition, subDistanceInYards))
    {
      // calculate the angle between the ship's forward vector and the vector to the submarine
      _isHuntingSubmarine = true;
      setMaxVelocity();
      Vector3 directionOfSub = subPosition-myPosition;
      Vector3 forward = transform.forward;
      // Angle against the reverse of transform.forward; above 1 degree counts as off course below.
      float angle = Mathf.Abs(Vector3.Angle(directionOfSub, forward)-180);
      float signedAngle = Utils.angleDirection(forward, directionOfSub, transform.up);
      Vector3 directionOfMe = myPosition-subPosition;
      Vector3 forwardOfSub = _submarine.transform.forward;

      // now start a new attack run (more time and less speed needed for this)
      if (!_newAttackRunPreparationStarted && _newAttackRunPreparationFinished)
      {
        // Attack run: once within 500 yards the ship holds rudder -0.5 until it is beyond 500
        // yards, then turns back toward the submarine.
        if (subDistanceInYards < 500)
        {
          _newAttackRunPreparationStarted = true;
          _newAttackRunPreparationFinished = false;
        }
      }
      
      if (_newAttackRunPreparationStarted)
      {
        if (subDistanceInYards > 500)
        {
          UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000));
          UnityEngine.Random.Range(0.0f, 0.0f);
          _newAttackRunPreparationStarted = false;
          _newAttackRunPreparationFinished = true;
        }
      }

      // is the destroyer looking at the sub?
      if (_newAttackRunPreparationFinished && angle > 1.0f)
      {
        // The signed angle is used directly as the rudder value, unclamped here.
        _currentRudder = signedAngle;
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
    
    // check if ship collision avoidance is needed
    int obstacleRudder = avoidCollisionWithOtherShips();
    if (obstacleRudder!=0)
    {
      _currentRudder = obstacleRudder;  // avoid obstacles
    }
    
    // turn guns
    turnGuns();
	}
  
  /// <summary>
  /// Aims both guns from gun 1's orientation, sets pitch from range, and fires only when every
  /// check below passes.
  /// </summary>
  private void turnGuns()
  {
    Vector3 subPosition = _submarine.transform.position;
    Vector3 myPosition = transform.position;
    Vector3 directionOfSub = subPosition-myPosition;
    Vector3 forward = _gunYaw1.forward; // use gun orientation instead of ship orientation
    float angle = Mathf.Abs(Vector3.Angle(directionOfSub, forward)-180);
    // don't use the y-position of the guns here (0 is roughly water line)
    float signedAngle = -Utils.angleDirection(forward, directionOfSub, transform.up);
    // Uses the real submarine position, not the estimated one used for steering.
    int distance = (int)(Constants.UNIT_TO_YARD*Vector3.Distance(subPosition, myPosition));
    if (distance < 2600)
    {
      // found out by ingame tests
      if (distance < 200) // near range
      {
        _gunPitch = 0.0f;
      }
      else if (distance < 1200) // middle one
      {
        _gunPitch = 5.6f*distance/1200.0f;
      }
      else if (distance < 1900) // middle two
      {
        _gunPitch = 5.6f + 6.6f*(distance-1200)/700.0f; // val1 + val2*(val3-val5)/(val4-val5)
      }
      else // far range
      {
        _gunPitch = 12.2f + 16.8f*(distance-1900)/700.0f;
      }
    }
      
    // perform rotation of guns
    _gunYaw1.Rotate(Vector3.up, signedAngle*Time.deltaTime*25.0f); // turning speed faster
    _gunYaw2.Rotate(Vector3.up, signedAngle*Time.deltaTime*25.0f); // turning speed faster
    
    
    // raycast to sub in order to check avoid gun shooting through the hull
    bool isSubVisible = false;
    Vector3 myGunPosition = transform.position;
    Vector3 subPosition1 = _submarine.transform.position;
    // Tests only the middle 20%..80% of the line, so the ship's and submarine's own colliders at
    // the ends are not hit.
    Vector3 myGunPositionLerped = Vector3.Lerp(myGunPosition, subPosition1, 0.2f); // avoids start position inside collider
    Vector3 subPositionLerped = Vector3.Lerp(myGunPosition, subPosition1, 0.8f); // avoids start position inside collider

    if (! Physics.Linecast(myGunPositionLerped, subPositionLerped))
    {
      isSubVisible = true;
    }

    // abort, if friendly ships are near in order to avoid friendly fire
    Ship closestFriendlyShip = _shipsManager.getClosestShipToSubmarine(_id);
    if (closestFriendlyShip != null)
    {
      // Holds fire while the closest other ship is within 200 yards of the submarine.
      int subDistanceInYards = (int)(Constants.UNIT_TO_YARD*Vector3.Distance(_submarine.transform.position, closestFriendlyShip.transform.position));
      
      if (subDistanceInYards < 200)
      {
        isSubVisible = false;
      }
    }
    
    // abort, if the submarine bridge is completely submerged
    if (_submarine.isBridgeUnderWater())
    {
      isSubVisible = false;
    }
    
    // abort, if the destroyer is heavily damaged in order to avoid confusing shooting offs
    float hullHitPointsPercentage = 100.0f*_hullHitpoints/_maxHullHitPoints;
    if (hullHitPointsPercentage < 50.0f)
    {
      isSubVisible = false;
    }
    
    // Fires only within a 3 degree cone and between 100 and 2600 yards.
    if (angle < 3.0f && distance > 100 && distance < 2600 && isSubVisible)
    {
      // fire guns if there's a 3 degree line-of-sight between the gun direction and the sub, gun won't be fired if sub is completely submerged
      fireGuns();
    }
  }
  
  private void fireGuns()
  {
    // Real time is used, so the reload ignores time warp.
    float now = Time.realtimeSinceStartup;
    float delayAdd = 0.0f;
    
    if (Preferences._instance._difficulty == Preferences.Difficulty.EASY)
    {
      delayAdd = 5.0f;
    }
    else if (Preferences._instance._difficulty == Preferences.Difficulty.MEDIUM)
    {
      delayAdd = 0.0f;
    }
    else if (Preferences._instance._difficulty == Preferences.Difficulty.HARD)
    {
      delayAdd = -2.0f;
    }

    // Example reload times: 15 s on EASY, 10 s on MEDIUM, 8 s on HARD.
    if (now - _gunFireStartTime < 10.0f + delayAdd)
    {
      // wait another x seconds for next shooting salve
      return;
    }

    ViewStateManager.State viewState = _viewStateManager.getCurrentState();
    // On the map the muzzle effects are skipped, but the shells are still fired.
    if (viewState != ViewStateManager.State.MapView)
    {
      // create muzzle fire instance gun 1
      _gunMuzzleFireInstance1 = Instantiate(_gunMuzzleFire1);
      Vector3 newGunMuzzleFirePosition1 = new Vector3(_gunMuzzleFirePosition1.position.x, _gunMuzzleFirePosition1.position.y, _gunMuzzleFirePosition1.position.z);
      _gunMuzzleFireInstance1.transform.position = newGunMuzzleFirePosition1;
      
      _gunMuzzleFireSmokeInstance1 = Instantiate(_gunMuzzleFireSmoke1);
      _gunMuzzleFireSmokeInstance1.transform.position = newGunMuzzleFirePosition1;
      _gunMuzzleFireSmokeInstance1.Play();

      Destroy(_gunMuzzleFireInstance1, 2.0f);
      Destroy(_gunMuzzleFireSmokeInstance1.gameObject, 3.0f);

      // create muzzle fire instance gun 2
      _gunMuzzleFireInstance2 = Instantiate(_gunMuzzleFire2);
      Vector3 newGunMuzzleFirePosition2 = new Vector3(_gunMuzzleFirePosition2.position.x, _gunMuzzleFirePosition2.position.y, _gunMuzzleFirePosition2.position.z);
      _gunMuzzleFireInstance2.transform.position = newGunMuzzleFirePosition2;
      
      _gunMuzzleFireSmokeInstance2 = Instantiate(_gunMuzzleFireSmoke2);
      _gunMuzzleFireSmokeInstance2.transform.position = newGunMuzzleFirePosition2;
      _gunMuzzleFireSmokeInstance2.Play();

      Destroy(_gunMuzzleFireInstance2, 2.0f);
      Destroy(_gunMuzzleFireSmokeInstance2.gameObject, 3.0f);
    }
    
    _gunFireStartTime = Time.realtimeSinceStartup;

    UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000));
    UnityEngine.Random.Range(0.0f, 0.0f);
    
    Vector3 bulletParameters1 = new Vector3(_gunPitch, _gunYaw1.rotation.eulerAngles.y, 0.0f);
    GameObject bullet1 = Instantiate(_bullet, _gunMuzzleFirePosition1.position, Quaternion.Euler(bulletParameters1)) as GameObject;
    bullet1.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());
    // Shells travel along their local -Z with an impulse of 10 ± 0.3.
    Vector3 force1 = bullet1.transform.TransformDirection(-Vector3.forward);
    bullet1.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * force1, ForceMode.Impulse);
    
    Vector3 bulletParameters2 = new Vector3(_gunPitch, _gunYaw2.rotation.eulerAngles.y, 0.0f);
    GameObject bullet2 = Instantiate(_bullet, _gunMuzzleFirePosition2.position, Quaternion.Euler(bulletParameters2)) as GameObject;
    bullet2.GetComponent<IJNDestroyerBullet>().setOwnShipCollider(GetComponent<Collider>());
    Vector3 force2 = bullet2.transform.TransformDirection(-Vector3.forward);
    bullet2.GetComponent<Rigidbody>().AddForce((10.0f + UnityEngine.Random.Range(-0.3f, 0.3f)) * force2, ForceMode.Impulse);
  }
  
  private void updateAdditionalParticles()
  {
    // update orientation of pipe filters
    _pipeSmoke2.transform.eulerAngles = new Vector3(0.0f, _pipeSmoke2.transform.eulerAngles.y, 0.0f);
    
    // check if pipe filters are diveted under water, so stop the particle effects
    float hullHitPointsPercentage = 100.0f*_hullHitpoints/_maxHullHitPoints;
    
    // check if pipe is under water, particles would be visible then, so stop them, or hull damage would look bizarre
    if (_pipe2.position.y < 0.0f || hullHitPointsPercentage < 40.0f)
    {
      _pipeSmoke2.Stop();
    }
  }
}
