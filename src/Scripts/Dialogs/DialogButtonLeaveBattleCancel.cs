/*
 * Handles clicks on the cancel button of the leave-battle dialog. A press records where the mouse
 * went down, and holding it inside a 180 by 70 reference-pixel box around the sprite shows the
 * pressed frame. Releasing fires only if both the press and the release points lie inside that
 * box. A valid click calls Submarine.cancelBattleLeaveAction and then closes the dialog through
 * DialogManager. Every frame first resets the sprite to its normal frame, so the pressed look
 * lasts only while the button is held.
 */
using UnityEngine;

public class DialogButtonLeaveBattleCancel : MonoBehaviour
{
	private Camera _tk2dCamera;
	private DialogManager _dialogManager;
	private Submarine _submarine;
	private tk2dSprite _sprite;
	private bool _mousePressed;
	private float _mousePressedX;
	private float _mousePressedY;
	
	void Start ()
	{
		_sprite = GetComponent<tk2dSprite>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_mousePressed = false;
		
		_tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_sprite.color = new Color(1f, 1f, 1f, 0.8f);
	}
	
	void Update ()
	{
		_sprite.SetSprite("button_dialog");

		// The first frame of a press only records its position and returns; hit testing starts on
		// later frames.
		if (!_mousePressed && Input.GetMouseButton(0))
		{
			_mousePressed = true;
			_mousePressedX = Input.mousePosition.x;
			_mousePressedY = Input.mousePosition.y;
			return;
		}
		else if (_mousePressed && Input.GetMouseButton(0))
		{
			// Drag Mode => ignore
			Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);
			float magic = Screen.height / Constants.SCREEN_Y;
			float correctedDownX = (_mousePressedX - pos.x) / magic;
			float correctedDownY = (_mousePressedY - pos.y) / magic;
			
			// Half-extents are 90 by 35 after scaling, so a press 100 px right of centre at 720
			// pixels high is outside and shows no pressed frame.
			if (Mathf.Abs(correctedDownX) > 90f || Mathf.Abs(correctedDownY) > 35f)
			{
				return;
			}
			
			_sprite.SetSprite("button_dialog_p");
		}
		else if (_mousePressed && !Input.GetMouseButton(0))
		{
			// Cleared before the hit test, so a release outside the box still ends the press.
			_mousePressed = false;
			float mouseX = Input.mousePosition.x;
			float mouseY = Input.mousePosition.y;
			
			// location of button
			Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);
			
			// correct to pixel accurate space of OpenGL
			float magic = Screen.height / Constants.SCREEN_Y;

			// The press point is tested again on release, so dragging onto the button from outside
			// never fires.
			float correctedDownX = (_mousePressedX - pos.x) / magic;
			float correctedDownY = (_mousePressedY - pos.y) / magic;
			
			float correctedUpPositionX = (mouseX - pos.x) / magic;
			float correctedUpPositionY = (mouseY - pos.y) / magic;
			
			// MouseDown and MouseUp must be inside same valid area
			if (Mathf.Abs(correctedUpPositionX) > 90f || Mathf.Abs(correctedUpPositionY) > 35f ||
				Mathf.Abs(correctedDownX) > 90f || Mathf.Abs(correctedDownY) > 35f)
			{
				return;
			}
			
			_submarine.cancelBattleLeaveAction();
			_dialogManager.enableDialog(false);
		}
		else if (!Input.GetMouseButton(0))
		{
			_mousePressed = false;
		}
	}
}
