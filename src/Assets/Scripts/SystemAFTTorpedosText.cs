/*
 * Shows a damaged or repairing label for the aft torpedo room in the system view and turns a click
 * on it into a request to give that room repair priority. Each frame it picks the sprite from the
 * room status, then watches the left mouse button for a press followed by a release near this
 * object.
 */
using UnityEngine;

public class SystemAFTTorpedosText : MonoBehaviour {

	Submarine _submarine;
	ViewStateManager _viewStateManager;
	tk2dSprite _sprite;
    Camera _tk2dCamera;
    bool _mousePressed;


	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = GetComponent<tk2dSprite>();
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _mousePressed = false;

		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        ViewStateManager.State vState = _viewStateManager.getCurrentState();
		
        bool isSystemView = (vState == ViewStateManager.State.SystemView);
		if(isSystemView == true)
		{
			switch(_submarine.getSystems().getAftTorpedoRoomStatus())
			{
			case Systems.Status.OK:
				gameObject.GetComponent<Renderer>().enabled = false;
				break;
			case Systems.Status.REPAIRED:
				gameObject.GetComponent<Renderer>().enabled = false;
				break;
			case Systems.Status.WRECKED:
				gameObject.GetComponent<Renderer>().enabled = false;
				break;
			case Systems.Status.FLOODED:
				gameObject.GetComponent<Renderer>().enabled = false;
				break;
			case Systems.Status.DAMAGED:
				gameObject.GetComponent<Renderer>().enabled = true;
				_sprite.SetSprite("damaged-text");
				break;
			case Systems.Status.REPAIRING:
				gameObject.GetComponent<Renderer>().enabled = true;
				_sprite.SetSprite("repairing-text");
				break;
			default:
				break;
			}
            
			// check input
			if(!_mousePressed && Input.GetMouseButton(0))
			{
				_mousePressed = true;
			}
			else if(_mousePressed && !Input.GetMouseButton(0))
			{
				_mousePressed = false;
				Vector3 screenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
				float scale = Screen.height/Constants.SCREEN_Y;
				// Offsets are divided by the screen height over Constants.SCREEN_Y, so with a
				// screen twice that height a cursor 100 pixels right is 50 units away, inside the
				// 70 by 30 box. The test runs even in statuses where the label is hidden.
				float mouseScreenPos_x = (Input.mousePosition.x - screenPos.x)/scale;
				float mouseScreenPos_y = (Input.mousePosition.y - screenPos.y)/scale;
				if(Mathf.Abs(mouseScreenPos_x) < 70.0f && Mathf.Abs(mouseScreenPos_y) < 30.0f)
				{
					_submarine.getSystems().setAftTorpedoRoomRepairPriority();
				}
			}
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
