/*
 * Shows the in-game menu button and turns a left-mouse click on it into opening the in-game menu
 * dialog. Update runs a press, hold and release cycle each frame and stores the press point in
 * screen pixels. A click counts only when both the press point and the release point fall inside
 * the button's box.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ButtonMenu : MonoBehaviour {
	
	private Camera _tk2dCamera;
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
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		
		_sprite = GetComponent<tk2dSprite>();

		_mousePressed = false;
	}
	
	void Update () 
	{
		if(!Globals._guiEnabled)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
			gameObject.GetComponent<Renderer>().enabled = true;
	
		// The button is hidden in the system view as well as when the GUI is switched off.
		bool isSystemView = _viewStateManager.getCurrentState() == ViewStateManager.State.SystemView;
		
		if(isSystemView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
			gameObject.GetComponent<Renderer>().enabled = true;

		// Any other open dialog blocks input, but the in-game menu does not, so this button can
		// also close that menu again.
		if(_dialogManager.showDialog() && _dialogManager.getCurrentState() != DialogManager.State.MENU_IN_GAME)
			return;
		
		_sprite.SetSprite("button_menu");
		
		if(!_mousePressed && Input.GetMouseButton(0))
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
		}
		else if(_mousePressed && Input.GetMouseButton(0))
		{
			Vector3 button_pos = _tk2dCamera.WorldToScreenPoint( transform.position );
			// Dividing by this scale turns pixel offsets into layout units, so the box keeps its
			// size at any resolution. At a scale of 2, a point 70 pixels right of centre is 35
			// units, right on the edge.
			float scale = Screen.height / Constants.SCREEN_Y;
			float pressedX = (_mousePressedX - button_pos.x) / scale;
			float pressedY = (_mousePressedY - button_pos.y) / scale;
			
			if(Mathf.Abs(pressedX) > 35 || Mathf.Abs(pressedY) > 25)
				return;
			
			_sprite.SetSprite("button_menu_p");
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
			
			// The box is 70 by 50 units. Pressing inside and then dragging out before release
			// cancels the click.
			if(Mathf.Abs(releasedX) > 35 || Mathf.Abs(releasedY) > 25 || Mathf.Abs(pressedX) > 35 || Mathf.Abs(pressedY) > 25)
				return;
			
			_dialogManager.requestState(DialogManager.State.MENU_IN_GAME);
			_dialogManager.switchDialogOnOff();
			_session.setTimeWarp(1);
		}
		else if(! Input.GetMouseButton(0))
		{
			_mousePressed = false;
		}
	}
}
