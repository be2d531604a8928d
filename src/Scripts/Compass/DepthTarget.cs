/*
 * Lets the player drag a target needle on the depth gauge, and orders the submarine to that depth
 * when the mouse is released. A press counts only if it starts within 100 reference pixels of the
 * gauge centre. While the button is held, the pointer's angle sets the needle and a depth value,
 * and on release that value goes to Submarine.setDepth along with a status message. Input is
 * ignored while the GUI is off, a dialog is open, the view is system or log, or the overview map
 * is shown. The public methods let other code place the needle or order a depth directly.
 */
using UnityEngine;

public class DepthTarget : MonoBehaviour
{
	public Camera _camera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	/// <summary>
	/// Set on the first frame of a press, so the start-inside test runs once per press.
	/// </summary>
	private bool _mousePressed;
	/// <summary>
	/// True only when the current press began inside the gauge; the drag and release branches
	/// depend on it.
	/// </summary>
	private bool _mousePressedInsideValidArea;
	/// <summary>
	/// Depth derived from the needle: 0 at angle 150, rising to 182.88 at -150.
	/// </summary>
	private float _depthRudder;
	private float _currentTargetAngle;

	void Awake ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		transform.eulerAngles = new Vector3(0f, 0f, 150f);
		_mousePressed = false;
		_mousePressedInsideValidArea = false;
		_depthRudder = 0f;
		_currentTargetAngle = 150f;
	}
	
	public void resetDepth()
	{
		_depthRudder = 0f;
		_currentTargetAngle = 150f;
		transform.eulerAngles = new Vector3(0f, 0f, 150f);
	}

	/// <summary>
	/// Places the needle at a fixed angle and sends a fixed depth with the same true flag a drag
	/// release uses, posting its own message.
	/// </summary>
	public void setPeriscopeDepth()
	{
		_depthRudder = 17.0688f;
		_currentTargetAngle = 124f;
		transform.eulerAngles = new Vector3(0f, 0f, _currentTargetAngle);
		_submarine.addStatusMessage("Setting periscope depth, aye captain!");
		_submarine.setDepth(_depthRudder, true);
	}
	
	/// <summary>
	/// Unlike setPeriscopeDepth, this leaves the needle where it is; pair it with
	/// setCurrentTargetAngle to keep the gauge in step.
	/// </summary>
	public void setDepth(float depth)
	{
		_depthRudder = depth;
		_submarine.setDepth(_depthRudder, true);
	}
	
	public void setCurrentTargetAngle(float angle)
	{
		_currentTargetAngle = angle;
		transform.eulerAngles = new Vector3(0f, 0f, _currentTargetAngle);
	}
	
	public float getCurrentTargetAngle()
	{
		return _currentTargetAngle;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!Globals._guiEnabled)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}

		// dialog
		if (_dialogManager.showDialog())
		{
			// While a dialog is shown the gauge ignores input, so the dialog's buttons get the
			// clicks; the press state is left unchanged.
			return;
		}
	
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		bool isSystemView = (state == ViewStateManager.State.SystemView);
		bool isLogView = (state == ViewStateManager.State.LogView);
		
		if (isSystemView || isLogView)
		{
			return;
		}

		bool isMapView = (state == ViewStateManager.State.MapView);
		bool isDetailmap = _submarine.isInDetailMap();
		
		// In map view the gauge works only in the detail map.
		if (isMapView && !isDetailmap)
		{
			return;
		}

		// Only the first frame of a press tests the start point; later frames skip this because
		// _mousePressed stays true until release.
		if (!_mousePressed && Input.GetMouseButton(0))
		{
			_mousePressed = true;
			float mouseX = Input.mousePosition.x;
			float mouseY = Input.mousePosition.y;
			
			// location of clock face
			Vector3 pos = _camera.WorldToScreenPoint(transform.position);
			
			// correct to pixel accurate space of OpenGL
			float magic = Screen.height / Constants.SCREEN_Y;
			
			// Dividing by Screen.height / 720 turns screen pixels into reference pixels; at 1080
			// pixels high, a 150 px offset becomes 100.
			float correctedPositionX = (mouseX - pos.x) / magic;
			float correctedPositionY = (mouseY - pos.y) / magic;
			
			Vector2 vectorL = new Vector2(correctedPositionX, correctedPositionY);
			float distanceFromCenter = vectorL.magnitude;
			
			if (distanceFromCenter > 100f)
			{
				_mousePressedInsideValidArea = false;
			}
			else
			{
				_mousePressedInsideValidArea = true;
			}
		}
		
		if (_mousePressedInsideValidArea && Input.GetMouseButton(0))
		{
			// Control focus stays true for the whole drag and is cleared on release.
			_submarine.setControlFocusActive(true);
			float mouseX = Input.mousePosition.x;
			float mouseY = Input.mousePosition.y;
			
			// location of clock face
			Vector3 pos = _camera.WorldToScreenPoint(transform.position);
			
			// correct to pixel accurate space of OpenGL
			float magic = Screen.height / Constants.SCREEN_Y;
			
			float correctedPositionX = (mouseX - pos.x) / magic;
			float correctedPositionY = (mouseY - pos.y) / magic;
			
			Vector2 vectorL = new Vector2(correctedPositionX, correctedPositionY);
			float distanceFromCenter = vectorL.magnitude;
			
			// A drag that leaves the circle freezes the needle at its last angle but keeps the
			// press valid, so releasing still sends that depth.
			if (distanceFromCenter > 100f)
			{
				return;
			}
			
			
			// Atan2(x, y) measures from straight up, and the sign flip makes rightward pointers
			// negative z: straight right gives -90. Straight down gives ±180, which the clamps
			// below turn into ±150.
			_currentTargetAngle = -(Mathf.Atan2(correctedPositionX, correctedPositionY) * Mathf.Rad2Deg);
			
			if (_currentTargetAngle > 180f)
			{
				_currentTargetAngle -= 360f;
			}
			
			if (_currentTargetAngle > 150f)
			{
				_currentTargetAngle = 150f;
			}
			
			if (_currentTargetAngle < -150f)
			{
				_currentTargetAngle = -150f;
			}
			
			// After the needle turns, the depth is derived from its distance to the 150 zero mark.
			// Needle at 0 gives 150, and 182.88 × 150 / 300 = 91.44.
			transform.eulerAngles = new Vector3(0f, 0f, _currentTargetAngle);
			
			// set Depth Rudder
			float angleAmount = Mathf.Abs(_currentTargetAngle - 150f);
			// angle 0 => depthMeter 0, angle 300 => depthMeter 600Feet => 182.88 meter
			_depthRudder = (182.88f * angleAmount) / 300f;
		}
		else if (_mousePressedInsideValidArea && !Input.GetMouseButton(0))
		{
			// Any requested depth under 1 is announced as surfacing; the order itself is sent the
			// same way.
			if (_depthRudder < 1f)
			{
				_submarine.addStatusMessage("Surface, aye captain!");
			}
			else
			{
				_submarine.addStatusMessage("Setting new depth, aye captain!");
			}
				
			_submarine.setDepth(_depthRudder, true);
			_submarine.setControlFocusActive(false);
			// Both flags are cleared so the next press is tested afresh.
			_mousePressed = false;
			_mousePressedInsideValidArea = false;
		}
		else if (!Input.GetMouseButton(0))
		{
			// A release after a press outside the gauge only clears state and drops control focus;
			// no order is sent.
			_mousePressed = false;
			_mousePressedInsideValidArea = false;
			_submarine.setControlFocusActive(false);
		}
	}
}
