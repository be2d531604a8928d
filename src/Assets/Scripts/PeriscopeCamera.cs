/*
 * Drives the periscope view each frame. Under water it uses tinted depth-based fog, a short far
 * clip and caustics on the submarine; at the surface it uses the sky camera, dynamic fog and rain
 * when raining. It then casts rays near the screen centre to pick a ship as the submarine's target
 * and decides when a firing solution is ready. Finally it turns the periscope by horizontal mouse
 * drag. Nothing runs outside the periscope view, and an open dialog blocks only the turning, not
 * the targeting.
 */
using UnityEngine;
using DynamicFogAndMist;

public class PeriscopeCamera : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector. Awake reads its DynamicFog and TOD_Camera components, so it must
    /// be set before Awake runs.
    /// </summary>
    public Camera _camera;
    private DynamicFog _dynamicFog;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;
    private float _mouseDeltaX;
    private float _lastMouseX;
    private bool _mousePressed;
    private Submarine _submarine;
    private ShipsManager _shipsManager;
    /// <summary>
    /// Time the current target was acquired or last reset. Both the fire solution and target
    /// clearing measure 3 s from it.
    /// </summary>
    private float _targetSelectTime;
    /// <summary>
    /// Ship transform chosen earlier, compared against each new hit to detect a change of target.
    /// </summary>
    private Transform _lastTarget;
    private TOD_Sky _todSky;
    private TOD_Camera _todCamera;
    private Light _todSkyDirectionalLight;
    private GameObject _rain;
    private Weather _weather;
    private AudioSource _turnPeriscopeSound;
    private AudioSource _turnPeriscopeSoundClick;
    /// <summary>
    /// Keeps the turn sound from restarting every frame during one drag.
    /// </summary>
    private bool _turnPeriscopeSoundStarted;

    private void Awake()
    {
        _dynamicFog = _camera.GetComponent<DynamicFog>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _rain = GameObject.Find("Rain");
        _weather = GameObject.Find("Weather").GetComponent<Weather>();
        _turnPeriscopeSound = GameObject.Find("Audio Periscope Turn").GetComponent<AudioSource>();
        _turnPeriscopeSoundClick = GameObject.Find("Audio Periscope Turn Click").GetComponent<AudioSource>();
        _turnPeriscopeSoundStarted = false;
        _mouseDeltaX = 0f;
        _lastMouseX = 0f;
        _mousePressed = false;
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
        _targetSelectTime = 0f;
        _lastTarget = null;
        _todSky = GameObject.FindWithTag("Sky Dome").GetComponent<TOD_Sky>();
        _todSkyDirectionalLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();
        _todCamera = _camera.GetComponent<TOD_Camera>();
    }

    private void Update()
    {
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isPeriscopeView = viewState == ViewStateManager.State.PeriscopeView;

        if (!isPeriscopeView)
        {
            return;
        }

        // Check if submarine is underwater or on the water surface
        if (_camera.transform.position.y < 0f)
        {
            // underwater

            _todSky.Fog.Mode = TOD_FogType.None;
            // Under water the dynamic fog is off, and the built-in exponential fog set below
            // replaces it.
            _dynamicFog.enabled = false;

            if (_rain.activeSelf)
            {
                _rain.SetActive(false);
            }

            float skyDomeLightIntensity = _todSkyDirectionalLight.intensity;

            float submarineDepth = _submarine.transform.position.y;
            if (submarineDepth < -4f)
            {
                submarineDepth = -4f;
            }
            // Depth is the submarine's y clamped at -4, so depthFactor is 1 at y = -1 and 0.25 at
            // -4. For example, y = -2 with light intensity 0.8 gives 0.75 × 0.8 = 0.6, which
            // scales the background and fog colours.
            float depthFactor = (5f + submarineDepth) / 4f;            
            float fogFactor = depthFactor * skyDomeLightIntensity;

            fogFactor = Mathf.Clamp(fogFactor, 0.1f, 1f);

            _todCamera.enabled = false;            
            _camera.backgroundColor = new Color(fogFactor * 0.1f, fogFactor * 0.55f, fogFactor * 0.75f, 1f);
            _camera.farClipPlane = 10f;

            RenderSettings.fogMode = FogMode.Exponential;
            RenderSettings.fogColor = new Color(fogFactor * 0.11f, fogFactor * 0.53f, fogFactor * 0.71f, 1f);
            RenderSettings.fogStartDistance = 0f;
            RenderSettings.fogEndDistance = 2f;
            RenderSettings.fog = true;

            float causticsMaterialIntensity = fogFactor / 1.2f;            
            
            // Caustics use fogFactor / 1.2 but are only set while the sky light is above 0.2, the
            // same threshold PeriscopeView uses for its day image.
            if (skyDomeLightIntensity > 0.2f)
            {
                _submarine.setCausticsMaterial(causticsMaterialIntensity);
            }
        }
        else
        {
            // on the surface
            
            _todCamera.enabled = true;            
            _camera.farClipPlane = 1000f;
            _todSky.Fog.Mode = TOD_FogType.None;

            if (_weather.isRaining() && !_rain.activeSelf)
            {
                _rain.SetActive(true);
            }

            // At the surface, built-in fog is off, the dynamic fog is re-enabled with refreshed
            // material properties, and the submarine's standard material is restored.
            RenderSettings.fog = false;
            _dynamicFog.enabled = true;
            _dynamicFog.UpdateMaterialProperties();            
            _submarine.setStandardMaterial();
        }

        // Update submarine table target

        float rotation = 0f;
        RaycastHit raycastHit;
        Transform transformTarget = null;

        // Eight rays run from 20 pixels above to 15 pixels below the screen centre in 5 pixel
        // steps; the topmost hit wins.
        for (int i = 4; i > -4; i--)
        {
            Ray ray = _camera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2 + (i * 5f), 0));

            if (Physics.Raycast(ray, out raycastHit))
            {
                transformTarget = raycastHit.transform;
                break;
            }
        }

        if (transformTarget)
        {
            Ship ship = _shipsManager.findByTransform(transformTarget);
            if (ship && ship.isSinking() == false)
            {
                // A different ship restarts the 3 s aiming timer.
                if (transformTarget != _lastTarget)
                {
                    _lastTarget = transformTarget;
                    _targetSelectTime = Time.time;
                }

                _submarine.setTarget(transformTarget);

                Vector3 direction = transformTarget.transform.position - _submarine.transform.position;
                Vector3 forward = _submarine.transform.forward;

                float angleToTarget;

                // When useFWDTorpedos is true the angle becomes |angle − 180|, so a Vector3.Angle
                // of 30 becomes 150. Otherwise it is used as is.
                if (_submarine.useFWDTorpedos())
                {
                    angleToTarget = Mathf.Abs(Vector3.Angle(direction, forward) - 180f);
                }
                else
                {
                    angleToTarget = Mathf.Abs(Vector3.Angle(direction, forward));
                }                

                // Beyond 90 degrees the solution is withdrawn and the target forgotten, so
                // returning into range restarts the full 3 s wait.
                if (angleToTarget > 90f)
                {
                    _submarine.setFireSolutionReady(false);
                    _lastTarget = null;
                    _targetSelectTime = Time.time;
                }
                else
                {
                    float deltaTime = Time.time - _targetSelectTime;

                    // The solution is ready only after the same ship has stayed under the rays for
                    // 3 s.
                    if (deltaTime < 3f)
                    {
                        _submarine.setFireSolutionReady(false);
                    }
                    else
                    {
                        _submarine.setFireSolutionReady(true);
                    }
                }
            }
            else
            {
                // A non-ship or sinking hit clears the target only when it is the transform stored
                // as the last target.
                if (transformTarget == _lastTarget)
                {
                    _targetSelectTime = Time.time;
                    _submarine.setTarget(null);
                }
            }
        }
        else
        {
            float deltaTime = Time.time - _targetSelectTime;

            // With no hit, a target acquired less than 3 s ago is dropped and the timer restarted;
            // an older target stays set.
            if (deltaTime < 3f)
            {
                _targetSelectTime = Time.time;
                _submarine.setTarget(null);
            }
        }

        // Check pause state
        if (_dialogManager.showDialog())
        {
            // Returning here, after targeting, means an open dialog only stops the periscope from
            // turning.
            return;
        }

        // Check mouse position for periscope move
        if (Input.GetMouseButton(0))
        {            
            // Mouse coordinates are divided into reference pixels, so the drag band and turn speed
            // do not depend on resolution.
            float scaleFactor = Screen.height / Constants.SCREEN_Y;
            float mouseX = Input.mousePosition.x / scaleFactor;
            float mouseY = Input.mousePosition.y / scaleFactor;

            // On the first pressed frame the click plays and _lastMouseX is seeded, so the first
            // delta is zero.
            if (!_mousePressed)
            {
                _turnPeriscopeSoundClick.Play();
                
                _mousePressed = true;
                _lastMouseX = mouseX;
            }

            _mouseDeltaX = _lastMouseX - mouseX;
            _lastMouseX = mouseX;

            // Only drags between reference y 220 and 640 turn the periscope. Outside that band the
            // delta is still tracked, but rotation stays zero.
            if (mouseY > 220f && mouseY < 640f)
            {
                if (Mathf.Abs(_mouseDeltaX) > 1f && !_turnPeriscopeSoundStarted)
                {
                    _turnPeriscopeSoundStarted = true;
                    _turnPeriscopeSound.Play();
                }

                // Rotation is one fifth of a degree per reference pixel, opposite in sign to the
                // delta. For example, dragging 10 pixels right gives a delta of -10 and a rotation
                // of 2 degrees.
                rotation = -_mouseDeltaX / 5f;
            }            
        }
        else
        {
            _turnPeriscopeSoundStarted = false;
            _turnPeriscopeSound.Stop();

            // Releasing plays the click once, because _mousePressed is cleared right after.
            if (_mousePressed)
            {
                _turnPeriscopeSoundClick.Play();
            }

            _mousePressed = false;
        }

        transform.Rotate(Vector3.up, rotation);
    }
}
