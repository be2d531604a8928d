using UnityEngine;

/// <summary>
/// Map-view button that removes the last way point on a tap within 35 by 25 scaled units of its
/// centre.
/// </summary>
public class ButtonMapUndo : MonoBehaviour {
	
	private Camera _tk2dCamera;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	private Submarine _submarine;
	private tk2dSprite _sprite;
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;
	
	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_sprite = GetComponent<tk2dSprite>();
		_mousePressed = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Set before any early return, so the pressed sprite reverts once the finger lifts or the
		// button hides.
		_sprite.SetSprite("undo");
		// if any dialog is open, ignore this button
		if (_dialogManager.showDialog()) {
			return;
		}
		
		Vector2 sector = _submarine.getCurrentSector();
		bool detailMap = _submarine.isInDetailMap();
		// Same visibility rule as the add-point button: detail map, map view and not the Midway
		// sector. While it is hidden or a dialog is open, the press state is not updated.
		if (!detailMap || _viewStateManager.getCurrentState() != ViewStateManager.State.MapView ||
		    (sector.x == Constants.MIDWAY_SECTOR_X && sector.y == Constants.MIDWAY_SECTOR_Y)) {
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		} else {
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		
		// check for touch input
		if (!_mousePressed && Input.GetMouseButton(0)) {
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
		} else if (_mousePressed && Input.GetMouseButton(0))
		{
			// check to see if the button has been dragged, if yes then return
			Vector3 screenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			// Screen pixels divided by this ratio give layout units. With a ratio of 2, a 50-pixel
			// vertical offset is 25 units, right at the limit.
			float pixelRatio = Screen.height / Constants.SCREEN_Y;
			float xDiff = ((_mousePressedX - screenPos.x) / pixelRatio);
			float yDiff = ((_mousePressedY - screenPos.y) / pixelRatio);
			if (Mathf.Abs(xDiff) > 35.0f || Mathf.Abs(yDiff) > 25.0f) {
				return;
			}
			
			_sprite.SetSprite("undo_p");
			
		} else if (_mousePressed && !Input.GetMouseButton(0)) {
			_mousePressed = false;
			
			// check for drag events (e.g., user changing the map value rather than wanting to undo something).
			float mouseUpX = Input.mousePosition.x;
			float mouseUpY = Input.mousePosition.y;
			Vector3 screenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			float pixelRatio = Screen.height / Constants.SCREEN_Y;
			float mouseDownXDiff = ((_mousePressedX - screenPos.x) / pixelRatio);
			float mouseDownYDiff = ((_mousePressedY - screenPos.y) / pixelRatio);
			float mouseUpXDiff = ((mouseUpX - screenPos.x) / pixelRatio);
			float mouseUpYDiff = ((mouseUpY - screenPos.y) / pixelRatio);
			// Press and release must both be near the button, so sliding across the map never
			// undoes a way point.
			if (Mathf.Abs(mouseUpXDiff) > 35.0f || Mathf.Abs(mouseUpYDiff) > 25.0f ||
			    Mathf.Abs(mouseDownXDiff) > 35.0f || Mathf.Abs(mouseDownYDiff) > 25.0f) {
				return;
			}

			// remove the last way point in the queue
			_submarine.removeLastWayPoint();
		} else if (!Input.GetMouseButton(0)) {
			_mousePressed = false;
		}

	}
}
