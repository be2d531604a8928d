/*
 * Drives one fired shell: FixedUpdate plays the submarine's incoming-shell sound once when within
 * 25 units and calls destroy when the shell sinks below the water line, and any collision calls
 * destroy with a hit. The _destructionTriggered flag makes destroy run once. That run reports the
 * shell's distance to the submarine, parks the shell far below the scene and spawns either an
 * explosion with random submarine damage or a water fountain. Update then removes the shell ten
 * seconds later.
 */
using UnityEngine;
using System;

public class IJNDestroyerBullet : MonoBehaviour
{
  public GameObject _explosion;
  public GameObject _waterFountain;

  private MainCamera _mainCamera;
  private ViewStateManager _viewStateManager;
  private Submarine _submarine;
  private GameObject _explosionInstance;
  private GameObject _waterFountainInstance;

  private float _destroyStartTime;
  private bool _destructionTriggered;

  private MeshRenderer _renderer;
  private AudioSource _explosionSound;

  private bool _incomingShellSoundPlayed;

  private void Awake()
  {
    _viewStateManager   = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
    _mainCamera         = GameObject.FindGameObjectWithTag("Main Camera Script").GetComponent<MainCamera>();
    _submarine          = _submarine= GameObject.Find("us_balao").GetComponent<Submarine>();
    _explosionSound     = GetComponent<AudioSource>();
    _renderer           = GetComponent<MeshRenderer>();
    _destroyStartTime   = 0.0f;
    _destructionTriggered = false;

    _incomingShellSoundPlayed = false;
  }

  /// <summary>
  /// Makes the shell pass through the firing ship's collider. A null collider leaves collisions
  /// unchanged.
  /// </summary>
  public void setOwnShipCollider(Collider ownShip)
  {
    if (ownShip != null)
    {
      Physics.IgnoreCollision(GetComponent<Collider>(), ownShip);
    }
  }

  void FixedUpdate()
  {
    if (_destructionTriggered)
    {
      return;
    }

    if (transform.position.y < -0.2f)
    {
      // cause a visible water fountain explosion, but no collision-based dammage or sound
      destroy(false);
    }

    float distanceToSub = Vector3.Distance(transform.position, _submarine.transform.position);
    // The flag limits the sound to the first fixed step in range, even though the check repeats
    // every step.
    if (distanceToSub < 25.0f && !_incomingShellSoundPlayed)
    {
      _incomingShellSoundPlayed = true;
      _submarine.playIncomingShellSound();
    }
  }

  void Update()
  {
    ViewStateManager.State state = _viewStateManager.getCurrentState();
    // Runs every frame, even after destruction. The shell is hidden only in periscope view with
    // the camera under water.
    if (state == ViewStateManager.State.PeriscopeView && _mainCamera.isUnderWater())
    {
      _renderer.enabled = false;
    }
    else
    {
      _renderer.enabled = true;
    }

    if (_destructionTriggered)
    {
      float now = Time.time;
      if (now - _destroyStartTime > 10)
      {
        kill();
      }
      return;
    }
  }

  void OnCollisionEnter(Collision collision)
  {
    destroy(true); // collision with ship
  }

  void destroy(bool shipHit)
  {
    // Repeated collisions or a later water-line check cannot apply damage or spawn effects twice.
    if (!_destructionTriggered)
    {
      // Uses only the x and z axes, converts to yards and truncates to an int.
      int distance = (int)(Constants.UNIT_TO_YARD*Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(_submarine.transform.position.x, _submarine.transform.position.z)));
      _submarine.setLastDestroyerBulletDistanceFromSub(distance);

      // hide the shell, no other destroy actions yet so we don't have to Instantitate stuff all the time (smoother game play)
      transform.position = new Vector3(transform.position.x, -1000.0f, transform.position.z);

      _destructionTriggered = true;
      _destroyStartTime = Time.time;


      if (shipHit)
      {
        // cause the ship damage
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        if (viewState != ViewStateManager.State.MapView)
        {
          _explosionInstance = Instantiate(_explosion);
          Vector3 newExplosionPosition = new Vector3(transform.position.x, 0.0f, transform.position.z);
          _explosionInstance.transform.position = newExplosionPosition;
          Destroy(_explosionInstance, 5.0f);
        }

        // Reseeds from real time in milliseconds just before drawing the damage count.
        UnityEngine.Random.InitState((int)(Time.realtimeSinceStartup * 1000));
        UnityEngine.Random.Range(0.0f, 0.0f);
        int minDammageCount = 1;
        int maxDammageCount = 2;
        // The int overload of Range excludes its upper bound, so Range(1, 3) yields 1 or 2 damage
        // events.
        int dammageCount = UnityEngine.Random.Range(minDammageCount, maxDammageCount + 1);
        _submarine.doRandomDamage(dammageCount);
        _explosionSound.Play();
      }
      else
      {
        // just a water fountain explosion
        _waterFountainInstance = Instantiate(_waterFountain);
        Vector3 newWaterFountainPosition = new Vector3(transform.position.x, 0.0f, transform.position.z);
        _waterFountainInstance.transform.position = newWaterFountainPosition;
        Destroy(_waterFountainInstance, 7.0f);
      }
    }
  }

  /// <summary>
  /// Reached from Update once ten seconds have passed since destroy. Spawned explosions and
  /// fountains have no parent, so they live on their own shorter timers.
  /// </summary>
  void kill()
  {
    Destroy(transform.gameObject);
  }
}
