/*
 * Holds whether the in-menu dialog is visible and which panel state is requested. Update copies
 * the visibility flag onto the "Dialog View" object each frame. requestState stores a state and
 * has DialogViewInMenu switch panels at once. Hiding through either toggle resets the state to
 * NONE.
 */
using UnityEngine;

public class DialogManagerInMenu : MonoBehaviour
{
    public enum State
    {
        NONE,
        MENU_OPTIONS,
        MENU_MEDALS,
        MENU_ABOUT,
        MENU_HELP,
        MENU_EXIT
    }
    
    private GameObject _dialogView;
    private bool _showDialog;
    private State _currentState;
    private bool _mousePressed;
    private Submarine _submarine;

    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();

        // GameObject.Find only finds active objects, so Dialog View must be active when this
        // starts.
        _dialogView = GameObject.Find("Dialog View");

        _showDialog = false;

        _currentState = State.NONE;

        _mousePressed = false;
    }

    void Update()
    {
        if (_showDialog)
        {
            if (!_dialogView.activeSelf)
                _dialogView.SetActive(true);
        }
        else
        {
            if (_dialogView.activeSelf)
                _dialogView.SetActive(false);
        }
    }

    public void enableDialog(bool show)
    {
        _showDialog = show;
        
        // Only the state is reset here, and the panels keep their active flags until the next
        // requestState call.
        if(!show)
            _currentState = State.NONE;
    }

    public void switchDialogOnOff()
    {
        _showDialog = !_showDialog;

        if (!_showDialog)
            _currentState = State.NONE;
    }

    public bool showDialog()
    {
        return _showDialog;
    }

    /// <summary>
    /// Does not change visibility; showing the dialog takes enableDialog(true) or
    /// switchDialogOnOff.
    /// </summary>
    public void requestState(State state)
    {
        _currentState = state;

        _dialogView.GetComponent<DialogViewInMenu>().updateEnableDialogs();
    }
    
    public State getCurrentState()
    {
        return _currentState;
    }
}
