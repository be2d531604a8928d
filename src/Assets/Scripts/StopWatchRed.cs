/*
 * Turns a second stopwatch hand to a target set by startClock and animates it there; rewind then
 * eases it back toward zero. All of its animation runs after the visibility check, so it pauses
 * while neither PeriscopeView nor UZOView is active.
 */
using UnityEngine;

public class StopWatchRed : MonoBehaviour {

	ViewStateManager _viewStateManager;

	Submarine _submarine;
	
	tk2dSprite _sprite;
	
	float _angle;
	float _currentDeltaAngle;
	
	bool _rewindStarted;
	
	void Start () 
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_sprite = gameObject.GetComponent<tk2dSprite>();
		
		_rewindStarted = false;
	}
	
	void Update () 
	{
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
		
		int distFromLastTorpedoFire = _submarine.getLastTorpedoFireDistanceToTarget();
		if (distFromLastTorpedoFire > 0 && _submarine.getLastTorpedo())
		{
			float lastTorpedoFireTime = _submarine.getLastTorpedoFireTime();
			
			float timeForTorpedo = distFromLastTorpedoFire / 23.664423f;
			
			int timeDelta = (int) (timeForTorpedo - (UnityEngine.Time.time - lastTorpedoFireTime));
		}
		
		// The offset shrinks to 1% per second, so one second after startClock(10) the hand reads
		// about -59.4.
		_currentDeltaAngle *= Mathf.Pow(0.01f, Time.deltaTime);
		
		if (_rewindStarted)
		{
			_angle *= Mathf.Pow(0.01f, Time.deltaTime);
		}
		
		_sprite.transform.eulerAngles = new Vector3(0.0f, 0.0f, _angle + _currentDeltaAngle);
	}
	
	public void startClock(float time)
	{
		// Six degrees per unit of time: time 10 gives a target of -60, and the offset of +60 makes
		// the hand start drawn at 0.
		_angle = -6.0f * time;
		
		_currentDeltaAngle = -_angle;
		
		_rewindStarted = false;
	}
	
	public void rewind()
	{
		_rewindStarted = true;
	}
}
