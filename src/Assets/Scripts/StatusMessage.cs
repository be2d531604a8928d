/*
 * Drives one on-screen status line. init sets its text and start time, StatusMessageList sets its
 * slot through updatePosition, and each Update places it, fades it and flags it for removal. The
 * text is hidden in LogView, outside GAME_PATROL_ACTION and once game over is requested. Its timer
 * keeps running on real time meanwhile, so a line can expire while hidden.
 */
using UnityEngine;

public class StatusMessage : MonoBehaviour {
	
	Submarine _submarine;
	
	StateManager _stateManager;
	
	ViewStateManager _viewStateManager;
	
	Camera _tk2dCamera;
	
	tk2dTextMesh _text;
	tk2dCameraAnchor _textAnchor;
	
	float _startTime;
	
	bool _canBeRemoved;
	
	int _numberOfMessage;
	
	float _duration;
	float _fadeOutTime;
	
	void Start()
	{
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		
		_text = gameObject.GetComponent<tk2dTextMesh>();
		_textAnchor = _text.GetComponent<tk2dCameraAnchor>();
		
		_canBeRemoved = false;
		_duration = 10.0f;
		_fadeOutTime = 2.0f;
		
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		
		// Re-parenting under the tk2d camera and anchoring to it makes AnchorOffsetPixels measured
		// against that camera.
		_textAnchor.transform.parent = _tk2dCamera.transform;
		
		_textAnchor.AnchorCamera = _tk2dCamera;
	}
	
	public void init(string text)
	{
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		
		_text = gameObject.GetComponent<tk2dTextMesh>();
		_textAnchor = _text.GetComponent<tk2dCameraAnchor>();
		
		_textAnchor.AnchorOffsetPixels = new Vector2(20.0f, -436.0f);
		
		_startTime = Time.realtimeSinceStartup;
		
		_text.text = text;
		_text.Commit();
		
		_canBeRemoved = false;
	}
	
	public void updatePosition(int number)
	{
		_numberOfMessage = number;
	}
	
	public bool canBeRemoved()
	{
		return _canBeRemoved;
	}
	
	void Update()
	{
		StateManager.State state = _stateManager.getCurrentState();
		StateManager.State requestedState = _stateManager.getRequestedState();
		
		ViewStateManager.State currentScreen = _viewStateManager.getCurrentState();
		
		if (currentScreen == ViewStateManager.State.LogView || 
			state != StateManager.State.GAME_PATROL_ACTION ||
			requestedState == StateManager.State.GAME_PATROL_GAME_OVER) 
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		
		// Each slot moves the line up 26 pixels: slot 0 sits at -436, slot 2 at -384.
		_textAnchor.AnchorOffsetPixels = new Vector2(20.0f, -436.0f + 26.0f * _numberOfMessage);
		
		// Alpha starts at zero, so once the duration has passed the line stays invisible until the
		// list destroys it.
		_text.color = new Color(1.0f, 0.75f, 0.0f, 0.0f);
		
		float time = Time.realtimeSinceStartup - _startTime;
		
		if (time < _duration)
		{
			if (time > (_duration - _fadeOutTime))
			{
				// Linear fade over the last _fadeOutTime seconds: with 10 and 2, at time 9 alpha
				// is (10-9)/2 = 0.5.
				float alpha = (_duration - time) / _fadeOutTime;
				_text.color = new Color(1.0f, 0.75f, 0.0f, alpha);
			}
			else
			{
				_text.color = new Color(1.0f, 0.75f, 0.0f, 1.0f);
			}
		}
		else
		{
			_canBeRemoved = true;
		}
			
	}
}
