/*
 * Animates the telegraph arrow toward the angle EngineTelegraph last set. setNewAngle records the
 * arrow's current angle as the start, plus the target and the real time of the call. Update then
 * moves linearly from start to target over half a second and sets the rotation. Visibility follows
 * the view state and the GUI flag. While a dialog is open, or in the system view, the log view or
 * the map outside the detail map, the arrow holds its current angle.
 */
using UnityEngine;

public class EngineTelegraphArrow : MonoBehaviour {

    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;

    private float _newTelegraphAngle;
    private float _lastTelegraphAngle;
    private float _telegraphAngle;
    private float _telegraphChangeTime;

    private void Awake() {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        _newTelegraphAngle = 0.0f;
        _lastTelegraphAngle = 0.0f;
        _telegraphAngle = 0.0f;
        _telegraphChangeTime = 0.0f;
    }

    public void setNewAngle(float angle) {
        // Starting from the displayed angle lets a new target taken mid-animation continue without
        // a jump.
        _lastTelegraphAngle = _telegraphAngle;
        _newTelegraphAngle = angle;
        // Real time is used, so the animation ignores Time.timeScale.
        _telegraphChangeTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update() {

        ViewStateManager.State state = _viewStateManager.getCurrentState();

        bool isMapView = (state == ViewStateManager.State.MapView);
        bool isSystemView = (state == ViewStateManager.State.SystemView);
        bool isInDetailMap = _submarine.isInDetailMap();

        // Hidden in system view or outside the detail map; otherwise shown only while the GUI is
        // enabled.
        if ((isMapView && !isInDetailMap) || isSystemView) {
            gameObject.GetComponent<Renderer>().enabled = false;
        } else {
            if (!Globals._guiEnabled) {
                gameObject.GetComponent<Renderer>().enabled = false;
                return;
            }
            gameObject.GetComponent<Renderer>().enabled = true;
        }

        if (_dialogManager.showDialog()) {
            return;
        }
        
        bool isLogView = (state == ViewStateManager.State.LogView);

        if (isSystemView || isLogView) {
            return;
        }

        if (isMapView && !isInDetailMap) {
            return;
        }

        // Frames skipped by the early returns still count toward the half second.
        float deltaTime = Time.realtimeSinceStartup - _telegraphChangeTime;

        if (deltaTime < 0.5f) {
            // 2 * deltaTime runs from 0 to 1 over 0.5 s. Example: moving from 0 to -90, at 0.25 s
            // the arrow is at -45.
            _telegraphAngle = _lastTelegraphAngle + 2.0f * deltaTime * (_newTelegraphAngle - _lastTelegraphAngle);
        } else {
            _telegraphAngle = _newTelegraphAngle;
            _lastTelegraphAngle = _telegraphAngle;
        }

        transform.eulerAngles = new Vector3(0.0f, 0.0f, _telegraphAngle);
    }
}
