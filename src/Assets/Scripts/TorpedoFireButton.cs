using UnityEngine;
using System;

/// <summary>
/// Fires a torpedo when a press starts inside a 100x100 area, in periscope or UZO view. A tube in
/// the current group must be ready and more than 1 s must have passed since the last shot.
/// </summary>
public class TorpedoFireButton : MonoBehaviour 
{
	public Camera _camera;
	
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	private tk2dSprite _sprite;
	
	private float _fireTime;
	private Boolean _mousePressed;
	
	//---------------------------------------------------------
	void Start() 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();	
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();	
		_sprite = GetComponent<tk2dSprite>();
	
		_mousePressed = false;
		
		_fireTime = 0.0f;
	}

	//---------------------------------------------------------
	void Update() 
	{
		// Only if we are not in a dialog
		if(_dialogManager.showDialog())
		{
			// Returning here also skips the release reset at the end, so _mousePressed stays as it
			// was while a dialog is open.
			return;
		}
	
		// Are we in a state where torpedos can be fired?
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		
		Boolean isUZO = (currentState == ViewStateManager.State.UZOView);
		Boolean isPeriscope = (currentState == ViewStateManager.State.PeriscopeView);
		Boolean isMap = (currentState == ViewStateManager.State.MapView);
		
		// no firind in map mode
		if(isMap)
		{
			// Same as the dialog case: the press flag is left untouched in map view.
			return;
		}
		
		// cache torpedo preparedness
		Boolean isSomeTubeReady = false;
		// Only the selected group is checked: 6 forward tubes or 4 aft tubes.
		if(_submarine.useFWDTorpedos())
		{
			for(int i=0; i<6; i++)
			{
				if(_submarine.isFWDReady(i))
				{
					isSomeTubeReady = true;
					break;
				}
			}
		}
		else
		{	
			for(int i=0; i<4; i++)
			{
				if(_submarine.isAFTReady(i))
				{
					isSomeTubeReady = true;
					break;
				}
			}
		}

		// Reset every frame. The pressed sprite below is set only while the button is held inside
		// the area.
		_sprite.SetSprite("button_fire_red");

		// _fireTime starts at 0, so the first shot needs Time.time above 1.
		float timeSinceLastShot = Time.time - _fireTime;
		
		// UZO or Periscope?
		if(isPeriscope || isUZO)
		{		
			// Depressed
			if(!_mousePressed && Input.GetMouseButton(0))
			{
				// Set to depressed
				_mousePressed = true;
				
				// Get click position
				float mouseX = Input.mousePosition.x;
				float mouseY = Input.mousePosition.y;
				
				// Get on-screen position of steering button
				Vector3 buttonCoords = _camera.WorldToScreenPoint(transform.position);
				
				// Calculate button area
				float invFactor = Screen.height / Constants.SCREEN_Y;
				// Offsets in reference units. The test is inclusive at ±50, giving a 100x100 area.
				float buttonDeltaX = (mouseX - buttonCoords.x) / invFactor;
				float buttonDeltaY = (mouseY - buttonCoords.y) / invFactor;

				// Was red handle pressed?
				if(Mathf.Abs(buttonDeltaX) <= 50 && Mathf.Abs(buttonDeltaY) <= 50)
				{
					// Fire a torpedo if possible
					if(timeSinceLastShot > 1.0f && isSomeTubeReady)
					{
						// Lead angle
						UnityEngine.Random.InitState((int)((Time.realtimeSinceStartup) * 1000.0f));
						float leadAngle = UnityEngine.Random.Range(0f, 0f);
						// Uniform in ±TORPEDO_DEVIATION, reseeded from real time in milliseconds.
						// It is set before fireTorpedo is called.
						leadAngle = UnityEngine.Random.Range(-Constants.TORPEDO_DEVIATION, Constants.TORPEDO_DEVIATION);
						_submarine.setTargetLeadAngle(leadAngle);
					
						// Fire
						_submarine.fireTorpedo();
						
						// Starts the 1 second cooldown.
						_fireTime = Time.time;
					}
				}
				// Returning on the press frame means the pressed sprite first shows on the next
				// frame.
				return;
			}
		}
		
		// UZO or Periscope?
		if(isPeriscope || isUZO)
		{			
			// Dragging
			if(_mousePressed && Input.GetMouseButton(0))
			{
				// Get click position
				float mouseX = Input.mousePosition.x;
				float mouseY = Input.mousePosition.y;
				
				// Get on-screen position of steering button
				Vector3 buttonCoords = _camera.WorldToScreenPoint(transform.position);
				
				// Calculate button area
				float invFactor = Screen.height / Constants.SCREEN_Y;
				float buttonDeltaX = (mouseX - buttonCoords.x) / invFactor;
				float buttonDeltaY = (mouseY - buttonCoords.y) / invFactor;

				// Was red handle pressed?
				if(Mathf.Abs(buttonDeltaX) <= 50 && Mathf.Abs(buttonDeltaY) <= 50)
				{
					// Depress button visually
					_sprite.SetSprite("button_fire_red_p");
				}
			}
		}
	
		// Set depression
		if(!Input.GetMouseButton(0))
		{
			// Only a release clears the flag. Unlike the system labels, this button acts on the
			// press edge.
			_mousePressed = false;
		}
	}
}
