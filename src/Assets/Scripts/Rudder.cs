/*
 * Turns player input into rudder orders for the submarine found as "us_balao" and rotates this
 * wheel object to match. Each frame, Update first returns early while a dialog is shown, in the
 * system or log view, or on the map unless the submarine reports the detail map. The arrow keys
 * turn the wheel gradually and Right Control centres it. A mouse drag that starts near the wheel's
 * screen position steers it directly. Mouse steering also sends spoken-style status messages, with
 * thresholds and the last message remembered so small movements don't repeat them.
 */
using UnityEngine;

public class Rudder : MonoBehaviour {

    public Camera _camera;

    private Submarine               _submarine;
    private ViewStateManager        _viewStateManager;
    private DialogManager           _dialogManager;

    private bool _mousePressed;
    /// <summary>
    /// Wheel angle at which the last mouse status message decision was taken; new angles are
    /// compared to it so a message needs a clear change of at least 5 or 10 degrees.
    /// </summary>
    private float _lastWheel;
    private bool _mousePressedInsideValidArea;
    /// <summary>
    /// Short code of the last order announced by mouse steering, so the same message is not sent
    /// twice in a row; the keyboard midship message does not update it.
    /// </summary>
    private string _lastMessage;

    void Start () {
    
        // All three objects are looked up by name once, and Update uses them without checks, so
        // they must exist in the scene.
        _submarine        = GameObject.Find ("us_balao").GetComponent <Submarine> ();
        _viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager> ();
        _dialogManager    = GameObject.Find ("DialogManager").GetComponent <DialogManager> ();

        transform.eulerAngles = new Vector3 (0, 0, 0);

        _mousePressed = false;
        _mousePressedInsideValidArea = false;
        _lastWheel = 0;
    }
    
    void Update () {

        if (_dialogManager.showDialog ()) {
            return;
        }

        ViewStateManager.State currentState = _viewStateManager.getCurrentState();
        bool isOnSystemView = (currentState == ViewStateManager.State.SystemView);
        bool isLog          = (currentState == ViewStateManager.State.LogView);

        if (isOnSystemView || isLog) {
            return;
        }

        // On the map view the wheel only responds when the submarine says it is in the detail map;
        // any other map state ignores both keys and mouse.
        bool isOnMapView    = (currentState == ViewStateManager.State.MapView);
        bool isOnDetailMap  = _submarine.isInDetailMap ();
        if (isOnMapView && !isOnDetailMap) {
            return;
        }

        float positionAngle = 0f;

        if (Input.GetKey(KeyCode.LeftArrow)) {

            float currentRudder = _submarine.getCurrentRudder ();
            // eulerAngles.z comes back in the 0 to 360 range, so values above 180 are turned
            // negative, for example 350 becomes -10, to give a signed angle around midship.
            positionAngle = transform.eulerAngles.z;
            if (positionAngle > 180) {
                positionAngle -= 360;
            }
            
            // Turns 50 degrees per second of frame time and stops at 90; at 60 fps each frame adds
            // about 0.83 degrees, so full left takes 1.8 seconds from midship.
            positionAngle += 50 * Time.deltaTime;
            if (positionAngle > 90) {
                positionAngle = 90;
            }

            // The submarine gets the angle scaled to -1..1, positive for left and negative for
            // right, matching the wheel rotation set on the next line.
            _submarine.setRudder (positionAngle / 90f);
            transform.eulerAngles = new Vector3 (0, 0, positionAngle);
        } else if (Input.GetKey(KeyCode.RightArrow)) {
        
            float currentRudder = _submarine.getCurrentRudder ();
            
            positionAngle = transform.eulerAngles.z;
            if (positionAngle > 180) {
                positionAngle -= 360;
            }

            positionAngle -= 50 * Time.deltaTime;
            if (positionAngle < -90) {
                positionAngle = -90;
            }
            
            _submarine.setRudder (positionAngle / 90f);
            transform.eulerAngles = new Vector3 (0, 0, positionAngle);
        } else if (Input.GetKey(KeyCode.RightControl)) {
        
            // rudder midship
            _submarine.setRudder (0f);
            transform.eulerAngles = new Vector3 (0, 0, 0);
            // Holding the key keeps the rudder centred every frame, but GetKeyDown is true only on
            // the first frame, so the message is sent once per press.
            if (Input.GetKeyDown (KeyCode.RightControl))
                _submarine.addStatusMessage ("Rudder midship, aye captain!");
        } else {

            // nothing to do mate...
        }


        // ---------------------------------------------------------------------------------
        // mouse handling
        // ---------------------------------------------------------------------------------

        // mouse button initially pressed
        if (_mousePressed == false && Input.GetMouseButton (0)) {

            _mousePressed = true;

            float mx = Input.mousePosition.x;
            float my = Input.mousePosition.y;

            Vector3 position = _camera.WorldToScreenPoint (transform.position);
            // Offsets are divided by the screen-height ratio so the 120-unit grab area stays the
            // same size on screen at any resolution relative to Constants.SCREEN_Y.
            float ratio = Screen.height / Constants.SCREEN_Y;
            float dx = (mx - position.x) / ratio;
            float dy = (my - position.y) / ratio;

            // The grab area is decided only on the frame the button goes down; a press that starts
            // outside the 120-unit square never steers, even if dragged onto the wheel.
            if (Mathf.Abs (dx) > 120 || Mathf.Abs (dy) > 120) {
                _mousePressedInsideValidArea = false;
            } else {
                _mousePressedInsideValidArea = true;
            }

            // mouse releases
        } else if (Input.GetMouseButton (0) == false) {

            // Releasing the button ends the drag and tells the submarine control focus is no
            // longer active.
            _mousePressed = false;
            _mousePressedInsideValidArea = false;

            _submarine.setControlFocusActive (false);
        }

        // mouse pressed and active
        if (_mousePressedInsideValidArea && Input.GetMouseButton (0)) {

            _submarine.setControlFocusActive (true);

            float mx = Input.mousePosition.x;
            float my = Input.mousePosition.y;

            Vector3 position = _camera.WorldToScreenPoint (transform.position);
            float ratio = Screen.height / Constants.SCREEN_Y;
            float dx = (mx - position.x) / ratio;
            float dy = (my - position.y) / ratio;

            // If the pointer leaves the square while still held, this frame stops here and the
            // rudder keeps its last setting.
            if (Mathf.Abs (dx) > 120 || Mathf.Abs (dy) > 120) {
                return;
            }

            // we need this to disable mouse clicking for the upper angle of the rudder
            if (dy < 0) {
                dy = 0;
            }

            // Atan2(dx, dy) measures the angle from straight up; it is negated so dragging right
            // gives a negative (right) rudder. Example: dx 50, dy 50 gives 45 degrees, a = -45,
            // rudder -0.5. With dy clamped to 0 any point below centre gives plus or minus 90.
            float a = -(Mathf.Atan2 (dx, dy) * Mathf.Rad2Deg);
            // Angles within 10 degrees of centre snap to exactly 0, a dead zone that makes midship
            // easy to hit.
            if (Mathf.Abs(a) < 10) {
                a = 0;
            }

            transform.eulerAngles = new Vector3(0, 0, a);
            _submarine.setRudder (a / 90);

            // for good mouse sensitivity we just use the wheel positions
            float dw = Mathf.Abs (a - _lastWheel);
            // Midship is announced when the wheel has moved more than 5 degrees since the last
            // recorded position; left and right need more than 10, and beyond 70 degrees the order
            // becomes hard left or hard right.
            if (Mathf.Abs(a) < 1) {
                if (dw > 5) {
                    _lastWheel = a;
                    
                    if (_lastMessage != "MID") {
                        _lastMessage = "MID";
                        _submarine.addStatusMessage ("Rudder midship, aye captain!");
                    }
                }
            } else if (a < 0) {
                if (a < -70 && dw > 10) {
                    _lastWheel = a;
                    if (_lastMessage != "HR") {
                        _lastMessage = "HR";
                        _submarine.addStatusMessage ("Rudder hard right, aye captain!");
                    }
                } else if (dw > 10) {
                    _lastWheel = a;
                    if (_lastMessage != "R") {
                        _lastMessage = "R";
                        _submarine.addStatusMessage ("Rudder right, aye captain!");
                    }
                }
            } else {
                if (a > 70 && dw > 10) {
                    _lastWheel = a;
                    if (_lastMessage != "HL") {
                        _lastMessage = "HL";
                        _submarine.addStatusMessage ("Rudder hard left, aye captain!");
                    }
                } else if (dw > 10) {
                    _lastWheel = a;
                    if (_lastMessage != "L") {
                        _lastMessage = "L";
                        _submarine.addStatusMessage ("Rudder left, aye captain!");
                    }

                }
            }
        }
    }
}
