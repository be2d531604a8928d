/*
 * Turns a stopwatch hand that startClock sets running from zero, stop freezes and rewind eases
 * back toward zero. The hand advances on game time scaled by the Session time warp. It keeps
 * advancing while the watch is hidden, since only the drawing is limited to PeriscopeView and
 * UZOView.
 */
using UnityEngine;

public class StopWatchBlack : MonoBehaviour {

	ViewStateManager _viewStateManager;

	Submarine _submarine;
	
	Session _session;
	
	tk2dSprite _sprite;
	
	float _accumulatedTime;
	float _angle;
	
	bool _hasStarted;
	bool _stop;
	
	bool _rewindStarted;
	
	void Start () 
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		_sprite = gameObject.GetComponent<tk2dSprite>();
		
		_accumulatedTime = 0.0f;
		_angle = 0.0f;
		
		_hasStarted = false;
		_stop = false;
		
		_rewindStarted = false;
	}
	
	void Update () 
	{
		if (_hasStarted)
		{
			int distFromLastTorpedoFire = _submarine.getLastTorpedoFireDistanceToTarget();
			if (distFromLastTorpedoFire > 0 && _submarine.getLastTorpedo())
			{
				float lastTorpedoFireTime = _submarine.getLastTorpedoFireTime();
				
				float timeForTorpedo = distFromLastTorpedoFire / 23.664423f;
				
				int timeDelta = (int) (timeForTorpedo - (UnityEngine.Time.time - lastTorpedoFireTime));
			}
			
			float timeWarp = _session.getTimeWarp();
			
			_accumulatedTime += Time.deltaTime * timeWarp;
			
			// Ticks in 1.2 degree steps per 0.2 seconds of warped time, 6 degrees a second, so a
			// full turn takes 60 seconds at warp 1. The remainder carries over, but at most one
			// step is taken per frame.
			if (_accumulatedTime > 0.2f)
			{
				_accumulatedTime -= 0.2f;
				
				if (_stop == false)
				{
					_angle -= 1.2f;
				}
			}
		}
		
		if (_rewindStarted)
		{
			// Exponential decay: each second leaves 1% of the angle, so -60 becomes about -0.6
			// after one second.
			_angle *= Mathf.Pow(0.01f, Time.deltaTime);
		}
		
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
	
		bool inPeriscope = currentState == ViewStateManager.State.PeriscopeView;
		bool inUzo = currentState == ViewStateManager.State.UZOView;
		
		if (!inPeriscope && !inUzo)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		
		_sprite.transform.eulerAngles = new Vector3(0.0f, 0.0f, _angle);
	}
	
	public void startClock()
	{
		_accumulatedTime = 0.0f;
		
		_angle = 0.0f;
		
		_hasStarted = true;
		_stop = false;
		_rewindStarted = false;
	}
	
	public void stop()
	{
		_hasStarted = false;
		_stop = true;
	}
	
	public void rewind()
	{
		_rewindStarted = true;
	}
}
