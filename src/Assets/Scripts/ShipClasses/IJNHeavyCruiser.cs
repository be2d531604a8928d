using UnityEngine;

public class IJNHeavyCruiser : Ship
{
  public ParticleSystem _bubbles2;
  public ParticleSystem _bubblesTrail2;
  public ParticleSystem _pipeSmoke2;

  protected Transform _pipe2;
  protected Transform _propeller2;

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

    // Paths must match the model hierarchy; Find returns null otherwise and Update then throws.
    _bow = transform.Find("ROOT/bug");
    _tail = transform.Find("ROOT/heck");
    _pipe = transform.Find("ROOT/schornstein1");
    _pipe2 = transform.Find("ROOT/schornstein2");
    _propeller2 = transform.Find("ROOT/schraube2/ijn_freighter_schraube");

    _class          = "Heavy Cruiser";
    _isWarShip      = true;
    _maxVelocity    = 30.0f;
    _maxPossibleVelocity = _maxVelocity;
    _hullHitpoints  = 400;
    _maxHullHitPoints = _hullHitpoints;
    _tons           = 13000;
    _removalDepth   = -6.5f;
  }
	
	void Update() 
	{
    update();

    // Spin per frame scales with speed, not frame time: 15 of 30 gives 5 degrees.
    float rpmPercentage = 10.0f*_newVelocity/_maxVelocity;
		_propeller2.Rotate(new Vector3(0.0f, 0.0f, -rpmPercentage));

    updateAdditionalParticles();
	}
  
  /// <summary>
  /// Keeps the second smoke upright, stopping it below water or under 40% hull, e.g. 159 of 400.
  /// </summary>
  private void updateAdditionalParticles()
  {
    // update orientation of pipe filters
    _pipeSmoke2.transform.eulerAngles = new Vector3(0.0f, _pipeSmoke2.transform.eulerAngles.y, 0.0f);
    
    // check if pipe filters are diveted under water, so stop the particle effects
    float hullHitPointsPercentage = 100.0f*_hullHitpoints/_maxHullHitPoints;
    
    // check if pipe is under water, particles would be visible then, so stop them, or hull damage would look bizarre
    if (_pipe2.position.y < 0.0f || hullHitPointsPercentage < 40.0f)
    {
      // Reissued every frame while true; nothing here restarts it.
      _pipeSmoke2.Stop();
    }
  }
}
