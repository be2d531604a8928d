/*
 * Animates the menu-scene submarine. Each frame it starts or stops the Music object's audio to
 * match Preferences._musicOn, spins the sonar part at 20 degrees per second, and moves the foam
 * particles and a Ceto wave overlay with the hull. Physics forces are applied separately in
 * FixedUpdate.
 */
using UnityEngine;


public class SubmarineMenu : MonoBehaviour 
{
	public ParticleSystem	_foam;
	public ParticleSystem	_foamBow;
	public Transform		_bowPivot;
	public Transform		_foamPivot;
	public Camera			_mainCamera;
	
	private AudioSource 	_music;
	private Transform 		_bow;
	private Transform 		_tower;
	private Transform 		_tail;
	private Transform 		_sonar;
	private float			_bowHeight;
	private float			_tailHeight;
	private const int 		_maxHeightCounter = 7; 
	
	private Ceto.Ocean			_ocean;
	private Ceto.WaveOverlay	_foamWaveOverlay;
	public Ceto.OverlayFoamTexture	_foamWaveOverlayTexture;
	
	// Use this for initialization
	void Start () 
	{
		_bow  = transform.Find("ROOT/bug");
 		_tower = transform.Find("ROOT/turm");
		_tail = transform.Find("ROOT/heck");
		_sonar = transform.Find("ROOT/radar");
		
		_music = GameObject.Find("Music").GetComponent<AudioSource>();
		// Music keeps playing even while AudioListener.pause is set.
		_music.ignoreListenerPause = true;
		
		_bowHeight = 0.0f;
		_tailHeight = 0.0f;
		
		_ocean = Ceto.Ocean.Instance;
		
		// The overlay is registered with the ocean's OverlayManager once here; updateParticles
		// only moves and refreshes it.
		_foamWaveOverlay = new Ceto.WaveOverlay(transform.position, transform.eulerAngles.y, new Vector2(1.5f, 3.0f), 0);
		_foamWaveOverlay.FoamTex = _foamWaveOverlayTexture;
		_ocean.OverlayManager.Add(_foamWaveOverlay);
		
		// Loaded in Start, which Unity runs before this component's first Update reads _musicOn.
		Preferences._instance.load();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Preferences._instance._musicOn) 
		{
			if (!_music.isPlaying)
			{
				_music.Play();
			}
		}
		else 
		{
			if (_music.isPlaying)
			{
				_music.Stop();
			}
		}
		
		_sonar.Rotate(new Vector3(0, 20 * Time.deltaTime, 0));
		
		updateParticles();
	}
	
	void FixedUpdate()
	{
		addBuoyancy();
	}
	
	private void addBuoyancy()
	{
		_bowHeight = 0;
		Vector3 buoyancyBow = transform.TransformDirection(50 * Vector3.up * _bowHeight);
		GetComponent<Rigidbody>().AddForceAtPosition(buoyancyBow, _bow.transform.position);
		
		float _towerHeight = 0;
		Vector3 buoyancyTower = transform.TransformDirection(Vector3.left * _towerHeight);
		GetComponent<Rigidbody>().AddForceAtPosition(buoyancyTower, _tower.transform.position);
		
		_tailHeight = 0;
		Vector3 buoyancyTail = transform.TransformDirection(50 * Vector3.up * _tailHeight);
		GetComponent<Rigidbody>().AddForceAtPosition(buoyancyTail, _tail.transform.position);
	}

	private void updateParticles() 
	{
		// The foam pivot follows the hull horizontally but stays fixed just below y 0.
		_foamPivot.position = new Vector3(transform.position.x, -0.01f, transform.position.z);
		
		_foam.startColor = new Color(1f, 1f, 1f, 1.0f);
		_foamBow.startColor = new Color(1f, 1f, 1f, 1.0f);
		
		// Centred 1 unit ahead along the hull's local forward axis and turned to its yaw;
		// UpdateOverlay then applies the changes.
		_foamWaveOverlay.Position = transform.position + transform.TransformDirection(new Vector3(0, 0, 1));
		_foamWaveOverlay.HalfSize = new Vector2(1.5f, 3.0f);
		_foamWaveOverlay.Rotation = transform.eulerAngles.y;
		
		_foamWaveOverlay.UpdateOverlay();
	}
}
