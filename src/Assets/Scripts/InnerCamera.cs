/*
 * Mouse-look for the command center view: a left-button drag yaws the parent transform and pitches
 * this one. Map and system views return without touching state; any other view sets a flag so the
 * next command center frame resets the parent to (7.3, -180, 0) and this transform to zero.
 * Vertical drag is capped at 5 degrees per frame and passed through limitAngle before rotating.
 */
using UnityEngine;

public class InnerCamera : MonoBehaviour
{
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

	//---------------------------------------

	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_mousePressed = false;
		_firstCall = true;
	}

	//---------------------------------------

	void Update ()
	{
		if (_viewStateManager.getCurrentState() == ViewStateManager.State.MapView || _viewStateManager.getCurrentState() == ViewStateManager.State.SystemView)
		{
			return;
		}

		if (_viewStateManager.getCurrentState() != ViewStateManager.State.CommandCenterView)
		{
			_firstCall = true;
			return;
		}

		if (_submarine.isControlInFocus() == true)
		{
		  return;
		}

	        if (_dialogManager.showDialog() == true)
		{
		  return;
		}

	    if (_firstCall == true)
		{
	    	transform.parent.localEulerAngles = new Vector3(7.3f, -180f, 0f);
	    	transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	    	_firstCall = false;
	    }

		float _mouseAngX = 0;
		float _mouseAngY = 0;

		if (Input.GetMouseButton(0))
		{
			float _scale = Screen.height / Constants.SCREEN_Y;

			float _mouseX = Input.mousePosition.x / _scale;
			float _mouseY = Input.mousePosition.y / _scale;


			// Seeding the last position on the first pressed frame makes the first delta zero, so
			// the view does not jump.
			if (_mousePressed == false)
			{
				_mousePressed = true;
				_lastMouseX = _mouseX;
				_lastMouseY = _mouseY;
			}

			_mouseDeltaX = _lastMouseX - _mouseX;
			_mouseDeltaY = _lastMouseY - _mouseY;
			_lastMouseX = _mouseX;
			_lastMouseY = _mouseY;


			// Drags outside 220..640 reference-height units are ignored; both axes use a 1/5
			// scale.
			if (_mouseY > 220 && _mouseY < 640f)
			{
				_mouseAngX = _mouseDeltaY/5;
				_mouseAngX = Mathf.Clamp(_mouseAngX, -5, 5);
				_mouseAngY = -_mouseDeltaX/5;
			}
		}
		else
		{
			_mousePressed = false;
		}

		_mouseAngX = limitAngle(_mouseAngX);

		transform.Rotate(Vector3.right, _mouseAngX);
		transform.parent.Rotate(Vector3.up, _mouseAngY);
	}

	//---------------------------------------

	float limitAngle(float pitch = 0f)
	{
		// Works on world pitch in 0..360: the new angle is accepted inside 0..80 or above 280,
		// otherwise the step is cut to land on 80 or 280. Example: at 78 a step of 5 becomes 2; at
		// 285 a step of -10 becomes -5.
		float _angle = transform.eulerAngles.x + pitch;

		if (_angle >= 0f && _angle < 80f)
		{
			return pitch;
		}

		if (_angle > 280f)
		{
			return pitch;
		}

		// A sum below 0 is a wrap across zero, as is one above 360 caught by the check before, so
		// both are allowed.
		if (_angle < 0f)
		{
			return pitch;
		}

		if (_angle < 180f)
		{
			pitch = 80f - transform.eulerAngles.x;
		}
		else if (_angle < 280f)
		{
			pitch = 280f - transform.eulerAngles.x;
		}

		return pitch;
	}

	//---------------------------------------

	float limitAngle(bool isUnderWater, float pitch = 0f)
	{
		float _angle = transform.eulerAngles.x + pitch;

		if (isUnderWater)
		{
			if (_angle < 1f)
			{
				pitch = 1f - transform.eulerAngles.x;
			}
			else if (_angle > 80f)
			{
				pitch = 80f - transform.eulerAngles.x;
			}
		}
		else
		{
			float _maxAngle = 355 + 35.714287f*_submarine.transform.position.y;

			if (_angle < 300f)
			{
				pitch = 300f - transform.eulerAngles.x;
			}
			else if (_angle > _maxAngle)
			{
				pitch = _maxAngle - transform.eulerAngles.x;
			}
	  }

		return pitch;
	}
}
