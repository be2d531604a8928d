/*
 * Switches which panel of the in-menu dialog is active. Start finds the Options, About, Help,
 * Medals and Exit objects by name. updateEnableDialogs, called from
 * DialogManagerInMenu.requestState, reads the manager's current state, deactivates every other
 * panel and activates the matching one, or deactivates all five for NONE. Each SetActive is
 * guarded by an activeSelf check, so panels already in the right state are left alone.
 */
using UnityEngine;

public class DialogViewInMenu : MonoBehaviour
{
    private DialogManagerInMenu _dialogManager;
    
    private tk2dSprite _sprite;

    private GameObject _dialogOptions;

    private GameObject _dialogAbout;

    private GameObject _dialogHelp;

    private GameObject _dialogMedals;

    private GameObject _dialogExit;
    
    void Start()
    {
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManagerInMenu>();

        // Find returns null for missing or inactive objects; only Exit is null-checked below, so
        // the other four must be active at Start.
        _dialogOptions = GameObject.Find("Options");

        _dialogAbout = GameObject.Find("About");

        _dialogHelp = GameObject.Find("Help");

        _dialogMedals = GameObject.Find("Medals");

        _dialogExit = GameObject.Find("Exit");

        _sprite = GetComponent<tk2dSprite>();

        // 80% opaque white, the same tint the dialog buttons use.
        _sprite.color = new Color(1f, 1f, 1f, 0.8f);
    }

    void Update()
    {
    }

    /// <summary>
    /// Example: after requestState(MENU_HELP), Help is active and Options, About, Medals and Exit
    /// are inactive; calling it again changes nothing.
    /// </summary>
    public void updateEnableDialogs()
    {
        switch (_dialogManager.getCurrentState())
        {
            // The other panels are turned off first, then Options is turned on.
            case DialogManagerInMenu.State.MENU_OPTIONS:

                // Exit may be null, hence the extra check in every case.
                if (_dialogExit != null && _dialogExit.activeSelf)
                    _dialogExit.SetActive(false);
                
                if (_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(false);

                if (_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(false);

                if (_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(false);

                if (!_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(true);

                break;

            // Same pattern, leaving only About active.
            case DialogManagerInMenu.State.MENU_ABOUT:

                if (_dialogExit != null && _dialogExit.activeSelf)
                    _dialogExit.SetActive(false);
                
                if (_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(false);

                if (_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(false);

                if (_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(false);

                if (!_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(true);

                break;

            // Only Help stays active.
            case DialogManagerInMenu.State.MENU_HELP:

                if (_dialogExit != null && _dialogExit.activeSelf)
                    _dialogExit.SetActive(false);
                
                if (_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(false);

                if (_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(false);

                if (_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(false);

                if (!_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(true);

                break;

            // Only Medals stays active.
            case DialogManagerInMenu.State.MENU_MEDALS:

                if (_dialogExit != null && _dialogExit.activeSelf)
                    _dialogExit.SetActive(false);
                
                if (_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(false);

                if (_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(false);

                if (_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(false);

                if (!_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(true);

                break;

            // Exit is activated only if it was found at Start; if it was not, no panel ends up
            // active.
            case DialogManagerInMenu.State.MENU_EXIT:

                if (_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(false);

                if (_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(false);

                if (_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(false);

                if (_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(false);

                if (_dialogExit != null && !_dialogExit.activeSelf)
                    _dialogExit.SetActive(true);

                break;

            // Reached for NONE, which enableDialog(false) and switchDialogOnOff set, though those
            // calls do not invoke this method themselves.
            default:
                
                if(_dialogExit != null && _dialogExit.activeSelf)
                    _dialogExit.SetActive(false);

                if (_dialogAbout.activeSelf)
                    _dialogAbout.SetActive(false);

                if (_dialogHelp.activeSelf)
                    _dialogHelp.SetActive(false);

                if (_dialogMedals.activeSelf)
                    _dialogMedals.SetActive(false);

                if (_dialogOptions.activeSelf)
                    _dialogOptions.SetActive(false);

                break;
        }
    }
}
