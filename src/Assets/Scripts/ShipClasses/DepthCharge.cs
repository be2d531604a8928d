/*
 * Sinks a dropped depth charge until it passes its set depth, then plays an underwater explosion
 * effect and one of eight sounds and hides the model. The spawner calls init with the entry
 * position and depth, and others poll isExploded, which turns true about one real second after
 * detonation. The object is destroyed three seconds after detonation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class DepthCharge : MonoBehaviour {

	public GameObject 	_explosion;
	
	public Vector2 		_entryPosition;  // get's set by Ship.cs
	public float 		_destructionDepth;	// get's set by the ShipsManager

	public GameObject 	_underwaterExplosion; 

	public AudioClip	_sfxExplosion1;
	public AudioClip	_sfxExplosion2;
	public AudioClip	_sfxExplosion3;
	public AudioClip	_sfxExplosion4;
	public AudioClip	_sfxExplosion5;
	public AudioClip	_sfxExplosion6;
	public AudioClip	_sfxExplosion7;
	public AudioClip	_sfxExplosion8;

	private AudioSource	_sfxExplosion;
	private Renderer	_renderer;

	private Session		_session;

	private bool 		_isExploded;
	private bool 		_destructionTriggered;
	private	float		_destructionTime;
	
	private GameObject 	_explosionInstance;

	/// <summary>
	/// Must be called after spawning; it also clears the detonation flags so the charge starts in
	/// the sinking state.
	/// </summary>
	public void init (Vector2 entryPosition, float destructionDepth) {

		_entryPosition       = entryPosition;
		_destructionDepth	 = destructionDepth;
		_isExploded          = false;
		_destructionTriggered = false;
		_destructionTime      = 0;
	}

	void Awake() {
		
		_session = GameObject.Find ("Session").GetComponent <Session>();
		_sfxExplosion = GetComponent<AudioSource>();
		_renderer = transform.GetComponentInChildren<Renderer>();
	}

	void Update () {

		if (_isExploded) {
			return;
		}

		float timeWarp = _session.getTimeWarp ();

		// Sinks 10 feet per second of game time, multiplied by the time warp; at warp 4 that is 40
		// feet per real second.
		float dy = -10f / Constants.UNIT_TO_FEET;
		transform.Translate(new Vector3 (0, dy * Time.deltaTime * timeWarp, 0), Space.World);

		// World height is converted to feet and compared against the negative destruction depth;
		// the trigger flag makes this block run only once.
		if ((Constants.UNIT_TO_FEET * transform.position.y) < -(_destructionDepth) && !_destructionTriggered) {

			// launch underwater explosion
			StartCoroutine("launchUnderwaterExplosion");
			Vector3 position = new Vector3(transform.position.x, transform.position.y, transform.position.z);

			// Destruction is scheduled 3 seconds after detonation, while the explosion effect and
			// sound play.
			Destroy (transform.gameObject, 3);

			_destructionTriggered = true;
			_destructionTime = Time.realtimeSinceStartup;
			
			_renderer.enabled = false;

			// Reseeds from the real-time clock and discards one value, as in ScreenShaker.
			Random.InitState((int)(1000 * Time.realtimeSinceStartup));
			Random.Range(0, 0);
			
			// The integer overload excludes 9, so r is 1 to 8 and exactly one clip plays.
			int r = Random.Range (1, 9);
			
			if (r == 1) {
				_sfxExplosion.PlayOneShot (_sfxExplosion1);
			} else if (r == 2) {
				_sfxExplosion.PlayOneShot (_sfxExplosion2);
			} else if (r == 3) {
				_sfxExplosion.PlayOneShot (_sfxExplosion3);
			} else if (r == 4) {
				_sfxExplosion.PlayOneShot (_sfxExplosion4);
			} else if (r == 5) {
				_sfxExplosion.PlayOneShot (_sfxExplosion5);
			} else if (r == 6) {
				_sfxExplosion.PlayOneShot (_sfxExplosion6);
			} else if (r == 7) {
				_sfxExplosion.PlayOneShot (_sfxExplosion7);
			} else if (r == 8) {
				_sfxExplosion.PlayOneShot (_sfxExplosion8);
			}
		}

		// Between detonation and this point the hidden charge keeps sinking; once isExploded is
		// true, Update returns immediately and movement stops.
		if (_destructionTriggered && ((Time.realtimeSinceStartup - _destructionTime) > 1)) {
			_isExploded = true;
		}
	}

	public bool isExploded () {
		return _isExploded;
	}

	IEnumerator launchUnderwaterExplosion() {
		// Shows the assigned effect object, then hides it again after four seconds.
		_underwaterExplosion.SetActive(true);
		yield return new WaitForSeconds(4.0f);
		_underwaterExplosion.SetActive(false);
	}
}
