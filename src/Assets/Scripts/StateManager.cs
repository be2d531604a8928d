using UnityEngine;

public class StateManager : MonoBehaviour {

	public enum State
    {
        MENU,
		GAME_INIT, 
		GAME_PATROL_WELCOME, 
		GAME_PATROL_SHIP_SPOTTED,
		GAME_PATROL_ACTION,
		GAME_PATROL_ATTACK_RESULTS,
		GAME_BACK_IN_MIDWAY_RESULTS,
		GAME_PATROL_GAME_OVER
 }

	FaderFront _fader;
	
	State _currentState;
	State _requestedState;
	
	bool _stateChangeFadeInitialized;
	float _stateChangeTime;
	float _fadeOutTime;
	float _fadeInTime;
	
	bool _mousePressed;
	
	Submarine _submarine;
	ShipsManager _shipsManager;
	PatrolArea _patrolArea;
	Session _session;
	
	void Start () 
	{
		init();
		
		if (GameData._instance._shallLoadPreviousGame)
		{
			_session.load();
		}
	}
	
	public void load()
	{
		_currentState = GameData._instance._StateManagerCurrentState;
		
		_requestedState = GameData._instance._StateManagerRequestedState;
		
		_patrolArea.setPatrolStart(new Vector2(GameData._instance._SubmarinePatrolAreaStartX, 
				GameData._instance._SubmarinePatrolAreaStartY));	
		
		_mousePressed = false;
		
#if UNITY_EDITOR
		Debug.Log("Game Loaded");
#endif
	}
	
	public void save()
	{
		GameData._instance._StateManagerCurrentState = _currentState;
		
		GameData._instance._StateManagerRequestedState = _requestedState;
		
		GameData._instance._SubmarinePatrolAreaStartX = _patrolArea.getPatrolStart().x;
		
		GameData._instance._SubmarinePatrolAreaStartY = _patrolArea.getPatrolStart().y;
		
#if UNITY_EDITOR
		Debug.Log("Game saved");
#endif
	}
	
	void init()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
		_fader = GameObject.Find("FaderFront").GetComponent<FaderFront>();
		_patrolArea = GameObject.Find("Patrol Area").GetComponent<PatrolArea>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		
		_currentState = StateManager.State.GAME_PATROL_WELCOME;
		_requestedState = _currentState;
		
		_mousePressed = false;
	}

	void Update () 
	{
		// on mouse down
		if (!_mousePressed && Input.GetMouseButton(0) && _currentState == _requestedState)
		{
			_mousePressed = true;
			
			switch (_currentState)
			{
				case StateManager.State.MENU:
				break;
				
				case StateManager.State.GAME_INIT:
				break;
				
				case StateManager.State.GAME_PATROL_WELCOME:
				
					// MUST HAPPEN ONLY ONCE!
					Random.InitState((int)(1000.0f*Time.realtimeSinceStartup));
				
					int something = Random.Range(0, 0); // just to init the rng successfully
					
					// random start position
					int startLong = 0;
					
					int rngStart  = Random.Range(0, 4);
					
					if (rngStart < 2)
					{
						startLong = Random.Range(2, 6);
					}
					else
					{
						startLong = Random.Range(0, 5);
					}
					
					_patrolArea.setPatrolStart(new Vector2(startLong, rngStart));
					
					requestState(StateManager.State.GAME_PATROL_ACTION, 0.5f, 0.5f);
				break;
					
				case StateManager.State.GAME_PATROL_SHIP_SPOTTED:
				break;
				
				case StateManager.State.GAME_PATROL_GAME_OVER:
					requestState(StateManager.State.MENU, 0.5f, 0.5f);
					LoadingScreen.show();
					UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("menu");
				break;
				
				case StateManager.State.GAME_PATROL_ATTACK_RESULTS:
					requestState(StateManager.State.GAME_PATROL_ACTION, 0.5f, 0.5f);
					_submarine.setTimeForNextContact(10.0f); // fixed at the moment
					_submarine.setNewTargetOnHoldTillLogScreenIsGone(false);
				break;
				
				case StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS:
					requestState(StateManager.State.GAME_PATROL_ACTION, 0.5f, 0.5f);
					_submarine.setTimeForNextContact(10.0f); // fixed at the moment
					_submarine.setNewTargetOnHoldTillLogScreenIsGone(false);
				break;
			}
		}
		
		// on mouse up
		if (_mousePressed && !Input.GetMouseButton(0)) _mousePressed = false;
		
		switch (_currentState)
		{
			case StateManager.State.MENU:
			break;
			
			case StateManager.State.GAME_INIT:
			break;
			
			case StateManager.State.GAME_PATROL_WELCOME:
			break;
			
			case StateManager.State.GAME_PATROL_SHIP_SPOTTED:
			break;
			
			case StateManager.State.GAME_PATROL_ACTION:
			
				if (_submarine.isDestroyed() && (_requestedState != StateManager.State.GAME_PATROL_GAME_OVER))
				{
					requestState(StateManager.State.GAME_PATROL_GAME_OVER, 3, 1);
				}
				
				if (_submarine.ranOutOfResources() && (_requestedState != StateManager.State.GAME_PATROL_GAME_OVER))
				{
					requestState(StateManager.State.GAME_PATROL_GAME_OVER, 3, 1);
				}
				
				if (_session.getClockYear() == 1945 && _session.getClockMonth() == 5 && (_requestedState != StateManager.State.GAME_PATROL_GAME_OVER))
				{
					Preferences._instance._isSavedGameAvailable = false;
					Preferences._instance.save(false);
					requestState(StateManager.State.GAME_PATROL_GAME_OVER, 3, 1);
				}
			
			break;
			
			case StateManager.State.GAME_PATROL_ATTACK_RESULTS:
			break;
			
			case StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS:
			break;
			
			case StateManager.State.GAME_PATROL_GAME_OVER:
			break;
		}
		
		if (_currentState != _requestedState)
		{
			// if we are in state change mode
			
			float stateChangeDelta = Time.time - _stateChangeTime;
			
			if (stateChangeDelta < _fadeOutTime)
			{
				if (_stateChangeFadeInitialized == false)
				{
					_fader.startFade(false);
					
					_stateChangeFadeInitialized = true;
				}
			}
			else
			{
				_currentState = _requestedState;
				_fader.startFade(true);
				_stateChangeFadeInitialized = false;
			}
		}
	}
	
	public void requestState(State state, float fadeOutTime, float fadeInTime)
	{
		if (state == StateManager.State.GAME_PATROL_GAME_OVER)
		{
			_session.setTimeWarp(1);
		}
		
		_fadeOutTime = fadeOutTime;
		_fadeInTime = fadeInTime;
		
		_fader.setFadeTime(_fadeOutTime, _fadeInTime);
		
		// current state is still active
		
		_requestedState = state;
		_stateChangeTime = Time.time; 
		_stateChangeFadeInitialized = false;
		
		if (_fadeOutTime < 0.01f)
			_currentState = _requestedState;
	}
	
	public State getCurrentState()
	{
		return _currentState;
	}
	
	public State getRequestedState()
	{
		return _requestedState;
	}
}
