/*
 * Turns keyboard input into submarine and view commands each frame, ignoring all input while a
 * dialog is shown or the destroyed submarine's outer view is on. Function keys switch views, digit
 * keys set the engine telegraph and post a status message, and letter keys handle periscope depth,
 * firing and the GUI flag. Escape opens the in-game menu, and the arrow keys steer a target angle
 * that becomes a depth order on release. Each group is its own if chain, so keys from different
 * groups can act in one frame, while within a chain only the first matching key counts.
 */
using UnityEngine;

public class KeyboardHandler : MonoBehaviour
{
	private Submarine _submarine = null;
	private ViewStateManager _viewStateManager = null;
	private DialogManager _dialogManager = null;
	private Session _session = null;
	private Weather _weather = null;
	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		_weather = GameObject.Find("Weather").GetComponent<Weather>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_dialogManager.showDialog())
		{
			return;
		}
		
		if(_submarine.isDestroyedShowOuterView())
		{
			return;
		}
	
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		
		// F4, F6 and F7 act only when bridge mode is possible, and F5 only when periscope mode is.
		// A refused key does nothing, and the keys after it in this chain are not checked that
		// frame.
		if(Input.GetKeyDown (KeyCode.F1))
		{
			_viewStateManager.switchMapView();
		}
		else if(Input.GetKeyDown (KeyCode.F2))
		{
			_viewStateManager.switchSystemView();
		}
		else if(Input.GetKeyDown (KeyCode.F3))
		{
			_viewStateManager.switchToStandardView();
		}
		else if(Input.GetKeyDown (KeyCode.F4))
		{
			if(_submarine.isBridgeModePossible())
			{
				_viewStateManager.switchBridgeView();
			}
		}
		else if(Input.GetKeyDown (KeyCode.F5))
		{
			if(_submarine.isPeriscopeModePossible())
			{
				_viewStateManager.switchPeriscopeView();
			}
		}
		else if(Input.GetKeyDown (KeyCode.F6))
		{
			if(_submarine.isBridgeModePossible())
			{
				_viewStateManager.switchUzoView();
			}
		}
		else if(Input.GetKeyDown (KeyCode.F7))
		{
			if(_submarine.isBridgeModePossible())
			{
				_viewStateManager.switchGunView();
			}
		}	
		
		//Telegraph:
		{
			if(Input.GetKeyDown (KeyCode.Alpha0))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.STOP, true);	
				
				_submarine.addStatusMessage("Engines full stop, aye captain!");	
			}
			else if(Input.GetKeyDown (KeyCode.Alpha1))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.THIRD, true);	
				
				_submarine.addStatusMessage("Engines 1/3 ahead, aye captain!");	
			}	
			else if(Input.GetKeyDown (KeyCode.Alpha2))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.TWO_THIRD, true);	
				
				_submarine.addStatusMessage("Engines 2/3 ahead, aye captain!");	
			}
			else if(Input.GetKeyDown (KeyCode.Alpha3))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.STAND, true);	
				
				_submarine.addStatusMessage("Engines stand ahead, aye captain!");	
			}
			else if(Input.GetKeyDown (KeyCode.Alpha4))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.FULL, true);	
				
				_submarine.addStatusMessage("Engines full ahead, aye captain!");			
			}			
			else if(Input.GetKeyDown (KeyCode.Alpha5))
			{
				_submarine.setTelegraph((int) Constants.TELEGRAPH.FLANK, true);	
				
				_submarine.addStatusMessage("Engines flank ahead, aye captain!");			
			}
			else if(Input.GetKeyDown (KeyCode.Alpha6))
			{
				// Astern orders pass the negated forward values, while key 8 passes -3 directly.
				_submarine.setTelegraph(-(int) Constants.TELEGRAPH.THIRD, true);	
				
				_submarine.addStatusMessage("Engines 1/3 back, aye captain!");							
			}	
			else if(Input.GetKeyDown (KeyCode.Alpha7))
			{
				_submarine.setTelegraph(-(int) Constants.TELEGRAPH.TWO_THIRD, true);	
				
				_submarine.addStatusMessage("Engines 2/3 back, aye captain!");						
			}
			else if(Input.GetKeyDown (KeyCode.Alpha8))
			{
				_submarine.setTelegraph(-3, true);	
				
				_submarine.addStatusMessage("Engines full back, aye captain!");						
			}	
		}
		
		//Diving:
		if(Input.GetKeyDown (KeyCode.P))
		{
			// P only sets periscope depth on the depth target and posts no status message, unlike
			// the arrow-key depth orders.
			_submarine._depthTarget.setPeriscopeDepth();
		}
		//Weapons:
		else if(Input.GetKeyDown (KeyCode.G))
		{
			if(_submarine.isBridgeModePossible())
			{
				_submarine.fireGun();
			}
		}	
		else if(Input.GetKeyDown (KeyCode.T))
		{
			_submarine.fireTorpedo();
		}
		//Misc:
		else if(Input.GetKeyDown (KeyCode.V))
		{
			Globals._guiEnabled = !Globals._guiEnabled;	
		}
		
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			// Each Escape that toggles the menu also forces time warp back to 1.
			if(!_dialogManager.showDialog() || _dialogManager.getCurrentState() == DialogManager.State.MENU_IN_GAME)
			{
				_dialogManager.requestState(DialogManager.State.MENU_IN_GAME);
				_dialogManager.switchDialogOnOff();
				
				_session.setTimeWarp(1);
			}
		}
		
		// Holding Up raises the target angle by 10 per second and holding Down lowers it, clamped
		// to the range -150 to 150. If both are held, Up wins.
		if(Input.GetKey (KeyCode.UpArrow))
		{
			float angleTarget = _submarine._depthTarget.getCurrentTargetAngle();
			angleTarget += 10.0F * Time.deltaTime;
			
			if(angleTarget > 150.0F)
			{
				angleTarget = 150.0F;
			}
			
			_submarine._depthTarget.setCurrentTargetAngle(angleTarget);
		}
		else if(Input.GetKey (KeyCode.DownArrow))
		{
			float angleTarget = _submarine._depthTarget.getCurrentTargetAngle();
			angleTarget -= 10.0F * Time.deltaTime;	
			
			if(angleTarget < -150.0F)
			{
				angleTarget = -150.0F;
			}
			
			_submarine._depthTarget.setCurrentTargetAngle(angleTarget);
		}
		
		// The depth order is sent once, on the frame either arrow is released, not while it is
		// held.
		if(Input.GetKeyUp (KeyCode.UpArrow) || Input.GetKeyUp (KeyCode.DownArrow))
		{			
			float angleTarget = _submarine._depthTarget.getCurrentTargetAngle();
			
			float angleDiff = Mathf.Abs(angleTarget - 150.0F); 
			// The angle maps linearly to depth: 150 gives 0, 0 gives 91.44 and -150 gives 182.88,
			// so each angle unit is 0.6096 depth units.
			float depthTarget = 182.88F * angleDiff / 300.0F;			
			
			// An angle above about 148.36 gives a depth under 1 and is reported as surfacing. That
			// depth is still what setDepth receives.
			if(depthTarget < 1.0F)
			{
				_submarine.addStatusMessage("Surface, aye captain!");	
			}
			else
			{
				_submarine.addStatusMessage("Setting new depth, aye captain!");	
			}
			
			_submarine._depthTarget.setDepth(depthTarget);
		}
	}
}
