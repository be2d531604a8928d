/*
 * Projectile that ends on its first collision or on dropping below y 0. It then jumps to y -1000
 * and spawns either an explosion (ship hit, outside MapView) or a water fountain at sea level, and
 * removes itself 10 s later. A ship hit also increments GameData's hit count and passes the
 * contact point to the ship.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public	GameObject	_explosion;
	public	GameObject	_waterFountain;
	
	private	MainCamera	_mainCamera;
	private	ViewStateManager	_viewStateManager;
	private	GameObject	_submarine;
	
	private	GameObject	_explosionInstance;
	private	GameObject	_waterFountainInstance;
	
	private	float	_destroyStartTime;
	private	bool	_destructionTriggered;
	
	private	AudioSource	_explosionSound;
	
	// Use this for initialization
	void Start()
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_mainCamera = GameObject.FindGameObjectWithTag("Main Camera Script").GetComponent<MainCamera>();
		_submarine = GameObject.FindWithTag("Player");
		_explosionSound = GetComponent<AudioSource>();
		
		// The bullet never collides with the Player-tagged submarine's collider.
		Physics.IgnoreCollision(GetComponent<Collider>(), _submarine.GetComponent<Collider>());
		
		_destroyStartTime = 0.0f;
		_destructionTriggered = false;
	}
	
	void FixedUpdate()
	{
		if(_destructionTriggered) 
		{
			return;
		}
		
		if(transform.position.y < 0.0f)
		{
			destroy(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_destructionTriggered)
		{
			// Until then the object is only moved away, so its AudioSource can finish the
			// explosion sound.
			if (Time.time - _destroyStartTime > 10.0f)
			{
				kill();
			}
			
			return;
		}
	}
	
	void OnCollisionEnter(Collision collision) 
	{
		// Called before the Ship check, so any collision ends the bullet; the flag turns repeat
		// calls into no-ops.
		destroy(true);
		
		Ship ship = collision.collider.GetComponent<Ship>();
		GameObject hitObject = collision.gameObject;
		Rigidbody hitBody = hitObject.GetComponent<Rigidbody>();
		Vector3 hitPoint = collision.contacts[0].point;
		
		if (!ship)
		{
			return;
		}
		
		GameData._instance._bulletsHit++;
		
		ship.setBulletHitPosition(hitPoint);
	}
	
	private void destroy(bool shipHit)
	{
		if (!_destructionTriggered)
		{
			transform.position = new Vector3(transform.position.x, -1000.0f, transform.position.z);
		
			_destructionTriggered = true;
			_destroyStartTime = Time.time;
			if (shipHit) 
			{
				ViewStateManager.State vsmState = _viewStateManager.getCurrentState();
				if (vsmState != ViewStateManager.State.MapView) 
				{
					_explosionInstance = Instantiate(_explosion);
					// Effects are placed at y 0, not at the hit height.
					Vector3 bomb_position = new Vector3(transform.position.x, 0.0f, transform.position.z);
					_explosionInstance.transform.position = bomb_position;
					Destroy(_explosionInstance, 5.0f); 
					_explosionSound.Play();
				}	
			} 
			else 
			{
				_waterFountainInstance = Instantiate(_waterFountain);
				Vector3 bomb_position = new Vector3(transform.position.x, 0.0f, transform.position.z);
				_waterFountainInstance.transform.position = bomb_position;
				Destroy(_waterFountainInstance, 7.0f); 
			}
		}
	}
	
	private void kill() 
	{
		Destroy(transform.gameObject);
	}
}
