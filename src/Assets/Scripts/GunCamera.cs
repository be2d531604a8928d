/*
 * Aims the submarine's gun by mouse drag while the gun view is active. Start finds three
 * transforms by fixed child paths under the us_balao object, so renaming those children breaks the
 * lookup. LateUpdate turns a left-button drag into small per-frame rotations, then clamps pitch to
 * 0..30 degrees and keeps yaw out of the 120..240 degree band. Outside gun view it only zeroes the
 * gun's angles while the bridge is under water.
 */
using UnityEngine;

public class GunCamera : MonoBehaviour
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
	private Transform _xAxis;
	private Transform _yAxis;
	private Transform _muzzle;
	private Vector3 _velocityCamPos;
	private Vector3 _velocityCamAngle;

	//---------------------------------------

	void Start ()
	{
	  _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_yAxis = _submarine.transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen");
		_xAxis = _submarine.transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf");
		_muzzle = _submarine.transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf/us_balao_kanone_verschluss/ROOT/rohr");
		_velocityCamPos = Vector3.zero;
		_velocityCamAngle = Vector3.zero;
	}

	//---------------------------------------

	void resetGun ()
	{
		_velocityCamPos = Vector3.zero;
		_velocityCamAngle = Vector3.zero;
		_xAxis.localEulerAngles = Vector3.zero;
		_yAxis.localEulerAngles = Vector3.zero;
	}

	//---------------------------------------

	void LateUpdate ()
	{
		ViewStateManager.State _viewState = _viewStateManager.getCurrentState();
		bool _gunViewSet = (_viewState == ViewStateManager.State.GunView ? true : false);

		if (!_gunViewSet)
		{
		    if (_submarine.isBridgeUnderWater() == true)
		    {
		        resetGun();
		    }
		    return;
		}

		float _mouseDiffX = 0;
		float _mouseDiffY = 0;

		if (_submarine.isControlInFocus() == true)
		{
		  return;
		}

		if (_dialogManager.showDialog() == true)
		{
		  return;
		}

		_submarine.setStandardMaterial();

		if (Input.GetMouseButton(0))
		{
			float _scale = Screen.height / Constants.SCREEN_Y;

			float _mouseX = Input.mousePosition.x / _scale;
			float _mouseY = Input.mousePosition.y / _scale;


			// On the first frame of a press the last position is set to the current one, so the
			// delta is zero and the gun does not jump.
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


			// Only drags between 220 and 640 in reference-height units move the gun; vertical
			// motion is scaled by 1/20 and capped at 2 degrees per frame, horizontal by 1/5 with
			// no cap.
			if (_mouseY > 220f && _mouseY < 640f)
			{
				_mouseDiffY = -_mouseDeltaY / 20f;
				_mouseDiffY = Mathf.Clamp(_mouseDiffY, -2, 2);
				_mouseDiffX = -_mouseDeltaX / 5f;
			}
		}
		else
		{
			_mousePressed = false;
		}

		_xAxis.Rotate(Vector3.right, _mouseDiffY);

		float _xValue = _xAxis.localEulerAngles.x;
		// Euler x comes back in 0..360, so a negative tilt reads just under 360; values above 300
		// are treated as 0 before clamping.
		if (_xValue > 300)
		{
			_xValue = 0f;
		}

		_xValue = Mathf.Clamp(_xValue, 0f, 30f); // begrenze den maximalen Winkel, der im Schiessmodus geschossen werden kann

	  	Vector3 vec = new Vector3(_xValue, 0f, 0f);
        _xAxis.localEulerAngles = vec;

		_yAxis.Rotate(Vector3.up, _mouseDiffX);

		float _angY = _yAxis.localEulerAngles.y;

		// Yaw example: 130 snaps to 120 and 200 snaps to 240, while 100 or 300 pass unchanged.
		if (_angY > 180f)
		{
			if (_angY < 240f)
			{
				_angY = 240f;                                  // begrenze die horizontale Verschwenkung Horizontal
			}
		}
		else
		{
			if (_angY > 120f)
			{
				_angY = 120f;
			}
		}

		Vector3 vec1;
     	vec1 = new Vector3(0f, _angY, 0f);
     	_yAxis.localEulerAngles = vec1;

     	
    Vector3 _posVec = new Vector3(-0.025f, 0f + _xValue / 1000f, 0f);
	}
}
