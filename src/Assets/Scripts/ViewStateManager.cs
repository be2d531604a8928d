/*
 * Holds the current camera view and carries out requested changes with a fade. requestState
 * records the target view and fade settings; Update fades out over the fade time, then commits the
 * change and fades back in through the back or front fader. The switch methods decide where each
 * toggle leads, using the previous view and the last view outside the map and system screens to
 * find the way back. Other scripts poll getCurrentState each frame.
 */
using UnityEngine;

public class ViewStateManager : MonoBehaviour
{
	public FaderFront _faderFront;
	public FaderBack _faderBack;

    private Submarine _submarine = null;
	private Session _session = null;

	private State _currentViewState;
	/// <summary>
	/// Differs from _currentViewState only while a change is pending; isChangeInProgress relies on
	/// this.
	/// </summary>
	private State _requestedViewState;
	private State _previousViewState;
	/// <summary>
	/// The last view left that was neither MapView nor SystemView; it is used to get back from the
	/// map after visiting the system screen.
	/// </summary>
	private State _initialViewState;
	
	/// <summary>
	/// Ensures the fade-out starts only once per change.
	/// </summary>
	private bool _stateChangeFadeInitialized;
	private float _stateChangeTime;
	private float _fadeTime;
	private bool _useBackgroundFader;
	private TOD_Sky _todSky;

	public enum State
	{
		StandardView,
		BridgeView,
		UZOView,
		GunView,
		PeriscopeView,
		CommandCenterView,
		SystemView,
		MapView,
		LogView,
		FreeView
	}
	
	/// <summary>
	/// Calls init first so that scene references are found, then overwrites the four states with
	/// saved values. Fade settings are not saved and go back to a 2 second background fade.
	/// </summary>
	public void load()
	{
		init ();
		_currentViewState = GameData._instance._ViewStateManagerCurrentViewState;
		_requestedViewState = GameData._instance._ViewStateManagerRequestedViewState;
		_previousViewState = GameData._instance._ViewStateManagerPreviousViewState;
		_initialViewState = GameData._instance._ViewStateManagerInitialViewState;	
		_stateChangeFadeInitialized = false;
		_stateChangeTime = 0.0f;
		_fadeTime = 2.0f;
		_useBackgroundFader = true;
	}
	
	public void save()
	{
		GameData._instance._ViewStateManagerCurrentViewState = _currentViewState;
		GameData._instance._ViewStateManagerRequestedViewState = _requestedViewState;
		GameData._instance._ViewStateManagerPreviousViewState = _previousViewState;
		GameData._instance._ViewStateManagerInitialViewState = _initialViewState;
	}

	void Start()
	{
		// When a saved game will be loaded, init is left to load, which calls it itself.
		if (!GameData._instance._shallLoadPreviousGame) {
			init ();
		}
	}

	void init()
	{
        _submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
		_session = GameObject.Find("Session").GetComponent <Session>();
		_currentViewState = State.BridgeView;
		_requestedViewState = _currentViewState;		
		_previousViewState = _currentViewState;
		_initialViewState = _currentViewState;		
		_stateChangeFadeInitialized = false;
		_stateChangeTime = 0.0f;
		_fadeTime = 2.0f;
		_useBackgroundFader = true;
		_todSky = GameObject.FindWithTag ("Sky Dome").GetComponent <TOD_Sky>();
	}

	// Update is called once per frame
	void Update ()
	{			
		if (_requestedViewState == _currentViewState) {
			return;
		}

		// Example: requestState with 0.25 at Time.time 10 fades out until 10.25; the first frame
		// at or after that commits the new view and starts the fade-in.
		float time = Time.time - _stateChangeTime;
		
		if (time < _fadeTime) {
			if (!_stateChangeFadeInitialized) {
				if (_useBackgroundFader) {
					_faderBack.startFade(false);
				} else {
					_faderFront.startFade(false);
				}
				_stateChangeFadeInitialized = true;
			}
		} else {
			// Leaving the map or system screen keeps the earlier _initialViewState, so
			// switchMapView can return past them.
			if (_currentViewState != State.MapView && _currentViewState != State.SystemView) {
				_initialViewState = _currentViewState;
			}
			_previousViewState = _currentViewState;
			_currentViewState = _requestedViewState;
			if (_useBackgroundFader) {
				_faderBack.startFade(true);
			} else {
				_faderFront.startFade(true);
			}
			
			_stateChangeFadeInitialized = false;
		}
    }

	public void requestState(State state, float fadeTime, bool useBackgroundFader)
	{
		_fadeTime = fadeTime;
		_useBackgroundFader = useBackgroundFader;
		if (useBackgroundFader) {
			_faderBack.setFadeTime(_fadeTime);
		} else {
			_faderFront.setFadeTime(_fadeTime, _fadeTime);
		}
		
		_requestedViewState = state;
		
		_stateChangeTime = Time.time;
		_stateChangeFadeInitialized = false;
		
		// A near-zero fade commits at once, so Update returns early on the next frame and never
		// starts a fade. This path also skips the _initialViewState update that Update performs.
		if (fadeTime < 0.01f) {
			_previousViewState = _currentViewState;
			_currentViewState = _requestedViewState;
		}
	}

	public State getCurrentState()
	{
		return _currentViewState;
	}
	
	public State getPreviousState()
	{
		return _previousViewState;
	}

	public bool isChangeInProgress()
	{
		return _currentViewState != _requestedViewState;
	}

	/// <summary>
	/// Leaving the map always resets time warp to 1, then picks the return view in this order: the
	/// initial view if the map was opened from the system screen, the command center when
	/// submerged, the previous view, or the bridge if the previous view equals the current one.
	/// </summary>
	public void switchMapView()
	{
		if (_currentViewState == State.MapView) {
			_session.setTimeWarp(1);
			if (_previousViewState == State.SystemView) {
				requestState(_initialViewState, 0.25f, false);
			} else if (_submarine.isUnderWater()) {
				requestState(State.CommandCenterView, 0.25f, false);
			} else if (_currentViewState != _previousViewState) {
				requestState(_previousViewState, 0.25f, false);
			} else {
				requestState(State.BridgeView, 0.25f, false);
			}
		} else {
			requestState(State.MapView, 0.25f, false);
		}
	}

	public void switchSystemView()
	{
		// Returns to whichever view was current before the system screen.
		if (_currentViewState == State.SystemView) {
			requestState(_previousViewState, 0.25f, false);
		} else {
			requestState(State.SystemView, 0.25f, false);
		}
	}
	           
	public void switchUzoView()
	{
		_submarine.movePeriscopeDown(false);
		if (_currentViewState == State.UZOView) {
			requestState(State.BridgeView, 0f, true);
		} else {
			requestState(State.UZOView, 0f, true);
		}
	}
	           
	public void switchGunView()
	{
		_submarine.movePeriscopeDown(false);
		if (_currentViewState == State.GunView) {
			requestState(State.BridgeView, 0f, true);
		} else {
			_submarine.playSecureFromBattleStationsSound();
			requestState(State.GunView, 0f, true);
		}
	}

	public void switchBridgeView()
	{
		_submarine.movePeriscopeDown(false);
		if (_currentViewState == State.BridgeView) {
			requestState(State.StandardView, 0f, true);
		} else {
			requestState(State.BridgeView, 0f, true);
		}
	}		           

	public void switchToStandardView()
	{
		_submarine.movePeriscopeDown(false);
		requestState(State.StandardView, 0f, true);
	}	
	
	public void switchToFreeView()
	{
		requestState(State.FreeView, 0f, true);
	}

    /// <summary>
    /// Leaving the periscope goes to the standard view, not to the view used before it.
    /// </summary>
    public void switchPeriscopeView()
    {
        if (_currentViewState == State.PeriscopeView) {
            requestState(State.StandardView, 0f, true);
            _submarine.movePeriscopeDown (true);
        } else {
            requestState(State.PeriscopeView, 0f, true);
            _submarine.movePeriscopeUp();
        }
    }

	public void switchLogView()
	{
		if (_currentViewState == State.LogView) {
			requestState(_previousViewState, 0.25f, false);
		} else {
			requestState(State.LogView, 0.25f, false);
		}
	}

	/// <summary>
	/// Enables the sky dome for the bridge, periscope, standard, free, UZO and gun views, and
	/// disables it for the command center, map, system and log views. Each case checks activeSelf
	/// so that SetActive is called only when the state changes.
	/// </summary>
	private void setSkyState()
	{
		switch (_currentViewState) {
			case State.BridgeView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive (true);
				}
				break;
			case State.CommandCenterView:
				if (_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(false);
				}
				break;
			case State.MapView:
				if (_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(false);
				}
				break;
			case State.PeriscopeView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(true);
				}
				break;
			case State.StandardView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(true);
				}
				break;
			case State.FreeView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(true);
				}
				break;
			case State.SystemView:
				if (_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(false);
				}
				break;
			case State.UZOView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(true);
				}
				break;
			case State.GunView:
				if (!_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(true);
				}
				break;
			case State.LogView:
				if (_todSky.gameObject.activeSelf) {
					_todSky.gameObject.SetActive(false);
				}
				break;
		}
	}
}
