/*
 * Draws the 'engage no' button only in the ship-spotted state, and treats a press and release that
 * both fall inside the button as a click. A click sets the telegraph to one third and sets the
 * next contact time to 10. It then removes all ships, clears the under-attack flag, picks a new
 * far target sector and requests the patrol action state. The press position is kept across frames
 * until the button is released.
 */
using UnityEngine;

public class LogViewButtonEngageNo : MonoBehaviour
{
	private Camera _tk2dCamera = null;
	private StateManager _stateManager = null;
	private ShipsManager _shipsManager = null;
	private Submarine _submarine = null;
	
	private tk2dSprite _sprite = null;
	
	/// <summary>
	/// Set on the frame the left button goes down and cleared on release. The stored position is
	/// where the press began, wherever the mouse moves later.
	/// </summary>
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;
	
	// Use this for initialization
	void Start ()
	{
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
		
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
				
		_sprite = GetComponent<tk2dSprite>();
		
		_mousePressed = false;
	}
	
	// Update is called once per frame
	void Update()
	{			
		StateManager.State state = _stateManager.getCurrentState();
		
		if(state != StateManager.State.GAME_PATROL_SHIP_SPOTTED)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		gameObject.GetComponent<Renderer>().enabled = true;		
		
		_sprite.SetSprite("button_engage_no");
		
		if(! _mousePressed && Input.GetMouseButton(0))
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
			
			return;
		}
		else if(_mousePressed && Input.GetMouseButton(0))
		{
			//Keep mouse button pressed:
			
			//Pixels offsets of the button:
			Vector3 b = _tk2dCamera.WorldToScreenPoint(transform.position);
			
			// Pixel offsets are divided by Screen.height / SCREEN_Y to get layout units, and the
			// hit box reaches 30 units each side horizontally and 20 vertically. With a scalor of
			// 2, a press 50 pixels right of centre is 25 units and lies inside.
			float scalor = Screen.height / Constants.SCREEN_Y;	
			float ox = (_mousePressedX - b.x) / scalor;
			float oy = (_mousePressedY - b.y) / scalor;
			float diff = 30.0F;
			float diffY = 20.0F;
			
			if(Mathf.Abs(ox) > diff || Mathf.Abs(oy) > diffY)
			{
				return;
			}
			
			// The normal sprite is set earlier every frame, so the pressed look lasts only while
			// the button is held after a press that began inside the box.
			_sprite.SetSprite("button_engage_no_p");			
		}
		else if(_mousePressed && ! Input.GetMouseButton(0))
		{
			//Mouse released:

			_mousePressed = false;
			float x = Input.mousePosition.x;
			float y = Input.mousePosition.y;	
			
			//Check whether pressed on the button and released on the button:
			
			//Pixels offsets of the button:
			Vector3 b = _tk2dCamera.WorldToScreenPoint(transform.position);
			
			float scalor = Screen.height / Constants.SCREEN_Y;	
			float ox = (x - b.x) / scalor;
			float oy = (y - b.y) / scalor;
			float diff = 30.0F;
			float diffY = 20.0F;
			
			float bx = (_mousePressedX - b.x) / scalor;
			float by = (_mousePressedY - b.y) / scalor;
			
			// Both the release point and the original press point must lie in the box, so dragging
			// onto or off the button cancels the click.
			if(Mathf.Abs(ox) > diff || Mathf.Abs(oy) > diffY || Mathf.Abs(bx) > diff || Mathf.Abs(by) > diffY)
			{
				return;
			}	
			
			_submarine.setTelegraph((int) Constants.TELEGRAPH.THIRD, false);
			
			_submarine.setTimeForNextContact(10.0F);
						
			_shipsManager.removeAllShips();
			_submarine.setIsUnderAttack(false);
			_submarine.activateNewTargetSectorFarDistance();
			_stateManager.requestState(StateManager.State.GAME_PATROL_ACTION, 0.5F, 0.5F);			
		}
		else if(! Input.GetMouseButton(0))
		{
			_mousePressed = false;
		}
	}	
}
