/*
 * In UZO view, each frame picks the first object hit by a short vertical line of rays at screen
 * centre and makes a live ship the submarine's target. It marks a fire solution ready after three
 * seconds of steady aim inside the active bank's half-space, and turns the view by horizontal
 * mouse drags. Targeting still runs while a dialog is open; only the drag rotation is blocked.
 */
using UnityEngine;

public class UzoCamera : MonoBehaviour
{

	public Camera _camera;
		
	private ViewStateManager _viewStateManager = null;
	private DialogManager _dialogManager = null;
	private float _mouseDeltaX;
	private float _lastMouseX;
	private bool _mousePressed;
	private Submarine _submarine = null;
	private ShipsManager _shipsManager;
	/// <summary>
	/// Time.time when the current aim began; both the three-second readiness check and the target
	/// clearing below measure from it.
	/// </summary>
	private float _targetSelectTime;
	private Transform _lastTarget;
	
	// Use this for initialization
	void Start ()
	{
		_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager>();
		_dialogManager = GameObject.Find ("DialogManager").GetComponent <DialogManager>();
		_mouseDeltaX = 0.0f;
		_lastMouseX = 0.0f;
		_mousePressed = false;
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
		_shipsManager = GameObject.Find ("ShipsManager").GetComponent <ShipsManager>();
		_targetSelectTime = 0.0f;
		_lastTarget = null;
		_camera.transform.eulerAngles = new Vector3(0.0f, _submarine.getAngle() - 180.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		bool isUzoView = viewState == ViewStateManager.State.UZOView;
		if (!isUzoView) {
			return;
		}
		float angle = 0.0f;
		_submarine.setStandardMaterial();
		RaycastHit hit;
		Transform currentTarget = null;
		// Eight rays, from 20 pixels above centre down to 15 below in steps of 5; the first hit
		// wins.
		for (int deltaY = 4; deltaY > -4; deltaY--) {
			Ray ray = _camera.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2 + deltaY*5.0f, 0.0f));
			if (Physics.Raycast(ray, out hit)) {				
				currentTarget = hit.transform;
				break;
			}
		}
		if (currentTarget) {
			Ship ship = _shipsManager.findByTransform (currentTarget);
			if (ship && !ship.isSinking()) {
				if (currentTarget != _lastTarget) {
					_lastTarget = currentTarget;
					_targetSelectTime = Time.time;
				}
				_submarine.setTarget(currentTarget);

				Vector3 targetDir = currentTarget.transform.position - _submarine.transform.position;
			    Vector3 forward =_submarine.transform.forward;
			    float angleBetween;
				// Vector3.Angle returns 0 to 180. With the forward bank, a target 30 degrees off
				// transform.forward gives |30 - 180| = 150 and is rejected, while the aft bank
				// gives 30 and accepts it.
				if (_submarine.useFWDTorpedos ()) {
			    	angleBetween = Mathf.Abs(Vector3.Angle(targetDir, forward) - 180.0f);
				} else {
					angleBetween = Mathf.Abs(Vector3.Angle(targetDir, forward));
				}
			
				if (angleBetween > 90.0f) {
					_submarine.setFireSolutionReady(false);
					_lastTarget = null;
					_targetSelectTime = Time.time;
				} else {
					float timeDelta = Time.time - _targetSelectTime;
					if (timeDelta < 3.0f) {
						_submarine.setFireSolutionReady(false);
					} else {
						_submarine.setFireSolutionReady(true);
					}
				}
			} else {
				// The ray hit something that is not a live ship. The target is dropped only when
				// this was the tracked object, for example a ship that is now sinking.
				if (currentTarget == _lastTarget) {
					_targetSelectTime = Time.time;
					_submarine.setTarget(null);
				}
			}
		} else {
			// Nothing was hit: the target is dropped only within three seconds of selection; after
			// that it is kept.
			float timeDelta = Time.time - _targetSelectTime;
			if (timeDelta < 3.0f) {
				_targetSelectTime = Time.time;
				_submarine.setTarget(null);
			}
		}

		if (_dialogManager.showDialog()) {
			return;
		}

		if (Input.GetMouseButton(0)) {
			float scale = Screen.height/Constants.SCREEN_Y;
			float mouseX = Input.mousePosition.x/scale;		
			float mouseY = Input.mousePosition.y/scale;		
			if (!_mousePressed) {
				_mousePressed = true;
				_lastMouseX = mouseX;
			}
			// Dragging right by 50 reference units gives a delta of -50 and a 10 degree turn. The
			// first pressed frame yields zero, so the view does not jump.
			_mouseDeltaX = _lastMouseX - mouseX;
			_lastMouseX = mouseX;
			if (mouseY > 220 && mouseY < 640) {
				angle = -_mouseDeltaX/5.0f;
			}		
		} else {
			_mousePressed = false;
		}
		transform.Rotate(Vector3.up, angle);
	}
}
