/*
 * Shows this object's renderer and drives two music tracks from StateManager's current state each
 * frame. The patrol welcome, ship-spotted, attack-results and back-in-Midway results states play
 * the results track. The game-over state plays the game-over track, and each of these five states
 * stops the other track first. Any other state hides the renderer and stops both tracks. With the
 * music preference off, the five states still show the renderer but stop both tracks.
 */
using UnityEngine;

public class LogView : MonoBehaviour 
{
	private StateManager _stateManager = null;
	private AudioSource _gameOverMusic = null;
	private AudioSource _resultsMusic = null;
	
	// Use this for initialization
	void Start ()
	{
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		
		_gameOverMusic = GameObject.Find("Game Over Music").GetComponent<AudioSource>();
		_resultsMusic = GameObject.Find("Results Music").GetComponent<AudioSource>();		
		
		// Both tracks keep playing while the AudioListener is paused.
		_gameOverMusic.ignoreListenerPause = true;
		_resultsMusic.ignoreListenerPause = true;
		
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		StateManager.State state = _stateManager.getCurrentState();
		
		// This runs every frame, so Play is called only when the track is not already playing,
		// which keeps it from restarting.
		switch(state)
		{
		case StateManager.State.GAME_PATROL_WELCOME:
			if(Preferences._instance._musicOn)
			{
				if(_gameOverMusic.isPlaying)
				{
					_gameOverMusic.Stop();
				}
				
				if(!_resultsMusic.isPlaying)
				{
					_resultsMusic.Play();
				}
			}	
			else
			{
				stopMusic();	
			}
			
			gameObject.GetComponent<Renderer>().enabled = true;					
			
			break;
		case StateManager.State.GAME_PATROL_SHIP_SPOTTED:
			if(Preferences._instance._musicOn)
			{
				if(_gameOverMusic.isPlaying)
				{
					_gameOverMusic.Stop();
				}
				
				if(!_resultsMusic.isPlaying)
				{
					_resultsMusic.Play();
				}
			}	
			else
			{
				stopMusic();	
			}
			
			gameObject.GetComponent<Renderer>().enabled = true;						
			
			break;			
		case StateManager.State.GAME_PATROL_ATTACK_RESULTS:
			if(Preferences._instance._musicOn)
			{
				if(_gameOverMusic.isPlaying)
				{
					_gameOverMusic.Stop();
				}
				
				if(!_resultsMusic.isPlaying)
				{
					_resultsMusic.Play();
				}
			}	
			else
			{
				stopMusic();	
			}
			
			gameObject.GetComponent<Renderer>().enabled = true;							
			
			break;
		case StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS:
			if(Preferences._instance._musicOn)
			{
				if(_gameOverMusic.isPlaying)
				{
					_gameOverMusic.Stop();
				}
				
				if(!_resultsMusic.isPlaying)
				{
					_resultsMusic.Play();
				}
			}	
			else
			{
				stopMusic();	
			}
			
			gameObject.GetComponent<Renderer>().enabled = true;						
			
			break;				
		case StateManager.State.GAME_PATROL_GAME_OVER:	
			if(Preferences._instance._musicOn)
			{
				if(_resultsMusic.isPlaying)
				{
					_resultsMusic.Stop();
				}
				
				if(!_gameOverMusic.isPlaying)
				{
					_gameOverMusic.Play();
				}
			}	
			else
			{
				stopMusic();	
			}
			
			gameObject.GetComponent<Renderer>().enabled = true;			
		
			break;
		default:
			stopMusic();
			
			gameObject.GetComponent<Renderer>().enabled = false;
			
			break;
		}
	}
	
	/// <summary>
	/// Stops whichever tracks are playing. With neither playing it does nothing.
	/// </summary>
	private void stopMusic()
	{
		if(_resultsMusic.isPlaying)
		{
			_resultsMusic.Stop();
		}
				
		if(_gameOverMusic.isPlaying)
		{
			_gameOverMusic.Stop();
		}		
	}
}
