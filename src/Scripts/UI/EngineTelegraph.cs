/*
 * Lets the player drag the engine telegraph lever and turns its final position into an engine
 * order for the submarine. While the left button is held after a press that began within 140
 * design units of the lever's screen center, Update turns the pointer direction into a rotation
 * clamped to -150..90 degrees and rotates the lever freely. On release, adaptTelegraph snaps the
 * angle to a 30° notch, maps it to an order from -3 to 5, reports a changed order to the submarine
 * and tells EngineTelegraphArrow to animate to the notch.
 */
using UnityEngine;

public class EngineTelegraph : MonoBehaviour {

    /// <summary>
    /// Camera used to project the lever's position to screen pixels; assigned outside this class.
    /// </summary>
    public Camera _camera;
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;

    /// <summary>
    /// Current lever rotation in degrees about z; it moves freely while dragging and holds a notch
    /// value after adaptTelegraph.
    /// </summary>
    private float _telegraphAngle;
    /// <summary>
    /// Engine order for the notch: negative is astern, 0 is stop, positive is ahead.
    /// </summary>
    private int _telegraph;
    /// <summary>
    /// Last order reported to the submarine; adaptTelegraph compares against it, so releasing again
    /// on the same notch sends nothing.
    /// </summary>
    private int _lastTelegraph;

    private bool _mousePressed;
    /// <summary>
    /// Decided once on the frame a press starts, so a press that begins outside the lever never
    /// moves it even if later dragged over it.
    /// </summary>
    private bool _mousePressedInsideValidArea;

    private EngineTelegraphArrow _telegraphArrow;

    private void Awake() {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _telegraphArrow = GameObject.Find("Engine Telegraph Arrow").GetComponent<EngineTelegraphArrow>();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        _telegraphAngle = 0.0f;
        _telegraph = 0;
        _lastTelegraph = 0;
        _mousePressed = false;
        _mousePressedInsideValidArea = false;
    }

    /// <summary>
    /// Sets the lever from code without a status message or a setTelegraph call, because the silent
    /// snap makes _lastTelegraph equal the new order first. Example: 100 snaps to 90 with order -3.
    /// </summary>
    public void setTelegraphLever(float angle) {
        _telegraphAngle = angle;
        adaptTelegraph(true);
        _telegraphArrow.setNewAngle(_telegraphAngle);
        transform.eulerAngles = new Vector3(0.0f, 0.0f, _telegraphAngle);
    }

    // Update is called once per frame
    void Update() {

        // The lever is hidden and inactive while the GUI is disabled.
        if (!Globals._guiEnabled) {
            gameObject.GetComponent<Renderer>().enabled = false;
            return;
        }

        gameObject.GetComponent<Renderer>().enabled = true;

        // This and the view checks below skip all mouse handling, so the press flags carry over
        // unchanged until a frame passes them.
        if (_dialogManager.showDialog()) {
            return;
        }

        ViewStateManager.State state = _viewStateManager.getCurrentState();

        bool isSystemView = (state == ViewStateManager.State.SystemView);
        bool isLogView = (state == ViewStateManager.State.LogView);

        if (isSystemView || isLogView) {
            return;
        }

        bool isMapView = (state == ViewStateManager.State.MapView);
        bool isInDetailMap = _submarine.isInDetailMap();

        // On the map the lever works only while the submarine is in the detail map.
        if (isMapView && !isInDetailMap) {
            return;
        }

        // Press start: decide once whether it began inside the ±140 box.
        if (!_mousePressed && Input.GetMouseButton(0)) {
            _mousePressed = true;
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;

            Vector3 center = _camera.WorldToScreenPoint(transform.position);
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedPositionX = (mouseX - center.x) / unitToPixelRatio;
            float correctedPositionY = (mouseY - center.y) / unitToPixelRatio;

            if (Mathf.Abs(correctedPositionX) > 140.0f || Mathf.Abs(correctedPositionY) > 140.0f) {
                _mousePressedInsideValidArea = false;
            } else {
                _mousePressedInsideValidArea = true;
            }

        } else if (!Input.GetMouseButton(0)) {
            // Button up ends tracking and releases the submarine's control focus; the release
            // branch below still runs this same frame if the press was valid.
            _mousePressed = false;
            _submarine.setControlFocusActive(false);
        }

        if (_mousePressedInsideValidArea && Input.GetMouseButton(0)) {
            // Control focus is asserted on every frame of a valid drag.
            _submarine.setControlFocusActive(true);
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;

            Vector3 center = _camera.WorldToScreenPoint(transform.position);
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedPositionX = (mouseX - center.x) / unitToPixelRatio;
            float correctedPositionY = (mouseY - center.y) / unitToPixelRatio;

            // Pointer outside the box: the lever keeps its last angle for this frame.
            if (Mathf.Abs(correctedPositionX) > 140.0f || Mathf.Abs(correctedPositionY) > 140.0f) {
                return;
            }

            // Atan2(x, y) measures from straight up, and the sign flip makes rightward drags
            // negative. Example: pointer 100 right and 0 up gives 90°, so -90, which snaps on
            // release to order 3; pointer straight up gives 0, full stop.
            _telegraphAngle = -(Mathf.Atan2(correctedPositionX, correctedPositionY) * Mathf.Rad2Deg);

            // Clamp to the lever's travel: 90 at full back, -150 at flank ahead.
            if (_telegraphAngle > 90.0f) {
                _telegraphAngle = 90.0f;
            }
            if (_telegraphAngle < -150.0f) {
                _telegraphAngle = -150.0f;
            }

            transform.eulerAngles = new Vector3(0.0f, 0.0f, _telegraphAngle);

        } else if (_mousePressedInsideValidArea && !Input.GetMouseButton(0)) {
            _submarine.setControlFocusActive(false);
            // Snapping and reporting happen only on release, so dragging across notches sends no
            // orders.
            adaptTelegraph(false);
            // The arrow animates from its current angle toward the snapped notch.
            _telegraphArrow.setNewAngle(_telegraphAngle);
            transform.eulerAngles = new Vector3(0.0f, 0.0f, _telegraphAngle);

            _mousePressed = false;
            _mousePressedInsideValidArea = false;
        }
    }

    /// <summary>
    /// Splits the range into 30° notches, each catching about ±15°: above 75 gives 90 and -3, then
    /// 60 and -2, 30 and -1, 0 and 0, and on the negative side -30 and 1 up to -150 and 5. Example:
    /// -100 is not below -105 but is below -75, so it becomes -90 with order 3. With silent true,
    /// _lastTelegraph is updated first, so the change check fails and nothing is reported.
    /// </summary>
    private void adaptTelegraph(bool silent) {
        if (_telegraphAngle > 75.0f) {

            _telegraphAngle = 90.0f;
            _telegraph = -3;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            // A new order posts a status message and calls setTelegraph; the same order as last
            // time does neither.
            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines full back, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle > 45.0f) {

            _telegraphAngle = 60.0f;
            _telegraph = -2;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines 2/3 back, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle > 15.0f) {

            _telegraphAngle = 30.0f;
            _telegraph = -1;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines 1/3 back, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle < -135.0f) {

            // Negative angles are the ahead orders, checked from the far end so the first matching
            // band wins.
            _telegraphAngle = -150.0f;
            _telegraph = 5;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines flank ahead, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle < -105.0f) {

            _telegraphAngle = -120.0f;
            _telegraph = 4;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines full ahead, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle < -75.0f) {

            _telegraphAngle = -90.0f;
            _telegraph = 3;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines stand ahead, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle < -45.0f) {

            _telegraphAngle = -60.0f;
            _telegraph = 2;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines 2/3 ahead, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else if (_telegraphAngle < -15.0f) {

            _telegraphAngle = -30.0f;
            _telegraph = 1;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines 1/3 ahead, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }

        } else {

            // Everything from -15 to 15 inclusive falls through to full stop.
            _telegraphAngle = 0.0f;
            _telegraph = 0;
            if (silent) {
                _lastTelegraph = _telegraph;
            }

            if (_telegraph != _lastTelegraph) {
                _lastTelegraph = _telegraph;
                _submarine.addStatusMessage("Engines full stop, aye captain!");
                _submarine.setTelegraph(_telegraph, true);
            }
        }
    }
}
