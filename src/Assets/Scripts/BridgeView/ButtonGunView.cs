/*
 * Button that switches to the gun view, using the same tap rule as the bridge button: press and
 * release must both fall within 35 by 25 reference units of its screen position. It is hidden when
 * the GUI is disabled and drawn disabled when bridge mode isn't possible or the submarine is
 * destroyed; unlike the bridge and fire buttons it has no open-dialog check.
 */
using UnityEngine;

public class ButtonGunView : MonoBehaviour 
{
	private Camera	_tk2dCamera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
			
	private tk2dSprite _sprite;
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;

	// Use this for initialization
	void Start () 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_sprite = GetComponent<tk2dSprite>();
		
		_mousePressed = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!Globals._guiEnabled) 
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		gameObject.GetComponent<Renderer>().enabled = true;
		
		// Gun view availability follows the same bridge-mode test as the bridge button.
		bool isPossible = _submarine.isBridgeModePossible();
		
		if (!isPossible || _submarine.isDestroyedShowOuterView()) 
		{
			_sprite.SetSprite("button_deckgun_d");
			return;
		}
		_sprite.SetSprite("button_deckgun");  
				
		if (!_mousePressed && Input.GetMouseButton(0)) 
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
		} 
		else if(_mousePressed && Input.GetMouseButton(0)) 
		{
			Vector3 guiScreenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			float aspectRatio = Screen.height/Constants.SCREEN_Y;
			float tmpMousePressedX = (_mousePressedX - guiScreenPos.x) / aspectRatio;
			float tmpMousePressedY = (_mousePressedY - guiScreenPos.y) / aspectRatio;
				
			if (Mathf.Abs(tmpMousePressedX) > 35.0f || Mathf.Abs(tmpMousePressedY) > 25.0f) 
			{
				return;
			}
				
			// Pressed image shows only while the held press began inside the box.
			_sprite.SetSprite("button_deckgun_p");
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
				
			if (Mathf.Abs(tmpMouseReleasedX) > 35.0f || Mathf.Abs(tmpMouseReleasedY) > 25.0f  ||
				Mathf.Abs(tmpMousePressedX) > 35.0f || Mathf.Abs(tmpMousePressedY) > 25.0f) 
			{
				return;
			}
			
			// Reached only on release, when both the recorded press and the release lie inside the
			// box.
			_viewStateManager.switchGunView();
		} 
		else if (!Input.GetMouseButton(0)) 
		{
			_mousePressed = false;
		}
	}
}
