/*
 * Shows the command center backdrop only in CommandCenterView, choosing the day or night sprite
 * from the Session when that view is entered. The renderer changes only on transitions, tracked by
 * _lastState, so if day turns to night while the view stays open the old sprite remains.
 */
using UnityEngine;

public class CommandCenterView : MonoBehaviour {
	
	Session _session;
	
	ViewStateManager _viewStateManager;
	
	tk2dSprite _sprite;
	
	ViewStateManager.State _lastState;

	void Start () 
	{
		_session = GameObject.Find("Session").GetComponent<Session>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = gameObject.GetComponent<tk2dSprite>();

		gameObject.GetComponent<Renderer>().enabled = false;
		// Starting at BridgeView makes a first frame already in CommandCenterView count as a
		// transition.
		_lastState = ViewStateManager.State.BridgeView;
	}
	
	void Update () 
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();

		bool inBridge = currentState == ViewStateManager.State.CommandCenterView;

		if (inBridge)
		{
			if (currentState != _lastState)
			{
				_lastState = currentState;

				gameObject.GetComponent<Renderer>().enabled = true;

				if (_session.isDay())
				{
					_sprite.SetSprite("control_room_day");
				}
				else
				{
					_sprite.SetSprite("control_room_night");
				}
			}
		}
		else if (currentState != _lastState)
		{
			_lastState = currentState;

			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
