/*
 * A menu-screen button acts when the left mouse button is released, and only if both the press and
 * the release points lie within 90 across and 35 up or down of its centre. Dialog actions open the
 * matching DialogManagerInMenu state. The other actions set GameData's flags and load the game
 * scene asynchronously. While a dialog shows, or while CONTINUE has no saved game, it stays idle
 * and drops any press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour
{
    public enum Action { NEW_PATROL, CONTINUE, TRAINING_BATTLE, OPTIONS, MEDALS, ABOUT, HELP, EXIT }

    public Action _action;

    private Camera _tk2dCamera;
    private DialogManagerInMenu _dialogManager;
    private tk2dSprite _sprite;
    /// <summary>
    /// Set from the frame the left button goes down until release or blocking; _mousePressedX/Y
    /// keep the screen point where the press began.
    /// </summary>
    private bool _mousePressed;
    private float _mousePressedX;
    private float _mousePressedY;

    void Start()
    {
        _sprite = GetComponent<tk2dSprite>();

        _mousePressed = false;
        // Both objects are found by name in Start, so they must exist in the menu scene by then.
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();

        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManagerInMenu>();

        _sprite.color = new Color(1f, 1f, 1f, 0.8f);
    }

    void Update()
    {
        // a saved game can be continued only while there is one
        bool available = _action != Action.CONTINUE || Preferences._instance._isSavedGameAvailable;
        GetComponent<Renderer>().enabled = available;

        // A press in progress is dropped here, so a later release over the button does nothing.
        if (!available || _dialogManager.showDialog())
        {
            _mousePressed = false;
            return;
        }

        // Reset to the normal sprite every frame; the pressed sprite below is set again only while
        // the hold stays valid.
        _sprite.SetSprite("button_menu");

        if (!_mousePressed && Input.GetMouseButton(0))
        {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        }
        else if (_mousePressed && Input.GetMouseButton(0))
        {
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            // Offsets are divided by the screen's scale against Constants.SCREEN_Y, so the 90 and
            // 35 limits keep the same units at any window height.
            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float difX = (_mousePressedX - pos.x) / screenProportion;
            float difY = (_mousePressedY - pos.y) / screenProportion;

            // While the button is held, only the press point is tested, not where the mouse is
            // now.
            if (Mathf.Abs(difX) > 90f || Mathf.Abs(difY) > 35f)
                return;

            _sprite.SetSprite("button_menu_p");
        }
        else if (_mousePressed && !Input.GetMouseButton(0))
        {
            _mousePressed = false;
            float posX = Input.mousePosition.x;
            float posY = Input.mousePosition.y;
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float prePosX = (_mousePressedX - pos.x) / screenProportion;
            float prePosY = (_mousePressedY - pos.y) / screenProportion;

            float difX = (posX - pos.x) / screenProportion;
            float difY = (posY - pos.y) / screenProportion;

            // Dragging into or out of the button cancels the click.
            if (Mathf.Abs(difX) > 90f || Mathf.Abs(difY) > 35f || Mathf.Abs(prePosX) > 90f || Mathf.Abs(prePosY) > 35f)
                return;

            // NEW_PATROL, CONTINUE and TRAINING_BATTLE map to NONE and fall through to loading the
            // game scene.
            DialogManagerInMenu.State dialog = _action switch
            {
                Action.OPTIONS => DialogManagerInMenu.State.MENU_OPTIONS,
                Action.MEDALS => DialogManagerInMenu.State.MENU_MEDALS,
                Action.ABOUT => DialogManagerInMenu.State.MENU_ABOUT,
                Action.HELP => DialogManagerInMenu.State.MENU_HELP,
                Action.EXIT => DialogManagerInMenu.State.MENU_EXIT,
                _ => DialogManagerInMenu.State.NONE
            };
            if (dialog != DialogManagerInMenu.State.NONE)
            {
                _dialogManager.requestState(dialog);
                _dialogManager.enableDialog(true);
                return;
            }

            // NEW_PATROL clears both flags, CONTINUE sets only the first, and TRAINING_BATTLE only
            // the second.
            GameData._instance._shallLoadPreviousGame = _action == Action.CONTINUE;
            GameData._instance._isTrainingBattle = _action == Action.TRAINING_BATTLE;

            LoadingScreen.show();
            SceneManager.LoadSceneAsync("game");
        }
        else if (!Input.GetMouseButton(0))
        {
            _mousePressed = false;
        }
    }
}
