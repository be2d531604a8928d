/*
 * Shows one of three sub-dialogs ("Menu in game", "Options in game", "Leave Battle") to match the
 * DialogManager's current state. DialogManager.requestState calls updateEnableDialogs after
 * changing the state. That method reads the state back and deactivates the other two objects
 * before activating the chosen one.
 */
using UnityEngine;

public class DialogView : MonoBehaviour {

    private DialogManager _dialogManager;
    private tk2dSprite _sprite;

    private GameObject _dialogMenuInGame;
    private GameObject _dialogMenuInGameOptions;
    private GameObject _dialogLeaveBattle;

    // Use this for initialization
    void Start() {
        // GameObject.Find returns only active objects, so all three sub-dialogs must be active
        // when Start runs or their fields stay null.
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _dialogMenuInGame = GameObject.Find("Menu in game");
        _dialogMenuInGameOptions = GameObject.Find("Options in game");
        _dialogLeaveBattle = GameObject.Find("Leave Battle");
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
    }

    // Update is called once per frame
    void Update() {
    }

    public void updateEnableDialogs() {

        // NONE and MENU_OPTIONS have no case, so for them the sub-dialogs keep whatever activity
        // they already had.
        switch (_dialogManager.getCurrentState()) {
            case DialogManager.State.MENU_IN_GAME:
                // Each SetActive is guarded so objects already in the right state are not touched.
                if (_dialogLeaveBattle.activeSelf) {
                    _dialogLeaveBattle.SetActive(false);
                }
                if (_dialogMenuInGameOptions.activeSelf) {
                    _dialogMenuInGameOptions.SetActive(false);
                }
                if (!_dialogMenuInGame.activeSelf) {
                    _dialogMenuInGame.SetActive(true);
                }
                break;

            case DialogManager.State.LEAVE_BATTLE:
                if (_dialogMenuInGame.activeSelf) {
                    _dialogMenuInGame.SetActive(false);
                }
                if (_dialogMenuInGameOptions.activeSelf) {
                    _dialogMenuInGameOptions.SetActive(false);
                }
                if (!_dialogLeaveBattle.activeSelf) {
                    _dialogLeaveBattle.SetActive(true);
                }
                break;

            case DialogManager.State.MENU_IN_GAME_OPTIONS:
                if (_dialogLeaveBattle.activeSelf) {
                    _dialogLeaveBattle.SetActive(false);
                }
                if (_dialogMenuInGame.activeSelf) {
                    _dialogMenuInGame.SetActive(false);
                }
                if (!_dialogMenuInGameOptions.activeSelf) {
                    _dialogMenuInGameOptions.SetActive(true);
                }
                break;
        }
    }
}
