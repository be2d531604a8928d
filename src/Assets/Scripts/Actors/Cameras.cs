/*
 * Switches which camera object is active to match the current view state, and keeps the fog
 * presets on the outdoor cameras in step with the weather's visibility. Start looks up the shared
 * Submarine, ViewStateManager, Session and Weather objects by name. It then activates only the
 * bridge camera and applies the starting visibility. Each frame, Update compares the view state
 * and visibility with cached last values and reconfigures cameras, crew, global fog and the sky
 * light only when one of them has changed. The command center view is handled first and returns
 * early; while it is active, the command center lights switch between white and red on day and
 * night changes.
 */
using UnityEngine;

public class Cameras : MonoBehaviour {



	/// <summary>
	/// Camera objects are assigned in the Inspector. After each view switch exactly one of the
	/// seven is left active, except in map view, where all of them are turned off.
	/// </summary>
	public GameObject _bridgeCamera;
	public GameObject _mainCamera;
	public GameObject _periscopeCamera;
	public GameObject _uzoCamera;
	public GameObject _gunCamera;
	public GameObject _innerCamera;
	public GameObject _freeCamera;

	/// <summary>
	/// Fetched from six of the cameras in Start; the inner camera gets no fog component here.
	/// </summary>
	private DynamicFogAndMist.DynamicFog _dynamicFogBridge;
	private DynamicFogAndMist.DynamicFog _dynamicFogMain;
	private DynamicFogAndMist.DynamicFog _dynamicFogPeriscope;
	private DynamicFogAndMist.DynamicFog _dynamicFogUzo;
	private DynamicFogAndMist.DynamicFog _dynamicFogGun;
	private DynamicFogAndMist.DynamicFog _dynamicFogFree;

	/// <summary>
	/// Found by the "Sky Dome Light" tag. It is disabled on entering the command center view and
	/// re-enabled by every other view switch.
	/// </summary>
	private Light _todSkyDirectionalLight;

	/// <summary>
	/// Shown in bridge view, and in free view when the submarine reports bridge mode as possible;
	/// every other view hides it.
	/// </summary>
	public GameObject _crew;

    /// <summary>
    /// Recolored only while the command center view is active: white by day and red by night, with
    /// the second light a paler red.
    /// </summary>
    public Light _commandCenterLight1;
    public Light _commandCenterLight2;
    public Light _commandCenterLight3;
    public Light _commandCenterLight4;
    public Light _commandCenterLight5;
    public Light _commandCenterLight6;
    public Light _commandCenterLight7;

	private Submarine _submarine;
	private Session _session;
	private Weather _weather;
	private ViewStateManager _viewStateManager;
	/// <summary>
	/// Last view state and visibility that were applied; Update acts only when the current values
	/// differ from these.
	/// </summary>
	private ViewStateManager.State _lastState;
	private Weather.Visibility _lastVisibility;


	/// <summary>
	/// Day flag as last seen inside the command center view. Its changes are not tracked while
	/// other views are active.
	/// </summary>
	bool _wasDay;



	// Use this for initialization
	void Start() {

        // Each Find expects an object with exactly this name in the scene; if one is missing, Find
        // returns null and GetComponent throws a NullReferenceException.
        this._submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		this._viewStateManager = GameObject.Find ("ViewStateManager").GetComponent<ViewStateManager>();
		this._session = GameObject.Find ("Session").GetComponent<Session>();
		this._weather = GameObject.Find ("Weather").GetComponent<Weather>();
		
		// The bridge camera is the one active at startup, before any state has been applied.
		_periscopeCamera.SetActive (false);
		_bridgeCamera.SetActive (true);
		_uzoCamera.SetActive (false);
		_gunCamera.SetActive (false);
		_mainCamera.SetActive (false);
		_innerCamera.SetActive (false);
		_freeCamera.SetActive (false);
		
		// Seeding with SystemView means the first frame in any other state runs that state's
		// switch. A first frame in SystemView itself switches nothing and leaves the bridge camera
		// on.
		_lastState = ViewStateManager.State.SystemView;


		// All six cameras must carry a DynamicFog component, or the preset assignments below
		// throw.
		_dynamicFogBridge = _bridgeCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_dynamicFogMain = _mainCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_dynamicFogPeriscope = _periscopeCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_dynamicFogUzo = _uzoCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_dynamicFogGun = _gunCamera.GetComponent<DynamicFogAndMist.DynamicFog>();
		_dynamicFogFree = _freeCamera.GetComponent<DynamicFogAndMist.DynamicFog>();

		_todSkyDirectionalLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();


		// Visibility maps to fog presets the same way as in Update: superb to Clear, good to Mist,
		// fair to Fog, poor to HeavyFog.
		_lastVisibility = _weather.getVisibility();
		// Starting at true means that entering the command center during the day leaves the lights
		// with their scene colors until the first change to night.
		_wasDay = true;
		switch (_lastVisibility) {
		case Weather.Visibility.superb:
			_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Clear;
			break;
		case Weather.Visibility.good:
			_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Mist;
			break;
		case Weather.Visibility.fair:
			_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Fog;
			break;
		case Weather.Visibility.poor:
			_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
			break;
		}
		// A changed preset is followed by UpdateMaterialProperties on all six fog components, here
		// and in Update alike.
		_dynamicFogBridge.UpdateMaterialProperties();
		_dynamicFogUzo.UpdateMaterialProperties();
		_dynamicFogGun.UpdateMaterialProperties();
		_dynamicFogMain.UpdateMaterialProperties();
		_dynamicFogPeriscope.UpdateMaterialProperties();
		_dynamicFogFree.UpdateMaterialProperties();

	}



	// Update is called once per frame
	void Update() {

		// Both values are read every frame, even in the command center view, which uses only the
		// state.
		Weather.Visibility newVisibility = _weather.getVisibility();
		ViewStateManager.State newState = _viewStateManager.getCurrentState ();

		// This view is handled before the visibility check and returns, so fog changes pause while
		// it is active. On leaving it, the pending visibility change is applied on the same frame,
		// before the new view is switched in.
		if (newState == ViewStateManager.State.CommandCenterView) {  //special case for View Command Center

			if (newState != _lastState) {
			
				_bridgeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_mainCamera.SetActive (false);
				_periscopeCamera.SetActive (false);
				_innerCamera.SetActive (true);
				_freeCamera.SetActive (false);
				
				// The crew, global fog and sky light are all turned off inside; every other view
				// turns the sky light back on.
				_crew.SetActive (false);
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = false;



				_lastState = newState;
			}

			// Example: entering at night with _wasDay still true turns the lights red on the first
			// frame, and the first day frame after that turns them back to white.
			bool isDay = _session.isDay();
			if (isDay != _wasDay) {
				_wasDay = isDay;
				if (isDay) {
					Debug.Log ("DAY");
					_commandCenterLight1.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight2.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight3.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight4.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight5.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight6.color = new Color (1.000f, 1.000f, 1.000f);
					_commandCenterLight7.color = new Color (1.000f, 1.000f, 1.000f);
				} else {
					Debug.Log ("NIGHT");
                    _commandCenterLight1.color = new Color(1.000f, 0.000f, 0.000f);
                    _commandCenterLight2.color = new Color(1.000f, 0.500f, 0.500f);
                    _commandCenterLight3.color = new Color(1.000f, 0.000f, 0.000f);
                    _commandCenterLight4.color = new Color(1.000f, 0.000f, 0.000f);
                    _commandCenterLight5.color = new Color(1.000f, 0.000f, 0.000f);
                    _commandCenterLight6.color = new Color(1.000f, 0.000f, 0.000f);
                    _commandCenterLight7.color = new Color(1.000f, 0.000f, 0.000f);
				}
			}
			// Skips the fog and view switching below while the command center view stays current.
			return;
		}




		// Only a change in visibility rewrites the presets; an unchanged visibility costs nothing
		// beyond the comparison.
		if (newVisibility != _lastVisibility) {
			_lastVisibility = newVisibility;
			switch (newVisibility) {
			case Weather.Visibility.superb:
				_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Clear;
				break;
			case Weather.Visibility.good:
				_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Mist;
				break;
			case Weather.Visibility.fair:
				_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.Fog;
				break;
			case Weather.Visibility.poor:
				_dynamicFogBridge.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				_dynamicFogUzo.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				_dynamicFogGun.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				_dynamicFogMain.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				_dynamicFogPeriscope.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				_dynamicFogFree.preset = DynamicFogAndMist.FOG_PRESET.HeavyFog;
				break;
			}
			_dynamicFogBridge.UpdateMaterialProperties();
			_dynamicFogUzo.UpdateMaterialProperties();
			_dynamicFogGun.UpdateMaterialProperties();
			_dynamicFogMain.UpdateMaterialProperties();
			_dynamicFogPeriscope.UpdateMaterialProperties();
			_dynamicFogFree.UpdateMaterialProperties();
		}


        // Exactly one of these flags can be true; a state matching none of them falls to the final
        // else.
        bool commandCenterBool = newState == ViewStateManager.State.CommandCenterView;
        bool periscopeBool = newState == ViewStateManager.State.PeriscopeView;
		bool bridgeBool = newState == ViewStateManager.State.BridgeView;
		bool uzoBool = newState == ViewStateManager.State.UZOView;
		bool mapBool = newState == ViewStateManager.State.MapView;
		bool gunBool = newState == ViewStateManager.State.GunView;
		bool freeBool = newState == ViewStateManager.State.FreeView;




        if (commandCenterBool) {

        } else

			if (periscopeBool) {
			// Every view branch does its work only on the frame the state changes, then records
			// the new state so later frames skip it.
			if (newState != _lastState) {
				
				_bridgeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_mainCamera.SetActive (false);
				_innerCamera.SetActive (false);
				_freeCamera.SetActive (false);
				
				_crew.SetActive(false);
				
				_periscopeCamera.SetActive (true);
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} else

			if (bridgeBool) {
			if (newState != _lastState) {
				
				_mainCamera.SetActive (false);
				_periscopeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_innerCamera.SetActive (false);
				_freeCamera.SetActive (false);

				_crew.SetActive(true);

				_bridgeCamera.SetActive (true);
				// RenderSettings.fog is Unity's built-in scene fog, separate from the per-camera
				// DynamicFog presets set above.
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} else

			if (uzoBool) {
			if (newState != _lastState) {
				
				_bridgeCamera.SetActive (false);
				_mainCamera.SetActive (false);
				_periscopeCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_innerCamera.SetActive (false);
				_freeCamera.SetActive (false);
				
				_crew.SetActive(false);
				
				_uzoCamera.SetActive (true);
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} else

			if (gunBool) {
			if (newState != _lastState) {
				
				_bridgeCamera.SetActive (false);
				_mainCamera.SetActive (false);
				_periscopeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_innerCamera.SetActive (false);
				_freeCamera.SetActive (false);
				
				_crew.SetActive(false);
				
				_gunCamera.SetActive (true);
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} else

			if (mapBool) {
			// Map view deactivates all seven cameras and the crew, leaving no camera object from
			// this component active.
			if (newState != _lastState) {
				
				_periscopeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_bridgeCamera.SetActive (false);
				_mainCamera.SetActive (false);
				_freeCamera.SetActive (false);
				_crew.SetActive(false);
				_innerCamera.SetActive(false);
				
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} else

			if (freeBool) {
			if (newState != _lastState) {

				_freeCamera.SetActive (true);
				
				_mainCamera.SetActive (false);
				_periscopeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_innerCamera.SetActive(false);

				// The bridge-mode check runs once, on entering free view; a later change does not
				// show or hide the crew until the view is entered again.
				if (_submarine.isBridgeModePossible()) {
					_crew.SetActive(true);
				} else {
					_crew.SetActive(false);
				}
				_bridgeCamera.SetActive(false);
				
				RenderSettings.fog = false;
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} 

		else {
			// Any other state, SystemView included, activates the main camera.
			if (newState != _lastState) {
				
				_periscopeCamera.SetActive (false);
				_uzoCamera.SetActive (false);
				_gunCamera.SetActive (false);
				_bridgeCamera.SetActive (false);
				_innerCamera.SetActive (false);
				_crew.SetActive(false);
				_mainCamera.SetActive (true);
				_freeCamera.SetActive (false);
				
				_todSkyDirectionalLight.enabled = true;
				_lastState = newState;
			}
		} 
	}
		


}
