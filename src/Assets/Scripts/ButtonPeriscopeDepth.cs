/*
 * Shows the periscope-depth button and, on a left-mouse click inside it, tells the submarine's
 * depth target to go to periscope depth. Update first decides whether to draw the button from the
 * current view and the submarine's detail-map flag. It then skips input in the views where the
 * button is inactive. Otherwise it runs the shared press, hold and release cycle with a 64 by 64
 * unit box.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ButtonPeriscopeDepth : MonoBehaviour {
	
	private Camera _tk2dCamera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	private Session _session;
	
	private tk2dSprite _sprite;
	
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;
	
	void Start ()
	{
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		
		_session = GameObject.Find("Session").GetComponent<Session>();
		
		_sprite = GetComponent<tk2dSprite>();

		_mousePressed = false;
	}
	
	void Update () 
	{
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		bool mapView = viewState == ViewStateManager.State.MapView;
		bool systemView = viewState == ViewStateManager.State.SystemView;
		bool detailMap = _submarine.isInDetailMap();

		// In the overview map and the system view, the renderer is hidden without checking the GUI
		// flag and without an early return. The input checks further down stop those cases
		// instead.
		if( (mapView && !detailMap) || systemView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			if(!Globals._guiEnabled)
			{
				gameObject.GetComponent<Renderer>().enabled = false;
				return;
			}
			else
				gameObject.GetComponent<Renderer>().enabled = true;
		}
		
		if(_dialogManager.showDialog())
			return;

		// The logbook view still draws the button when the GUI is on, but clicks there are
		// ignored.
		bool logbookView = viewState == ViewStateManager.State.LogView;
		if(systemView || logbookView)
			return;
		
		if(mapView && !detailMap)
			return;
		
		_sprite.SetSprite("periscope_depth_button");
		
		if(!_mousePressed && Input.GetMouseButton(0))
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
		}
		else if(_mousePressed && Input.GetMouseButton(0))
		{
			Vector3 button_pos = _tk2dCamera.WorldToScreenPoint( transform.position );
			// Pixel offsets are divided by this scale to get layout units. At a scale of 2, a
			// press 60 pixels above the centre is 30 units and still counts.
			float scale = Screen.height / Constants.SCREEN_Y;
			float pressedX = (_mousePressedX - button_pos.x) / scale;
			float pressedY = (_mousePressedY - button_pos.y) / scale;
			
			// too far away from button center, so ignore
			if(Mathf.Abs(pressedX) > 32 || Mathf.Abs(pressedY) > 32)
				return;
			
			_sprite.SetSprite("periscope_depth_button_p");
		}
		else if(_mousePressed && ! Input.GetMouseButton(0))
		{
			_mousePressed = false;
			
			float inputMousePosX = Input.mousePosition.x;
			float inputMousePosY = Input.mousePosition.y;
			
			Vector3 button_pos = _tk2dCamera.WorldToScreenPoint( transform.position );
			float scale = Screen.height / Constants.SCREEN_Y;
			float pressedX = (_mousePressedX - button_pos.x) / scale;
			float pressedY = (_mousePressedY - button_pos.y) / scale;
			float releasedX = (inputMousePosX - button_pos.x) / scale;
			float releasedY = (inputMousePosY - button_pos.y) / scale;
			
			// mouse was not pressed and/or not released inside the button, ignore
			if(Mathf.Abs(releasedX) > 32 || Mathf.Abs(releasedY) > 32 || Mathf.Abs(pressedX) > 32 || Mathf.Abs(pressedY) > 32)
				return;
			
			// Only reached when the release frame finds both the stored press point and the
			// current point inside the box.
			_submarine._depthTarget.setPeriscopeDepth();
		}
		else if(! Input.GetMouseButton(0))
		{
			_mousePressed = false;
		}
	}
}
