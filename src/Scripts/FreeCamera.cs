/*
 * Drives a free-orbit camera around the submarine. This transform handles pitch and its local z
 * distance, its parent handles yaw, and the grandparent is placed at the submarine in Awake. Each
 * Update checks the dialog and view state first, then switches sky, fog, rain and the submarine's
 * material depending on whether the camera is below y = 0. After that it applies scroll zoom with
 * a decaying velocity, mouse-drag pitch and yaw, and key-driven translation of the parent. The
 * mouse's last position and the zoom velocity carry over between frames. isUnderWater returns the
 * flag set by the latest Update.
 */
using UnityEngine;

public class FreeCamera : MonoBehaviour
{
	public Camera _camera;

	DynamicFogAndMist.DynamicFog _dynamicFog;

	Submarine _submarine;
	ViewStateManager _viewStateManager;
	DialogManager _dialogManager;

	float _mouseDeltaX;
	float _mouseDeltaY;
	float _lastMouseX;
	float _lastMouseY;
	bool _mousePressed;

	bool _wasCameraUnderWater;
	bool _isCameraUnderWater;
	bool _wasSubUnderWater;

	float _varianceInDistances;

	float _minPinchSpeed = 5.0f;
	float _touchDelta = 0.0f;

	Vector2 _currentDist = new Vector2(0.0f,0.0f);
	Vector2 _previousDist = new Vector2(0.0f,0.0f);
	float _speedTouch0;
	float _speedTouch1;
	float _zoomSpeed;

	GameObject _todSkyLight;
	TOD_Sky _todSky;
	TOD_Camera _todCamera;
	Light _todSkyDirectionalLight;
	GameObject _rain;
	GameObject _hideParticlesPlane;

	Weather _weather;
	GameObject _deepView;
	public bool isUnderWater()
	{
		return _isCameraUnderWater;
	}
	
	void Awake ()
	{
		_dynamicFog = _camera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_weather = GameObject.Find("Weather").GetComponent<Weather>();
		_rain = GameObject.Find("Rain");
		_hideParticlesPlane = GameObject.Find("us_balao/Hide Particles Plane");
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_deepView = GameObject.Find("Deep View Free");
		_wasCameraUnderWater = false;
		_isCameraUnderWater = false;
		_wasSubUnderWater = false;
		_todSky = GameObject.FindWithTag("Sky Dome").GetComponent<TOD_Sky>();
		_todSkyLight = GameObject.FindWithTag("Sky Dome Light");
		_todSkyDirectionalLight = _todSkyLight.GetComponent<Light>();
		_todCamera = _camera.GetComponent<TOD_Camera>();
		_zoomSpeed = 0.0f;

		// Only the submarine's yaw is copied, so the orbit rig stays level whatever the
		// submarine's pitch or roll.
		transform.parent.parent.position = _submarine.transform.position;
		transform.parent.parent.eulerAngles = new Vector3(0.0f,_submarine.transform.eulerAngles.y,0.0f);

		_camera.transform.LookAt(_submarine.transform.position,Vector3.up);
	}

	void Update ()
	{
		// Nothing runs while a dialog is shown or outside free view, including the underwater
		// environment switching below.
		if(_dialogManager.showDialog())
		{ return; }
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		if(viewState != ViewStateManager.State.FreeView)
		{ return; }
		bool isUZOView = (viewState == ViewStateManager.State.UZOView);
		bool isGunView = (viewState == ViewStateManager.State.GunView);
		bool isBridgeView = (viewState == ViewStateManager.State.BridgeView);
		bool isPeriscopeView = (viewState == ViewStateManager.State.PeriscopeView);
		bool isMapView = (viewState == ViewStateManager.State.MapView);
		bool isSystemView = (viewState == ViewStateManager.State.SystemView);
		bool isCommandCenterView = (viewState == ViewStateManager.State.CommandCenterView);

		if(isMapView || isSystemView || isCommandCenterView)
		{ return; }

		if(isBridgeView || isUZOView || isGunView)
		{
			if(_hideParticlesPlane.activeSelf)
			{
				_hideParticlesPlane.SetActive(false);
			}
			return;
		}

		// Sub Stuff
		bool subUnderWater = _submarine.isUnderWater();

		// Camera stuff
		_isCameraUnderWater = false;
		// Being under water is judged purely by the camera's world height being below zero.
		if(_camera.transform.position.y < 0)
		{
			_isCameraUnderWater = true;
		}

		float pitch = 0.0f;
		float yaw = 0.0f;

		if(_wasCameraUnderWater != _isCameraUnderWater)
		{
			_wasCameraUnderWater = _isCameraUnderWater;
		}

		if(_isCameraUnderWater)
		{
			if(_todSkyLight.activeSelf)
			{ _todSkyLight.SetActive(false); }
			_todSky.Fog.Mode = TOD_FogType.None;
			if(_deepView.activeSelf == false)
			{ _deepView.SetActive(true); }

			_dynamicFog.enabled = false;
			if(_weather.isRaining() && _rain.activeSelf)
			{ _rain.SetActive(false); }

			if(_hideParticlesPlane.activeSelf == false)
			{ _hideParticlesPlane.SetActive(true); }

			// For example, with submarine y = −2 and light intensity 1, the formula gives (5 −
			// 2)/4 = 0.75, which is inside the 0.1–0.8 clamp. Depth is capped at −4, so the
			// unclamped value never falls below intensity/4.
			float intensity = _todSkyDirectionalLight.intensity;
			float subDepth = _submarine.transform.position.y;
			if(subDepth < -4.0f)
			{ subDepth = -4.0f; }
			float backGroundClamp = (5.0f + subDepth) / 4.0f * intensity;
			backGroundClamp = Mathf.Clamp(backGroundClamp,0.1f,0.8f);
			_todCamera.enabled = false;
			_camera.backgroundColor = new Color(backGroundClamp * 0.1f,backGroundClamp * 0.55f,backGroundClamp * 0.75f, 1.0f);
			_camera.farClipPlane = 50.0f;
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogColor = new Color(backGroundClamp * 0.11f,backGroundClamp * 0.53f, backGroundClamp * 0.71f, 1.0f);
			RenderSettings.fogStartDistance = 0.0f;
			RenderSettings.fogEndDistance = 15.0f;
			RenderSettings.fog = true;
			
			// Caustics are applied only when the sky light intensity is above 0.2. The factor is
			// at most 0.8/1.2 ≈ 0.67.
			float backGroundfactor = backGroundClamp / 1.2f;
			if(intensity > 0.2f)
			{ _submarine.setCausticsMaterial(backGroundfactor); }
		}
		else
		{
			// Above water, the dynamic fog, sky camera, far clip and the submarine's standard
			// material are reapplied every frame.
			_dynamicFog.enabled = true;
			_dynamicFog.UpdateMaterialProperties();
			_todCamera.enabled = true;
			_camera.farClipPlane = 1000.0f;
			if(_todSkyLight.activeSelf == false)
			{ _todSkyLight.SetActive(true); }
			_todSky.Fog.Mode = TOD_FogType.None;
			if(_deepView.activeSelf)
			{ _deepView.SetActive(false); }
			
			if(_weather.isRaining() && _rain.activeSelf == false)
			{ _rain.SetActive(true); }

			if(_hideParticlesPlane.activeSelf)
			{ _hideParticlesPlane.SetActive(false); }
			RenderSettings.fog = false;

			_submarine.setStandardMaterial();
		}
		if(_wasSubUnderWater != subUnderWater)
		{
			_wasSubUnderWater = subUnderWater;
		}
		// While a submarine control has focus, camera input is skipped, but the environment above
		// has already been updated this frame.
		if(_submarine.isControlInFocus())
		{ return; }

		float height = _camera.transform.position.y;

		// Each scroll frame adds or removes Time.deltaTime of zoom velocity, clamped to ±0.5 units
		// per frame.
		if(isPeriscopeView == false && Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			if(Input.GetAxis("Mouse ScrollWheel") < 0.0f)
			{
				_zoomSpeed += Time.deltaTime;
			}
			else
			{
				_zoomSpeed -= Time.deltaTime;
			}
			_zoomSpeed = Mathf.Clamp(_zoomSpeed,-0.5f,0.5f);
		}

		transform.Translate(new Vector3(0.0f,0.0f,_zoomSpeed));
		// Multiplying by 0.01^deltaTime cuts the velocity to 1% per second regardless of frame
		// rate. For example, at deltaTime 0.5 it is scaled by 0.1.
		_zoomSpeed *= Mathf.Pow(0.01f, Time.deltaTime); 
		// Local x and y are reset to zero and z is held between −1.5 and 2.5, so zoom only slides
		// along the pivot's forward axis.
		float clampedZ = this.transform.localPosition.z;
		clampedZ = Mathf.Clamp(clampedZ, -1.5f,2.5f);
		this.transform.localPosition = new Vector3(0.0f, 0.0f, clampedZ);

		if(isPeriscopeView == false && Input.GetMouseButton(0))
		{
			// Mouse coordinates are scaled into the reference screen height Constants.SCREEN_Y, so
			// the 220–640 band below is in reference units.
			float dpiFactor = Screen.height / Constants.SCREEN_Y;
			float mousePosX = Input.mousePosition.x / dpiFactor;
			float mousePosY = Input.mousePosition.y / dpiFactor;
			// On the first frame of a press, the last position is seeded, so the delta starts at
			// zero instead of jumping.
			if(_mousePressed == false)
			{
				_mousePressed = true;
				_lastMouseX = mousePosX;
				_lastMouseY = mousePosY;
			}
			_mouseDeltaX = _lastMouseX - mousePosX;
			_mouseDeltaY = _lastMouseY - mousePosY;
			_lastMouseX = mousePosX;
			_lastMouseY = mousePosY;

			// Only drags inside the vertical band rotate the camera. Pitch is the delta divided by
			// 5 and capped at ±5° per frame, and yaw is unclamped.
			if(mousePosY > 220.0f && mousePosY < 640.0f)
			{
				pitch = -_mouseDeltaY / 5.0f;
				pitch = Mathf.Clamp(pitch,-5.0f,5.0f);
				yaw = -_mouseDeltaX / 5.0f;
			}
		}
		else
		{
			_mousePressed = false;
		}
		// Pitch acts on this transform and yaw on the parent, so looking up or down never tilts
		// the horizontal orbit.
		pitch = limitAngle(pitch);
		transform.Rotate(Vector3.right, pitch);
		transform.parent.Rotate(Vector3.up, yaw);
		// Fix cam pitch angle
		if(subUnderWater)
		{
			// The camera is tilted in 0.1° steps until it leaves the thin band just below the
			// water surface (−0.3 < y < 0).
			while(_camera.transform.position.y < 0.0f && _camera.transform.position.y > -0.3f)
			{
				transform.Rotate(Vector3.right, 0.1f);
			}
		}
		float yOffset = -1.2f + ( 2.9f * (Mathf.Abs(transform.parent.localEulerAngles.y - 180.0f) / 180.0f));
		if(yOffset > 0.0f)
		{
			yOffset *= 2.0f;
		}
		float xRot = transform.localEulerAngles.x;
		// Local y and z rotation are zeroed, leaving only pitch here, since yaw is held by the
		// parent.
		transform.localEulerAngles = new Vector3(xRot,0.0f,0.0f);
		// Only the first held key in this order moves the parent, by 0.1 units per frame along one
		// local axis.
		if(Input.GetKey(KeyCode.N))
		{
			transform.parent.Translate(0.1f,0.0f,0.0f);
		}
		else if(Input.GetKey(KeyCode.M))
		{
			transform.parent.Translate(-0.1f,0.0f,0.0f);
		}
		else if(Input.GetKey(KeyCode.U))
		{
			transform.parent.Translate(0.0f,0.1f,0.0f);
		}
		else if(Input.GetKey(KeyCode.J))
		{
			transform.parent.Translate(0.0f,-0.1f,0.0f);
		}
		else if(Input.GetKey(KeyCode.I))
		{
			transform.parent.Translate(0.0f,0.0f,-0.1f);
		}
		else if(Input.GetKey(KeyCode.K))
		{
			transform.parent.Translate(0.0f,0.0f,0.1f);
		}
	}

	void LateUpdate ()
	{
	}

	/// <summary>
	/// Keeps the world x angle after rotation in [0, 80) or above 280. For example, x = 78 with
	/// pitch 5 gives 83, so pitch becomes 2 and the camera stops at 80.
	/// </summary>
	float limitAngle(float pitch = 0.0f)
	{
		float angle = transform.eulerAngles.x + pitch;
		if(angle >= 0.0f && angle < 80.0f)
		{ return pitch; }
		if(angle > 280.0f)
		{ return pitch; }
		if(angle < 0.0f)
		{ return pitch; }
		if(angle >= 80.0f && angle < 180.0f)
		{
			pitch = 80.0f - transform.eulerAngles.x;
		}
		else if(angle < 280.0f)
		{
			pitch = 280.0f - transform.eulerAngles.x;
		}
		return pitch;
	}

	/// <summary>
	/// Under water, the result is bounded to 1–80°. Above water, it is bounded to 300° up to 355 +
	/// 35.71 × submarine y. For example, submarine y = −0.5 gives an upper limit of about 337.1.
	/// </summary>
	float limitAngle(bool isUnderWater, float pitch = 0.0f)
	{
		float angle = transform.eulerAngles.x + pitch;
		if(isUnderWater)
		{
			if(angle < 1.0f)
			{
				pitch = 1.0f - transform.eulerAngles.x;
			}
			else if(angle > 80.0f)
			{
				pitch = 80.0f - transform.eulerAngles.x;
			}
		}
		else
		{
			float upper = 355.0f + 2.5f / 0.07f * _submarine.transform.position.y;
			if(angle < 300)
			{
				pitch = 300.0f - transform.eulerAngles.x;
			}
			else if(angle > upper)
			{
				pitch = upper - transform.eulerAngles.x;
			}
		}
		return pitch;
	}
}
