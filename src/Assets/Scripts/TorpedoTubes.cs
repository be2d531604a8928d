/*
 * Tracks the submarine's six forward and four aft torpedo tubes: which tubes are loaded, when each
 * last fired, how many reloads each bank holds, and the current target. fireTorpedo empties the
 * lowest-index loaded tube of the selected bank, spawns a torpedo prefab and starts that tube's
 * red and black stop watches. update refills empty tubes from the bank's stock once the reload
 * time has passed and recounts loaded tubes. init must run before the other methods, since it
 * allocates the readiness arrays and finds the stop watches. load and save copy the ammunition
 * state to and from GameData.
 */
using UnityEngine;

public class TorpedoTubes : MonoBehaviour {

	Submarine _submarine;
	/// <summary>
	/// Torpedo prefab loaded from Resources in init; each successful shot instantiates a copy of
	/// it.
	/// </summary>
	Object _torpedo;
	Transform _currentTarget;
	Systems _systems;
	/// <summary>
	/// Time.time when a target was last chosen, or 0 while none is selected.
	/// </summary>
	float _targetSelectStartTime;
	
	// readyness and last fire timing
	bool[] _isFWDReady;
	/// <summary>
	/// Time.time of each forward tube's last launch. update measures the reload time from it, and
	/// reset sets it back to 0.
	/// </summary>
	float[] _fwdStartTime;
	bool[] _isAFTReady;
	float[] _aftStartTime;
	bool _useFWDTorpedos;
	/// <summary>
	/// init never sets this, so it holds the default 0 until the first successful shot. Because of
	/// that, the one-second guard in fireTorpedo also refuses shots before Time.time reaches 1.
	/// </summary>
	float _lastTorpedoFireTime;
	/// <summary>
	/// Range in whole meters from the submarine to the target at the last shot, or 0 if that shot
	/// had no target.
	/// </summary>
	int _lastTorpedoDistToTarget;
	float _lastTorpedoTimeToTarget;
	GameObject _lastTorpedo;
	bool _isFireSolutionReady;

	// ammunition
	int _torpedosFWD;
	/// <summary>
	/// _torpedosFWD and _torpedosAFT count reloads held outside the tubes. The InTubes counts give
	/// the loaded tubes as of the last update, load or reload.
	/// </summary>
	int _torpedosAFT;
	int _torpedosFWDInTubes;
	int _torpedosAFTInTubes;
	/// <summary>
	/// Restored by load and written back by save; nothing else in this class reads or changes it.
	/// </summary>
	float _targetLeadAngle;
	
	// running clocks
	GameObject _stopWatchRedFWD1;
	StopWatchRed _swRedFWD1;
	GameObject _stopWatchRedFWD2;
	StopWatchRed _swRedFWD2;
	GameObject _stopWatchRedFWD3;
	StopWatchRed _swRedFWD3;
	GameObject _stopWatchRedFWD4;
	StopWatchRed _swRedFWD4;
	GameObject _stopWatchRedFWD5;
	StopWatchRed _swRedFWD5;
	GameObject _stopWatchRedFWD6;
	StopWatchRed _swRedFWD6;
	GameObject _stopWatchRedAFT1;
	StopWatchRed _swRedAFT1;
	GameObject _stopWatchRedAFT2;
	StopWatchRed _swRedAFT2;
	GameObject _stopWatchRedAFT3;
	StopWatchRed _swRedAFT3;
	GameObject _stopWatchRedAFT4;
	StopWatchRed _swRedAFT4;
	GameObject _stopWatchBlackFWD1;
	StopWatchBlack _swBlackFWD1;
	GameObject _stopWatchBlackFWD2;
	StopWatchBlack _swBlackFWD2;
	GameObject _stopWatchBlackFWD3;
	StopWatchBlack _swBlackFWD3;
	GameObject _stopWatchBlackFWD4;
	StopWatchBlack _swBlackFWD4;
	GameObject _stopWatchBlackFWD5;
	StopWatchBlack _swBlackFWD5;
	GameObject _stopWatchBlackFWD6;
	StopWatchBlack _swBlackFWD6;
	GameObject _stopWatchBlackAFT1;
	StopWatchBlack _swBlackAFT1;
	GameObject _stopWatchBlackAFT2;
	StopWatchBlack _swBlackAFT2;
	GameObject _stopWatchBlackAFT3;
	StopWatchBlack _swBlackAFT3;
	GameObject _stopWatchBlackAFT4;
	StopWatchBlack _swBlackAFT4;
	
	/// <summary>
	/// Finds the submarine and all twenty stop watches by their scene names. If any name is absent,
	/// Find returns null and the GetComponent call after it throws.
	/// </summary>
	public void init() {
		// get proper submarine
		GameObject us_balao = GameObject.Find("us_balao");
		_submarine = us_balao.GetComponent<Submarine>();
		_systems = _submarine.getSystems();
		
		// get torpedo prefab
		_torpedo = Resources.Load("Torpedo");
		
		// set initial values
		_currentTarget = null;
		_targetSelectStartTime = 0.0f;
		
		_stopWatchRedFWD1 = GameObject.Find("Stop Watch Red FWD 1");
		_swRedFWD1 = _stopWatchRedFWD1.GetComponent<StopWatchRed>();
		_stopWatchRedFWD2 = GameObject.Find("Stop Watch Red FWD 2");
		_swRedFWD2 = _stopWatchRedFWD2.GetComponent<StopWatchRed>();
		_stopWatchRedFWD3 = GameObject.Find("Stop Watch Red FWD 3");
		_swRedFWD3 = _stopWatchRedFWD3.GetComponent<StopWatchRed>();
		_stopWatchRedFWD4 = GameObject.Find("Stop Watch Red FWD 4");
		_swRedFWD4 = _stopWatchRedFWD4.GetComponent<StopWatchRed>();
		_stopWatchRedFWD5 = GameObject.Find("Stop Watch Red FWD 5");
		_swRedFWD5 = _stopWatchRedFWD5.GetComponent<StopWatchRed>();
		_stopWatchRedFWD6 = GameObject.Find("Stop Watch Red FWD 6");
		_swRedFWD6 = _stopWatchRedFWD6.GetComponent<StopWatchRed>();
		_stopWatchRedAFT1 = GameObject.Find("Stop Watch Red AFT 1");
		_swRedAFT1 = _stopWatchRedAFT1.GetComponent<StopWatchRed>();
		_stopWatchRedAFT2 = GameObject.Find("Stop Watch Red AFT 2");
		_swRedAFT2 = _stopWatchRedAFT2.GetComponent<StopWatchRed>();
		_stopWatchRedAFT3 = GameObject.Find("Stop Watch Red AFT 3");
		_swRedAFT3 = _stopWatchRedAFT3.GetComponent<StopWatchRed>();
		_stopWatchRedAFT4 = GameObject.Find("Stop Watch Red AFT 4");
		_swRedAFT4 = _stopWatchRedAFT4.GetComponent<StopWatchRed>();
		_stopWatchBlackFWD1 = GameObject.Find("Stop Watch Black FWD 1");
		_swBlackFWD1 = _stopWatchBlackFWD1.GetComponent<StopWatchBlack>();
		_stopWatchBlackFWD2 = GameObject.Find("Stop Watch Black FWD 2");
		_swBlackFWD2 = _stopWatchBlackFWD2.GetComponent<StopWatchBlack>();
		_stopWatchBlackFWD3 = GameObject.Find("Stop Watch Black FWD 3");
		_swBlackFWD3 = _stopWatchBlackFWD3.GetComponent<StopWatchBlack>();
		_stopWatchBlackFWD4 = GameObject.Find("Stop Watch Black FWD 4");
		_swBlackFWD4 = _stopWatchBlackFWD4.GetComponent<StopWatchBlack>();
		_stopWatchBlackFWD5 = GameObject.Find("Stop Watch Black FWD 5");
		_swBlackFWD5 = _stopWatchBlackFWD5.GetComponent<StopWatchBlack>();
		_stopWatchBlackFWD6 = GameObject.Find("Stop Watch Black FWD 6");
		_swBlackFWD6 = _stopWatchBlackFWD6.GetComponent<StopWatchBlack>();
		_stopWatchBlackAFT1 = GameObject.Find("Stop Watch Black AFT 1");
		_swBlackAFT1 = _stopWatchBlackAFT1.GetComponent<StopWatchBlack>();
		_stopWatchBlackAFT2 = GameObject.Find("Stop Watch Black AFT 2");
		_swBlackAFT2 = _stopWatchBlackAFT2.GetComponent<StopWatchBlack>();
		_stopWatchBlackAFT3 = GameObject.Find("Stop Watch Black AFT 3");
		_swBlackAFT3 = _stopWatchBlackAFT3.GetComponent<StopWatchBlack>();
		_stopWatchBlackAFT4 = GameObject.Find("Stop Watch Black AFT 4");
		_swBlackAFT4 = _stopWatchBlackAFT4.GetComponent<StopWatchBlack>();

		// init torpedo tubes to ready
		_isFWDReady = new bool[6];
		_fwdStartTime = new float[6];
		for( int i=0; i<6; i++ )
		{
			_isFWDReady[i] = true;
			_fwdStartTime[i] = 0.0f;
		}
		_isAFTReady = new bool[4];
		_aftStartTime = new float[4];
		for( int i=0; i<4; i++ )
		{
			_isAFTReady[i] = true;
			_aftStartTime[i] = 0.0f;
		}
		
		_useFWDTorpedos = true;
		_lastTorpedoDistToTarget = 0;
		_lastTorpedo = null;
		_isFireSolutionReady = false;
		
		// The same starting amounts are repeated in reload, so a fresh start and a reload stay
		// alike only if both are changed together.
		_torpedosFWD = 10;
		_torpedosAFT = 4;
		_torpedosFWDInTubes = 6;
		_torpedosAFTInTubes = 4;
	}
	
	// Load the state from the game data
	public void load() {
		_useFWDTorpedos = GameData._instance._TorpedoTubesUseFWDTorpedos;
		_torpedosFWD = GameData._instance._TorpedoTubesTorpedosFWD;
		_torpedosAFT = GameData._instance._TorpedoTubesTorpedosAFT;
		_torpedosFWDInTubes = GameData._instance._TorpedoTubesTorpedosFWDInTubes;
		_torpedosAFTInTubes = GameData._instance._TorpedoTubesTorpedosAFTInTubes;
		// Marks the first (6 - loaded) forward tubes empty; the rest keep the ready state they
		// already had. For example, 4 saved as loaded empties tubes 0 and 1. Their start times are
		// still 0, so the next update past TORPEDO_RELOAD_TIME refills them from stock.
		if (_torpedosFWDInTubes < 6)
		{
			for( int i = 0; i < (6 - _torpedosFWDInTubes); i++ )
			{
				_isFWDReady[i] = false;
			}
		}
		if (_torpedosAFTInTubes < 4)
		{
			for( int i = 0; i < (4 - _torpedosAFTInTubes); i++ )
			{
				_isAFTReady[i] = false;
			}
		}
		_targetLeadAngle = GameData._instance._TorpedoTubesTargetLeadAngle;
	}
	
	// Saves the state to the game data
	public void save() {
		GameData._instance._TorpedoTubesUseFWDTorpedos = _useFWDTorpedos;
		GameData._instance._TorpedoTubesTorpedosFWD = _torpedosFWD;
		GameData._instance._TorpedoTubesTorpedosAFT = _torpedosAFT;
		GameData._instance._TorpedoTubesTorpedosFWDInTubes = _torpedosFWDInTubes;
		GameData._instance._TorpedoTubesTorpedosAFTInTubes = _torpedosAFTInTubes;
		GameData._instance._TorpedoTubesTargetLeadAngle = _targetLeadAngle;
	}
	
	/// <summary>
	/// Recounts loaded tubes and reloads empty ones. For example, with a stock of 10 and tube 2
	/// fired at t=5, the first update with Time.time past 5 + TORPEDO_RELOAD_TIME loads tube 2 and
	/// drops the stock to 9. With a stock of 0, empty tubes stay empty. With a stock of 1 and two
	/// tubes due, the lower index is loaded.
	/// </summary>
	public void update() {
		// count number of torpedos in tubes
		_torpedosFWDInTubes = 0;
		for( int i = 0; i < 6; i++ )
		{
			if( !_isFWDReady[i] )
			{
				if( _torpedosFWD > 0 && ( Time.time - _fwdStartTime[i] ) > Constants.TORPEDO_RELOAD_TIME )
				{
					--_torpedosFWD;
					_isFWDReady[i] = true;
					++_torpedosFWDInTubes;
				}
			}
			else
			{
				++_torpedosFWDInTubes;
			}
		}
		
		_torpedosAFTInTubes = 0;
		for( int i = 0; i < 4; i++ )
		{
			if( !_isAFTReady[i] )
			{
				if( _torpedosAFT > 0 && ( Time.time - _aftStartTime[i] ) > Constants.TORPEDO_RELOAD_TIME )
				{
					--_torpedosAFT;
					_isAFTReady[i] = true;
					++_torpedosAFTInTubes;					
				}
			}
			else
			{
				++_torpedosAFTInTubes;
			}
		}
	}

	/// <summary>
	/// Clears per-tube fire times, the target and the fire solution, but leaves readiness and
	/// ammunition counts untouched. Any tube still empty after this reloads at the next update once
	/// Time.time exceeds the reload time.
	/// </summary>
	public void reset() {
		for( int i=0; i<6; i++ )
		{
			_fwdStartTime[i] = 0.0f;
		}
		for( int i=0; i<4; i++ )
		{
			_aftStartTime[i] = 0.0f;
		}
		_currentTarget = null;
		_lastTorpedoDistToTarget = 0;
		_isFireSolutionReady = false;
	}
	
	/// <summary>
	/// Full rearm: reset first, then both banks back to the init amounts.
	/// </summary>
	public void reload() {
		reset();
		_torpedosFWD = 10;
		_torpedosAFT = 4;
		_torpedosFWDInTubes = 6;
		_torpedosAFTInTubes = 4;
		// Every tube is marked loaded directly, without drawing from the stocks just set.
		System.Array.Fill(_isFWDReady, true);
		System.Array.Fill(_isAFTReady, true);
	}
	
	public void switchTorpedoBank() {
		_useFWDTorpedos = !_useFWDTorpedos;
	}
	
	public bool useFWDTorpedos() {
		return _useFWDTorpedos;
	}

	/// <summary>
	/// Returns true only when a torpedo was launched. It returns false when under a second has
	/// passed since the last launch, when the selected bank's room status is neither OK nor
	/// REPAIRED, or when no tube in that bank is loaded. The other bank is never tried instead.
	/// </summary>
	public bool fireTorpedo(float leadAngle) {
		// do not fire twice within one second
		float secSinceLastLaunch = Time.time-_lastTorpedoFireTime;
		
		if(secSinceLastLaunch < 1.0f) {
			return false;
		}
		
		bool fwdTubesReady = (_systems.getFwdTorpedoRoomStatus()==Systems.Status.OK || _systems.getFwdTorpedoRoomStatus()==Systems.Status.REPAIRED);
		bool aftTubesReady = (_systems.getAftTorpedoRoomStatus()==Systems.Status.OK || _systems.getAftTorpedoRoomStatus()==Systems.Status.REPAIRED);
		bool ret = false;
		
		// fire a torpedo if possible
		if(_useFWDTorpedos && fwdTubesReady) {
			// tube keeps the index of the first loaded tube, so with tubes 0 and 1 empty and tube
			// 2 loaded, tube 2 fires.
			int tube = 0;
			ret = false;
			for(int i=0; i<6; i++) {
				if(_isFWDReady[i]) {
					ret = true;
					_isFWDReady[i] = false;
					_fwdStartTime[i] = Time.time;
					tube = i;
					break;
				}
			}
			
			if(ret) {
				GameData._instance._firedTorpedos++;
				
				_lastTorpedoFireTime = Time.time;
				// The torpedo spawns at the bow pivot with the submarine's rotation, and it
				// receives a null target when none is selected.
				_lastTorpedo = Instantiate(_torpedo, _submarine._bowPivot.position, _submarine.transform.rotation) as GameObject;
				_submarine.increaseTorpedosRunning();
				Torpedo torp = _lastTorpedo.GetComponent<Torpedo>();
				
				torp.setTarget(_currentTarget, leadAngle, tube);
				
				if(_currentTarget) {
					_lastTorpedoDistToTarget = (int)(Vector3.Distance(_submarine.transform.position,_currentTarget.position)*Constants.METER_PER_UNIT);
					_lastTorpedoTimeToTarget = torp.getTimeToTarget();
				}
				else {
					_lastTorpedoDistToTarget = 0;
					_lastTorpedoTimeToTarget = 0;
				}
				
				// start stop watch
				switch(tube) {
				case 0:
					_swRedFWD1.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD1.startClock();
					break;
				case 1:
					_swRedFWD2.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD2.startClock();
					break;
				case 2:
					_swRedFWD3.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD3.startClock();
					break;
				case 3:
					_swRedFWD4.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD4.startClock();
					break;
				case 4:
					_swRedFWD5.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD5.startClock();
					break;
				case 5:
					_swRedFWD6.startClock(_lastTorpedoTimeToTarget);
					_swBlackFWD6.startClock();
					break;
				}
			}
		}
		else if(!_useFWDTorpedos && aftTubesReady) {
			ret = false;
			int tube = 0;
			for(int i=0; i<4; i++) {
				if(_isAFTReady[i]) {
					ret = true;
					_isAFTReady[i] = false;
					_aftStartTime[i] = Time.time;
					tube = i;
					break;
				}
			}
			
			if(ret) {
				GameData._instance._firedTorpedos++;
				
				_lastTorpedoFireTime = Time.time;
				
				// submarine is rotated relative to world space...
				// so we rotate the submarine transform by 180 deg about the y axis
				// to find the world space of the stern of the sub
				Vector3 newRotation = new Vector3(_submarine.transform.eulerAngles.x,
								      _submarine.transform.eulerAngles.y+180.0f,
								      _submarine.transform.eulerAngles.z);
				Quaternion tailRotation = Quaternion.Euler(newRotation); // new tail rotation struct
				
				// instantiate a torpedo for the stern tube
				_lastTorpedo = Instantiate(_torpedo, _submarine._tailPivot.position, tailRotation) as GameObject;
				_submarine.increaseTorpedosRunning();
				Torpedo torp = _lastTorpedo.GetComponent<Torpedo>();
				// Aft tubes are passed to the torpedo as indices 6 to 9, after the forward tubes'
				// 0 to 5.
				torp.setTarget(_currentTarget, leadAngle, (tube+6));
					
				if(_currentTarget) {
					_lastTorpedoDistToTarget = (int)(Vector3.Distance(_submarine.transform.position,_currentTarget.position)*Constants.METER_PER_UNIT);
					_lastTorpedoTimeToTarget = torp.getTimeToTarget();
				}
				else {
					_lastTorpedoDistToTarget = 0;
					_lastTorpedoTimeToTarget = 0;
				}
				
				// start stop watch
				switch(tube) {
				case 0:
					_swRedAFT1.startClock(_lastTorpedoTimeToTarget);
					_swBlackAFT1.startClock();
					break;
				case 1:
					_swRedAFT2.startClock(_lastTorpedoTimeToTarget);
					_swBlackAFT2.startClock();
					break;
				case 2:
					_swRedAFT3.startClock(_lastTorpedoTimeToTarget);
					_swBlackAFT3.startClock();
					break;
				case 3:
					_swRedAFT4.startClock(_lastTorpedoTimeToTarget);
					_swBlackAFT4.startClock();
					break;
				}
			}
		}
		
		return ret;
	}
	
	public void setTarget(Transform target) {
		// Unity's object truthiness makes a destroyed target count as no target, which resets the
		// selection time to 0.
		if(target) {
			_targetSelectStartTime = Time.time;
		} else {
			_targetSelectStartTime = 0.0f;
		}
		_currentTarget = target;
	}
	
	public Transform getTarget() {
		return _currentTarget;
	}
	
	public float getTargetSelectTime() {
		return _targetSelectStartTime;
	}
	
	public int getLastTorpedoFireDistanceToTarget() {
		return _lastTorpedoDistToTarget;
	}
	
	public float getLastTorpedoFireTime() {
		return _lastTorpedoFireTime;
	}
	
	public GameObject getLastTorpedo() {
		return _lastTorpedo;
	}
	
	public void setFireSolutionReady(bool ready) {
		_isFireSolutionReady = ready;
	}
	
	public bool isFireSolutionReady() {
		return _isFireSolutionReady;
	}
	
	public bool isFWDReady(int tube) {
		// An out-of-range index returns false instead of throwing.
		if(tube < 0 || tube > 5) {
			return false;
		}
		return _isFWDReady[tube];
	}
	
	public bool isAFTReady(int tube) {
		if(tube < 0 || tube > 3) {
			return false;
		}
		return _isAFTReady[tube];
	}
	
	public int getFWDTorpedos() {
		// Stock plus loaded tubes, which is 10 + 6 = 16 after init. The loaded count changes only
		// in update, load and reload, so a shot lowers this total at the next update.
		return _torpedosFWD+_torpedosFWDInTubes;
	}
	
	public int getAFTTorpedos() {
		return _torpedosAFT+_torpedosAFTInTubes;
	}
}
