/*
 * Drives an orbit camera around the submarine. Update switches the underwater look (sky, fog,
 * background tint, caustics), applies mouse-wheel zoom and mouse-drag pitch and yaw, and keeps the
 * camera off the water surface band. LateUpdate then moves the rig onto the submarine's position
 * and heading and aims the camera at it. The script sits below a two-level rig: yaw turns the
 * parent, while pitch and zoom act on this transform. Update does nothing while a dialog is open
 * or in map, system and command-center views. In bridge, UZO and gun views it only hides the
 * particles plane.
 */
using UnityEngine;

/*
 * 
 * Script for the main camera
 * 
 */
public class MainCamera : MonoBehaviour
{
	private float _minPinchSpeed = 5.0f;
	private Vector2 _currentDist = new Vector2(0,0);
	private Vector2 _previousDist = new Vector2(0,0);

	/*
	 * INSTANCE VARIABLES
	 */
	public Camera _camera;
	/// <summary>
	/// Both this fog and the TOD_Camera live on _camera. They are switched off underwater and back
	/// on at the surface.
	/// </summary>
	private DynamicFogAndMist.DynamicFog _dynamicFog;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	/// <summary>
	/// Drag state in screen units scaled by Screen.height / Constants.SCREEN_Y. _mousePressed marks
	/// the first frame of a drag so its delta starts at zero.
	/// </summary>
	private float _mouseDeltaX;
	private float _mouseDeltaY;
	private float _lastMouseX;
	private float _lastMouseY;
	private bool _mousePressed;
	private bool _wasCameraUnderWater;
	/// <summary>
	/// The camera flag is recomputed from world y below 0. _wasSubUnderWater remembers the
	/// submarine's previous state so surfacing and submerging transitions can be detected.
	/// </summary>
	private bool _isCameraUnderWater;
	private bool _wasSubUnderWater;
	private float _varianceInDistances;
	private float _touchDelta;
	private float _speedTouch0;
	private float _speedTouch1;
	/// <summary>
	/// Velocity along local z that decays each frame, so a wheel notch glides instead of jumping.
	/// </summary>
	private float _zoomSpeed;
	private GameObject _todSkyLight;
	private TOD_Sky _todSky;
	private TOD_Camera _todCamera;
	private Light _todSkyDirectionalLight;
	private GameObject _rain;
	private GameObject _hideParticlesPlane;
	private Weather _weather;
	private GameObject _deepView;
 
	/*
	 * GETTER FUNCTIONS
	 */
	public bool isUnderWater()
	{
		// Value from the last Update that reached the depth check. The early returns for dialogs
		// and non-orbit views leave it unchanged.
		return _isCameraUnderWater;
	}

	/*
	 * PUBLIC FUNCTIONS
	 */
	private void Awake()
	{
		_dynamicFog = _camera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_weather = GameObject.Find ("Weather").GetComponent<Weather> ();
		_rain = GameObject.Find("Rain");
		_hideParticlesPlane = GameObject.Find("us_balao/Hide Particles Plane");
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_deepView = GameObject.Find("Deep View");

		_wasCameraUnderWater = false;
		_isCameraUnderWater = false;
		_wasSubUnderWater = false;

		_todSky = GameObject.FindWithTag("Sky Dome").GetComponent<TOD_Sky>();
		_todSkyLight = GameObject.FindWithTag("Sky Dome Light");
		_todSkyDirectionalLight = _todSkyLight.GetComponent<Light>();
		_todCamera = _camera.GetComponent<TOD_Camera>();

		_zoomSpeed = 0.0f;
	}

	private void Update()
	{
		// While a dialog is shown the camera is frozen, and the underwater flag is left unchanged
		// as well.
		if (_dialogManager.showDialog())
		{
			return;
		}

		// store views for conditions/states
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		bool isUZO = (viewState == ViewStateManager.State.UZOView);
		bool isGun = (viewState == ViewStateManager.State.GunView);
		bool isBridge = (viewState == ViewStateManager.State.BridgeView);
		bool isPeriscope = (viewState == ViewStateManager.State.PeriscopeView);
		bool isMap = (viewState == ViewStateManager.State.MapView);
		bool isSystem = (viewState == ViewStateManager.State.SystemView);
		bool isCommandCenter = (viewState == ViewStateManager.State.CommandCenterView);

		// no need for any of this if in any of these views
		if (isMap || isSystem || isCommandCenter)
		{
			return;
		}

		// when in bridge, UZO or gun view hide the particles plane
		if (isBridge || isUZO || isGun)
		{
			if (_hideParticlesPlane.activeSelf)
			{
				_hideParticlesPlane.SetActive(false);
			}
			return;
		}

		// check if we need sky for underwater
		bool isSubUnderWater = _submarine.isUnderWater();
		_isCameraUnderWater = false;
		if (_camera.transform.position.y < 0.0f)
		{
			_isCameraUnderWater = true;
		}

		// for periscope angellimit/rotation
		float pitch = 0.0f;
		float yaw = 0.0f;
			
		// camera position change depends on surface or underwater
		if (_wasCameraUnderWater != _isCameraUnderWater)
		{
			_wasCameraUnderWater = _isCameraUnderWater;
		}

		// sky handling only when periscope is not up
		if (!isPeriscope)
		{
			if (_isCameraUnderWater)
			{
				// hide sky, hide water, change background color, set fog distance to 15 meteres
				if (_todSkyLight.activeSelf)
				{
					_todSkyLight.SetActive(false);
				}
				_todSky.Fog.Mode = TOD_FogType.None;
				if (!_deepView.activeSelf)
				{
					_deepView.SetActive(true);
				}
				_dynamicFog.enabled = false;
				if (_weather.isRaining())
				{
					if (_rain.activeSelf)
					{
						_rain.SetActive(false);
					}
				}
				if (!_hideParticlesPlane.activeSelf)
				{
					_hideParticlesPlane.SetActive(true);
				}
				// Tint scales with submarine depth and sky light intensity. Depth is floored at
				// -4, so factor = (5 + depth) / 4 * intensity, clamped to 0.1..0.8. Depth -2 with
				// intensity 1 gives 0.75, and depth -4 gives 0.25.
				float lightIntensity = _todSkyDirectionalLight.intensity;
				float depth = _submarine.transform.position.y;
				if (depth < -4.0f)
				{
					depth = -4.0f;
				}
				float factor = ((5.0f + depth) / 4.0f) * lightIntensity;
				factor = Mathf.Clamp(factor, 0.1f, 0.8f);
				_todCamera.enabled = false;
				_camera.backgroundColor = new Color(factor * 0.1f, factor * 0.55f, factor * 0.75f, 1.0f);
				// A far plane of 50 paired with linear fog ending at 15 hides distant geometry
				// underwater.
				_camera.farClipPlane = 50;
				RenderSettings.fogMode = FogMode.Linear;
				RenderSettings.fogColor = new Color(factor * 0.11f, factor * 0.53f, factor * 0.71f, 1.0f);
				RenderSettings.fogStartDistance = 0.0f;
				RenderSettings.fogEndDistance = 15.0f;
				RenderSettings.fog = true;
				// Caustics use the factor divided by 1.2, e.g. 0.75 gives 0.625. They are only
				// updated when light intensity is above 0.2.
				float factor2 = factor / 1.2f;
				if (lightIntensity > 0.2f)
				{
					_submarine.setCausticsMaterial(factor2);
				}
			} else {
				// restore sky and fog
				_dynamicFog.enabled = true;
				_dynamicFog.UpdateMaterialProperties();
				_todCamera.enabled = true;
				_camera.farClipPlane = 1000;
				if (!_todSkyLight.activeSelf)
				{
					_todSkyLight.SetActive(true);
				}
				_todSky.Fog.Mode = TOD_FogType.None;
				if (_deepView.activeSelf)
				{
					_deepView.SetActive(false);
				}
				if (_weather.isRaining())
				{
					if (!_rain.activeSelf)
					{
						_rain.SetActive(true);
					}
				}
				if (_hideParticlesPlane.activeSelf)
				{
					_hideParticlesPlane.SetActive(false);
				}
				RenderSettings.fog = false;
				_submarine.setStandardMaterial();
			}
		}
		else
		{
			if (_hideParticlesPlane.activeSelf)
			{
				_hideParticlesPlane.SetActive(false);
			}
		}

		// when surfacing/submerging center the camera first
		if (_wasSubUnderWater != isSubUnderWater)
		{
			_wasSubUnderWater = isSubUnderWater;
			if (isSubUnderWater)
			{
				// surfacing looking up
				while (_camera.transform.position.y > 0.0f)
				{
					transform.Rotate(Vector3.right, 1.0f);
				}
				// submerging
				while (_camera.transform.position.y < 0.0f && _camera.transform.position.y > -0.3f)
				{
					transform.Rotate(Vector3.right, 1.0f);
				}
			}
		}

		// no camera rotation or keyboard in control room
		if (_submarine.isControlInFocus())
		{
			// With the control room in focus there is no zoom or rotation this frame.
			return;
		}

		// ZOOM MOUSE
		float cameraYPos = _camera.transform.position.y;
		if (!isPeriscope)
		{
			// Scrolling down adds and scrolling up subtracts Time.deltaTime, and the result is
			// clamped to ±0.5. The periscope view ignores the wheel, but any existing speed still
			// applies below.
			if (Input.GetAxis("Mouse ScrollWheel") != 0)
			{
				if (Input.GetAxis("Mouse ScrollWheel") < 0)
				{
					_zoomSpeed += Time.deltaTime;
				}
				else
				{
					_zoomSpeed -= Time.deltaTime;
				}
				_zoomSpeed = Mathf.Clamp(_zoomSpeed, -0.5f, 0.5f);
			}
		}
		transform.Translate(new Vector3(0.0f, 0.0f, _zoomSpeed));
		// Speed is multiplied by 0.01 per second of frame time, so after one second it falls to 1
		// percent. Local z is then clamped to -1.5..2.5, and x and y are zeroed.
		_zoomSpeed *= Mathf.Pow(0.01f, Time.deltaTime);
		float zoom = transform.localPosition.z;
		zoom = Mathf.Clamp(zoom, -1.5f, 2.5f);
		transform.localPosition = new Vector3(0.0f, 0.0f, zoom);

		// MOUSE CONTROL (left and right mouse button)
		if (!isPeriscope && Input.GetMouseButton(0))
		{
			// Deltas are last minus current position. Only drags with scaled y between 220 and 640
			// turn the camera, at one degree per five units, with pitch capped at ±5 per frame.
			float ratio = Screen.height / Constants.SCREEN_Y;
			float mousePositionX = Input.mousePosition.x / ratio;
			float mousePositionY = Input.mousePosition.y / ratio;
			if (!_mousePressed)
			{
				_mousePressed = true;
				_lastMouseX = mousePositionX;
				_lastMouseY = mousePositionY;
			}
			_mouseDeltaX = _lastMouseX - mousePositionX;
			_mouseDeltaY = _lastMouseY - mousePositionY;
			_lastMouseX = mousePositionX;
			_lastMouseY = mousePositionY;

			// ignore touchpad menu at the bottom
			if (mousePositionY > 220.0f && mousePositionY < 640.0f)
			{
				pitch = -_mouseDeltaY / 5.0f;
				pitch = Mathf.Clamp(pitch, -5.0f, 5.0f);
				yaw = -_mouseDeltaX / 5.0f;
			}
		}
		else
		{
			_mousePressed = false;
		}

		// limit angle after pitch has been changed through mouse control, not periscope
		pitch = limitAngle(pitch);

		// use mouse changes
		transform.Rotate(Vector3.right, pitch);

		// cannot submerge through the water surface
		if (cameraYPos > 0.0f && cameraYPos < 0.3f)
		{
			// Uses the y from before this frame's rotation: a camera within 0.3 above the surface
			// turns 20 degrees about local x, and one just below turns 20 degrees the other way.
			transform.Rotate(Vector3.right, 20.0f);
		}
		// or rotate under strange angle when submerging
		else if (cameraYPos < 0.0f && cameraYPos > -0.3f)
		{
			transform.Rotate(Vector3.right, -20.0f);
		}

		// use mouse changes, positive left, negative right
		transform.parent.Rotate(Vector3.up, yaw);

		// cannot submerge through the water surface
		if (isSubUnderWater)
		{
			// While submerged, pitches in 0.1-degree steps until the camera's y leaves the band
			// between -0.3 and 0.
			while (_camera.transform.position.y < 0.0f && _camera.transform.position.y > -0.3f)
			{
				transform.Rotate(Vector3.right, 0.1f);
			}
		}

		// adjust camera offset depending on the parent's angle
		float position = -1.2f + 2.9f * Mathf.Abs(transform.parent.localEulerAngles.y - 180.0f) / 180.0f;
		if (position > 0.0f)
		{
			position *= 2.0f;
		}
		transform.parent.localPosition = new Vector3(0.0f, 0.0f, position);

		// camera averts from the ground when parent camera has a very odd Euler angle
		float euler = transform.localEulerAngles.x;
		// Local x angles between 90 and 300 snap to 300, and those above 60 up to 90 snap to 60. y
		// and z are reset to zero.
		if (euler > 90.0f && euler < 300.0f)
		{
			euler = 300.0f;
		}
		else if (euler > 60.0f && euler < 300.0f)
		{
			euler = 60.0f;
		}
		transform.localEulerAngles = new Vector3(euler, 0.0f, 0.0f);
	}

	private void LateUpdate()
	{
		// Runs after Update, so the rig takes only the submarine's position and heading without
		// pitch or roll, and the camera then aims at the submarine's origin.
		transform.parent.parent.position = _submarine.transform.position;
		transform.parent.parent.eulerAngles = new Vector3(0.0f, _submarine.transform.eulerAngles.y, 0.0f);
		_camera.transform.LookAt(_submarine.transform.position, Vector3.up);
	}

	/*
	 * HELPER FUNCTIONS
	 */
	private float limitAngle(float pitch = 0.0f)
	{
		// Returns pitch unchanged while the resulting x angle is in 0..80 or above 280. Otherwise
		// it trims pitch so the angle lands exactly on 80 (for 80..180) or on 280 (for 180..280).
		// A current angle of 75 with pitch 10 gives 85, so pitch becomes 5.
		float lookAt = transform.eulerAngles.x + pitch;
		if (lookAt >= 0.0f && lookAt < 80.0f)
		{
			return pitch;
		}
		else if (lookAt > 280.0f)
		{
			return pitch;
		}
		else if (lookAt < 0.0f)
		{
			return pitch;
		}
		else
		{
			if (lookAt >= 80.0f && lookAt < 180.0f)
			{
				pitch = 80.0f - transform.eulerAngles.x;
			}
			else if (lookAt < 280.0f)
			{
				pitch = 280.0f - transform.eulerAngles.x;
			}
		}
		return pitch;
	}

	private float limitAngle(bool isUnderWater, float pitch = 0.0f)
	{
		// Underwater, the result is kept within 1..80. At the surface it is kept within
		// 300..limit, where limit rises with the submarine's y, e.g. y 0 gives 355.
		float lookAt = transform.eulerAngles.x + pitch;
		if (isUnderWater)
		{
			if (lookAt < 1.0f)
			{
				pitch = 1.0f - transform.eulerAngles.x;
			}
			else if (lookAt > 80.0f)
			{
				pitch = 80.0f - transform.eulerAngles.x;
			}
		}
		else
		{
			float limit = 355.0f + 35.714287f * _submarine.transform.position.y;
			if (lookAt < 300.0f)
			{
				pitch = 300.0f - transform.eulerAngles.x;
			}
			else if (lookAt > limit)
			{
				pitch = limit - transform.eulerAngles.x;
			}
		}
		return pitch;
	}

}
