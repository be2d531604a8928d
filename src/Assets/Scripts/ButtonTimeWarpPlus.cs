using UnityEngine;

/// <summary>
/// Raises the session time warp on a tap within 20 by 25 scaled units of its centre, only while the
/// detail map is showing.
/// </summary>
public class ButtonTimeWarpPlus : MonoBehaviour {

	private Camera _tk2dCamera;
	private Session _session;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;

	// Use this for initialization
	void Start () {
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		_mousePressed = false;
	}
	
	// Update is called once per frame
	void Update () {
		// if any dialog is open, ignore this button
		if (_dialogManager.showDialog()) {
			return;
		}
		
		// time warp buttons only work in the detail map
		bool mapView = _viewStateManager.getCurrentState() == ViewStateManager.State.MapView;
		bool detailMap = _submarine.isInDetailMap();
		// The tap handling below runs only when map view and the detail map are both active.
		if (!mapView || (mapView && !detailMap)) {
			return;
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
			// For example, if Screen.height were 1.5 times Constants.SCREEN_Y, a 30-pixel sideways
			// offset counts as 20 units, the limit.
			float pixelRatio = Screen.height / Constants.SCREEN_Y;
			float xDiff = ((_mousePressedX - screenPos.x) / pixelRatio);
			float yDiff = ((_mousePressedY - screenPos.y) / pixelRatio);
			if (Mathf.Abs(xDiff) > 20.0f || Mathf.Abs(yDiff) > 25.0f) {
				return;
			}
		} else if (_mousePressed && !Input.GetMouseButton(0)) {
			_mousePressed = false;
			
			// check for drag events (e.g., user changing the map value rather than wanting to press this button).
			float mouseUpX = Input.mousePosition.x;
			float mouseUpY = Input.mousePosition.y;
			Vector3 screenPos = _tk2dCamera.WorldToScreenPoint(transform.position);
			float pixelRatio = Screen.height / Constants.SCREEN_Y;
			float mouseDownXDiff = ((_mousePressedX - screenPos.x) / pixelRatio);
			float mouseDownYDiff = ((_mousePressedY - screenPos.y) / pixelRatio);
			float mouseUpXDiff = ((mouseUpX - screenPos.x) / pixelRatio);
			float mouseUpYDiff = ((mouseUpY - screenPos.y) / pixelRatio);
			if (Mathf.Abs(mouseUpXDiff) > 20.0f || Mathf.Abs(mouseUpYDiff) > 25.0f ||
			    Mathf.Abs(mouseDownXDiff) > 20.0f || Mathf.Abs(mouseDownYDiff) > 25.0f) {
				return;
			}
			
			if (_submarine.isInDetailMap()) {
				// max allowed warp in detail map is 100x
				if (_session.getTimeWarp() < 100) {
					_session.increaseTimeWarp();
				}
			} else {
				_session.increaseTimeWarp();
			}
			
		} else if (!Input.GetMouseButton(0)) {
			_mousePressed = false;
		}

	}
}
