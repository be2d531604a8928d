/*
 * Mouse-drag look control for the bridge camera: vertical drags pitch this transform and
 * horizontal drags yaw its parent. It acts only in BridgeView with no submarine control focused
 * and no dialog open. Leaving for any view other than MapView or SystemView re-arms a reset that
 * turns the parent to 180 degrees yaw with zero pitch on the next bridge frame.
 */
using UnityEngine;

public class BridgeCamera : MonoBehaviour {
	public Camera _camera;

	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	private float _mouseDeltaX;
	private float _mouseDeltaY;
	private float _lastMouseX;
	private float _lastMouseY;
    private bool _mousePressed;
	private bool _firstCall;

	// Use this for initialization
	void Awake () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_mousePressed = false;
		_firstCall = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (_viewStateManager.getCurrentState() == ViewStateManager.State.MapView || _viewStateManager.getCurrentState() == ViewStateManager.State.SystemView) {
			return;
		}
		
		if (_viewStateManager.getCurrentState() != ViewStateManager.State.BridgeView) {
			// disable rotation 
			_firstCall = true;
			return;
		} 
			
		if (_submarine.isControlInFocus()) {
			return;
		}
		
		if (_dialogManager.showDialog()) {
			return;
		}
		
		_submarine.setStandardMaterial();
		
		if (_firstCall) {
			transform.parent.localEulerAngles = new Vector3(0, 180, 0); 
			transform.localEulerAngles = new Vector3(0, 0, 0); 
			_firstCall = false;
		}
		
		float pitch = 0.0f;
		float yaw = 0.0f;
		
		if (Input.GetMouseButton(0)) {
			// Mouse positions are scaled into reference-screen units, so the 220 to 640 band and
			// the divisor 5 mean the same at any resolution.
			float aspectRatio = Screen.height/Constants.SCREEN_Y;
			float currentMouseX = Input.mousePosition.x / aspectRatio;
			float currentMouseY = Input.mousePosition.y / aspectRatio;
			
			// On the first pressed frame last equals current, so the delta is zero and the view
			// doesn't jump.
			if (!_mousePressed) {
				_mousePressed = true;
				_lastMouseX = currentMouseX;
				_lastMouseY = currentMouseY;
			}
			
			_mouseDeltaX = _lastMouseX - currentMouseX;
			_mouseDeltaY = _lastMouseY - currentMouseY;
				
			_lastMouseX = currentMouseX; 
			_lastMouseY = currentMouseY; 
				
			if (currentMouseY > 220.0f && currentMouseY < 640.0f) {
                   
				// A 10-unit drag gives 2 degrees; pitch is clamped to 5 degrees per frame but yaw
				// is not.
				pitch = _mouseDeltaY / 5.0f;
				pitch = Mathf.Clamp(pitch, -5.0f, 5.0f);
				
				yaw = -_mouseDeltaX / 5.0f;
			}
           
		} else {
			_mousePressed = false;
		}
			
		pitch = limitAngle(pitch);
	
		transform.Rotate(Vector3.right, pitch);
		transform.parent.Rotate(Vector3.up, yaw);
	}
	
	/// <summary>
	/// eulerAngles.x comes back in 0 to 360, so pitch is allowed in [0, 80) or above 280, and
	/// otherwise the step is cut to land exactly on 80 or 280. For x 75 and pitch 8 the sum is 83,
	/// so 5 is returned and the camera stops at 80; a negative sum such as 2 - 4 passes and wraps
	/// to 358.
	/// </summary>
	private float limitAngle(float pitch=0.0f) {
		float angle = transform.eulerAngles.x + pitch;
		
		if (angle >= 0.0f && angle < 80.0f) {
			return pitch;
		} 			
			
		if (angle > 280.0f) {
			return pitch;
		} 	
			
		if (angle < 0.0f) {
			return pitch;
		} 
		
		// limitAngle
		if (angle < 180.0f) {
			pitch = 80 - transform.eulerAngles.x; 
		} else if (angle < 280.0f) {
			pitch = 280 - transform.eulerAngles.x;
		}
			
		return pitch;
	}
	
	private float limitAngle(bool isUnderWater, float pitch=0.0f) {
		float angle = transform.eulerAngles.x + pitch;
		
		if (isUnderWater) {
			if (angle < 1.0f) {
				pitch = 1.0f - transform.eulerAngles.x;
			} else if (angle > 80.0f) {
				pitch = 80.0f - transform.eulerAngles.x; 
			}
		} else {
			float maxAngle = 180 + 175 + 35.71429f*_submarine.transform.position.y; 
			
			if (angle < 300.0f) {
				pitch = 300 - transform.eulerAngles.x;
			} else if (angle > maxAngle) {
				pitch = maxAngle - transform.eulerAngles.x; 
			}
		}
			
		return pitch;
	}
}
