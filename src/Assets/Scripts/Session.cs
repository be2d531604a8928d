/*
 * Keeps the game clock and time warp in step with the sky system and coordinates saving and
 * loading of the whole session. Update sets the sky's day length from the time warp each frame and
 * copies the sky cycle into the clock fields read by the getters. load re-resolves scene
 * references, asks GameData to load, then pushes the stored date, hour and warp into the sky and
 * calls load on each manager. save does the reverse and is also run when the application quits or
 * is paused.
 */
using UnityEngine;

public class Session : MonoBehaviour {

    /// <summary>
    /// Cached copies of the sky cycle, refreshed every frame in Update, so getters return the value
    /// from the last frame.
    /// </summary>
    private int _clockHours;
    private int _clockMinutes;
    private int _clockSeconds;
    private int _clockDay;
    private int _clockMonth;
    private int _clockYear;
    
    /// <summary>
    /// Time multiplier; increase and decrease step it along 1, 2, 4, 8, 16, 32.
    /// </summary>
    private int _timeWarp;
    
    private TOD_Sky          _todSky;
    private TOD_Time         _todTime;
    private Submarine        _submarine;
    private ShipsManager     _shipsManager;
    private Weather          _weather;
    private ViewStateManager _viewStateManager;
    private StateManager     _stateManager;
    private DialogManager    _dialogManager;
    
    private bool _isLoadingFinished;

    void OnApplicationQuit () {

        // Saving needs the StateManager found in init; without it quitting or pausing saves
        // nothing.
        if (_stateManager != null) {
            save();
        }
    }

    void OnApplicationPause (bool pauseStatus) {

		// Only the pause transition saves, not resuming.
		if (pauseStatus) {
        	if (_stateManager != null) {
            	save();
        	}
		}
    }

    void Start () {
		
		LoadingScreen.hide ();

        init ();
    }
    
    /// <summary>
    /// Weather, StateManager, ViewStateManager and ShipsManager may be absent and are only fetched
    /// when found; the sky dome, submarine and DialogManager are looked up without checks.
    /// </summary>
    void init () {
	    
        _todSky     = GameObject.FindWithTag ("Sky Dome").GetComponent <TOD_Sky> ();
        _todTime    = _todSky.GetComponent <TOD_Time> ();
    
        _submarine  = GameObject.Find ("us_balao").GetComponent <Submarine> ();

        if (GameObject.Find ("Weather") != null) {
            _weather = GameObject.Find ("Weather").GetComponent <Weather> ();
        }

        _stateManager = null;
        if (GameObject.Find ("StateManager") != null) {
            _stateManager = GameObject.Find ("StateManager").GetComponent <StateManager> ();
        }

        if (GameObject.Find ("ViewStateManager") != null) {
            _viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager> ();
        }

		_dialogManager = GameObject.Find ("DialogManager").GetComponent <DialogManager> ();

        if (GameObject.Find ("ShipsManager") != null) {
            _shipsManager = GameObject.Find ("ShipsManager").GetComponent <ShipsManager> ();
        }

        if (_todSky) {
            _clockHours   = (int)_todSky.Cycle.Hour;
            // Hour is fractional, for example 14.51: hours 14, minutes (int)30.6 = 30, seconds
            // (int)1836 - 1800 = 36.
            _clockMinutes = (int)(60 * (_todSky.Cycle.Hour - _clockHours));
            _clockSeconds = (int)(3600 * (_todSky.Cycle.Hour - _clockHours)) - (60 * _clockMinutes);
            _clockDay     = _todSky.Cycle.Day;
            _clockMonth   = _todSky.Cycle.Month;
            _clockYear    = _todSky.Cycle.Year;
        } else {
            // Without a sky the clock starts at 10:00:00 and day, month and year stay at their
            // defaults.
            _clockHours   = 10;
            _clockMinutes = 0;
            _clockSeconds = 0;
        }

        _timeWarp = 1;
    }
    
    void Update () {

		// When the submarine reports time warp as not possible, any warp above 4 is pulled back to
		// 4 every frame.
		if (_submarine && !_submarine.isTimeWarpPossible() && (_timeWarp > 4)) {
			_timeWarp = 4;
		}

        // A full day lasts 1440 real minutes at warp 1 and 45 minutes at warp 32.
        float m = 1440f / _timeWarp;
        _todTime.DayLengthInMinutes = m;
        
        _clockHours   = (int)_todSky.Cycle.Hour;
        _clockMinutes = (int)(60 * (_todSky.Cycle.Hour - _clockHours));
        _clockSeconds = (int)(3600 * (_todSky.Cycle.Hour - _clockHours)) - (60 * _clockMinutes);
        _clockDay     = _todSky.Cycle.Day;
        _clockMonth   = _todSky.Cycle.Month;
        _clockYear    = _todSky.Cycle.Year;
    }
    
    public bool isLoadingFinished () {
        
        return _isLoadingFinished;
    }

    public void load () {
        
        // isLoadingFinished reports false until the whole load below has run.
        _isLoadingFinished = false;
        
        init ();
        
        bool result = GameData._instance.load ();
        // On success the stored date, hour and warp are written into the sky, then each manager is
        // asked to load its own state.
        if (result) {
            
            // set data
            _todSky.Cycle.Year  = GameData._instance._SessionTodSkyYear;
            _todSky.Cycle.Month = GameData._instance._SessionTodSkyMonth;
            _todSky.Cycle.Day   = GameData._instance._SessionTodSkyDay;
            _todSky.Cycle.Hour  = GameData._instance._SessionTodSkyHours;
            
            _timeWarp           = GameData._instance._SessionTimeWarp;

            _submarine.load ();
            _stateManager.load ();
            _dialogManager.load ();
            _viewStateManager.load ();
            _weather.load ();
            _shipsManager.load();
        } else {
            // When GameData reports no data, references and the clock are initialised again and
            // the managers keep their current state.
            init ();
        }
        
        _isLoadingFinished = true;
    }
    
    public void save () {
        
        // Training battles are never saved and do not mark a saved game as available.
        if (GameData._instance._isTrainingBattle) {
            return;
        }
        
        // set data
        GameData._instance._SessionTodSkyYear  = _todSky.Cycle.Year;
        GameData._instance._SessionTodSkyMonth = _todSky.Cycle.Month;
        GameData._instance._SessionTodSkyDay   = _todSky.Cycle.Day;
        GameData._instance._SessionTodSkyHours = _todSky.Cycle.Hour;
        
        GameData._instance._SessionTimeWarp    = _timeWarp;

        // Each component's save runs before GameData.save, then Preferences records that a saved
        // game exists.
        _submarine.save ();
        _stateManager.save ();
        _dialogManager.save ();
        _viewStateManager.save ();
        _weather.save ();
        _shipsManager.save();

        GameData._instance.save ();
        
        Preferences._instance._isSavedGameAvailable = true;
        Preferences._instance.save (false);                
    }

    public int getSunriseHour () {
        return (int) _todSky.SunriseTime;
    }

    public int getSunriseMinutes () {
        // SunriseTime 6.75 gives hour 6 and minutes 45.
        return (int) (60 * (_todSky.SunriseTime - (int)_todSky.SunriseTime));
    }

    public int getSunsetHour () {
        return (int) _todSky.SunsetTime;
    }

    public int getSunsetMinutes () {
        return (int) (60 * (_todSky.SunsetTime - (int)_todSky.SunsetTime));
    }

	public void increaseTimeWarp () {

		// 32 is the top step; 4 is also the top when the submarine reports warp as not possible.
		if (_timeWarp == 32) {
			return;
		}

		if (!_submarine.isTimeWarpPossible() && (_timeWarp == 4)) {
			return;
		}

		// Values outside the power-of-two ladder match no case and are left unchanged.
		switch (_timeWarp) {
		case 1:
			_timeWarp = 2;
			break;
		case 2:
			_timeWarp = 4;
			break;
		case 4:
			_timeWarp = 8;
			break;
		case 8:
			_timeWarp = 16;
			break;
		case 16:
			_timeWarp = 32;
			break;
		}
	}

	public void decreaseTimeWarp () {

		if (_timeWarp == 1) {
			return;
		}

		switch (_timeWarp) {
		case 32:
			_timeWarp = 16;
			break;
		case 16:
			_timeWarp = 8;
			break;
		case 8:
			_timeWarp = 4;
			break;
		case 4:
			_timeWarp = 2;
			break;
		case 2:
			_timeWarp = 1;
			break;
		}
	}
	
	public void setTimeWarp (int timeWarp) {
		// No range check here; a value off the 1 to 32 ladder is not moved by increase or
		// decrease, and Update divides 1440 by it.
		_timeWarp = timeWarp;
	}
	
	public int getTimeWarp () {
		return _timeWarp;
	}

	public int getClockSeconds () {
		return _clockSeconds;
	}

	public int getClockMinutes () {
		return _clockMinutes;
	}

	public int getClockHours () {
		return _clockHours;
	}

	public int getClockDay () {
		return _clockDay;
	}

	public int getClockMonth () {
		return _clockMonth;
	}

	public int getClockYear () {
		return _clockYear;
	}
	
	public bool isDay () {
		
		return _todSky.IsDay;
	}
	
	public void setRandomTime () {
	
		// The integer overload excludes the upper bound, so the new hour is a whole number from 0
		// to 23.
		_todSky.Cycle.Hour = Random.Range (0, 24);
	}	
}
