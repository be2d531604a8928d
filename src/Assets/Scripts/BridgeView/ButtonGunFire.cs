/*
 * Fire button that appears only in GunView and calls Submarine.fireGun on every frame that a press
 * begun within 50 reference units of its screen position stays held. The sprite is reset to its
 * normal image each frame before input is read, so the pressed image lasts only while held. Input
 * is ignored while a dialog shows.
 */
using UnityEngine;

public class ButtonGunFire : MonoBehaviour 
{
	private Camera	_tk2dCamera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	private tk2dSprite _sprite;
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;

	// Use this for initialization
	void Start () 
	{
		_sprite = GetComponent<tk2dSprite>();
		_mousePressed = false;
		
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		ViewStateManager.State vsmState = _viewStateManager.getCurrentState();	
		bool isInGunView = (vsmState == ViewStateManager.State.GunView);
	
		if (!isInGunView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		gameObject.GetComponent<Renderer>().enabled = true;
	
		_sprite.SetSprite("button_fire_red");
		
		if (_dialogManager.showDialog()) 
		{
			return;
		}
			
		if (!_mousePressed && Input.GetMouseButton(0)) 
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
		} 
		else if(_mousePressed && Input.GetMouseButton(0)) 
		{
			Vector3 guiScreenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			// Same scaling as the other buttons: if the screen is twice SCREEN_Y tall, 80 pixels
			// from the button is 40 units, inside the 50 limit.
			float aspectRatio = Screen.height/Constants.SCREEN_Y;
			float tmpMousePressedX = (_mousePressedX - guiScreenPos.x) / aspectRatio;
			float tmpMousePressedY = (_mousePressedY - guiScreenPos.y) / aspectRatio;
				
			// Only the starting press position is tested, so sliding off the button while holding
			// keeps firing.
			if (Mathf.Abs(tmpMousePressedX) > 50.0f || Mathf.Abs(tmpMousePressedY) > 50.0f) 
			{
				return;
			}
			
			_sprite.SetSprite("button_fire_red_p");
			// Runs once per frame while held, so the number of calls depends on frame rate.
			_submarine.fireGun();
		} 
		else if(_mousePressed && !Input.GetMouseButton(0)) 
		{
			_mousePressed = false;
				
			float mouseReleasedX = Input.mousePosition.x;
			float mouseReleasedY = Input.mousePosition.y;
				
			Vector3 guiScreenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			float aspectRatio = Screen.height/Constants.SCREEN_Y;
			float tmpMousePressedX = (_mousePressedX - guiScreenPos.x) / aspectRatio;
			float tmpMousePressedY = (_mousePressedY - guiScreenPos.y) / aspectRatio;
			float tmpMouseReleasedX = (mouseReleasedX - guiScreenPos.x) / aspectRatio;
			float tmpMouseReleasedY = (mouseReleasedY - guiScreenPos.y) / aspectRatio;
				
			if (Mathf.Abs(tmpMouseReleasedX) > 50.0f || Mathf.Abs(tmpMouseReleasedY) > 50.0f  ||
				Mathf.Abs(tmpMousePressedX) > 50.0f || Mathf.Abs(tmpMousePressedY) > 50.0f) 
			{
				return;
			}
		} 
		else if (!Input.GetMouseButton(0)) 
		{
			_mousePressed = false;
		}
	}
}
