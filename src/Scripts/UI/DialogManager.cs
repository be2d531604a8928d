/*
 * Holds whether the dialog is shown and which dialog state is current, and applies the shown flag
 * to the "Dialog View" object. Buttons change the flag and the state through enableDialog,
 * switchDialogOnOff and requestState. Update then activates or deactivates the view, but only on
 * frames when the left mouse button is up. load and save copy the two values to and from
 * GameData._instance.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour {

    public enum State { NONE, MENU_OPTIONS, MENU_IN_GAME, MENU_IN_GAME_OPTIONS, LEAVE_BATTLE }

    private GameObject _dialogView;
    private bool _showDialog;
    private State _currentState;

    private bool _mousePressed;

    private Submarine _submarine;

    /// <summary>
    /// Used instead of Start's initialization when a previous game is restored; it runs init itself
    /// before overwriting the defaults.
    /// </summary>
    public void load() {
        init();

        _showDialog = GameData._instance._DialogManagerShowDialog;
        _currentState = GameData._instance._DialogManagerCurrentState;
        _mousePressed = false;
    }

    public void save() {
        GameData._instance._DialogManagerShowDialog = _showDialog;
        GameData._instance._DialogManagerCurrentState = _currentState;
    }

    // Use this for initialization
    void Start() {
        // When a saved game is being restored, initialization is left to load.
        if (!GameData._instance._shallLoadPreviousGame) {
            init();
        }
    }

    private void init() {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _dialogView = GameObject.Find("Dialog View");
        _showDialog = false;
        _currentState = State.NONE;
        _mousePressed = false;
    }

    // Update is called once per frame
    void Update() {
        // While the button is held nothing changes, so a click that opens or closes the dialog
        // takes effect once the button is released.
        if (Input.GetMouseButton(0)) {
            return;
        }

        if (_showDialog) {
            if (!_dialogView.activeSelf) {
                _dialogView.SetActive(true);
            }

        } else if (_dialogView.activeSelf) {
            _dialogView.SetActive(false);
        }
    }

    public void enableDialog(bool show) {
        _showDialog = show;
        // getCurrentState reports NONE whenever the dialog has been hidden through these methods.
        if (!show) {
            _currentState = State.NONE;
        }
    }

    public void switchDialogOnOff() {
        _showDialog = !_showDialog;
        if (!_showDialog) {
            _currentState = State.NONE;
        }
    }

    public bool showDialog() {
        return _showDialog;
    }

    /// <summary>
    /// The view switches its sub-dialogs immediately, unlike the show flag, which waits for Update.
    /// </summary>
    public void requestState(State state) {
        _currentState = state;
        _dialogView.GetComponent<DialogView>().updateEnableDialogs();
    }

    public State getCurrentState() {
        return _currentState;
    }
}
