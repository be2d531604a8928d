/*
 * Acts as an on-screen button that switches the submarine between its forward and aft torpedo
 * banks while the periscope or UZO view is shown. Each frame it also updates its sprite to match
 * the bank the submarine reports. Nothing runs while a dialog is open or the map is shown.
 */
using UnityEngine;

public class TorpedoSwitch : MonoBehaviour
{

	public Camera _camera;

	private tk2dSprite _sprite = null;
	private Submarine _submarine = null;
	private  ViewStateManager _viewStateManager = null;
	private  DialogManager _dialogManager = null;
	/// <summary>
	/// Latches a press so that one held click toggles only once; it clears only on a frame where
	/// the left button is up.
	/// </summary>
	private bool _mousePressed;

	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
		_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager>();
		_dialogManager = GameObject.Find ("DialogManager").GetComponent <DialogManager>();
		_sprite = this.GetComponent<tk2dSprite>();
		_mousePressed = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_dialogManager.showDialog()) {
			return;
		}
		
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		bool isUzoView = viewState == ViewStateManager.State.UZOView;
		bool isPeriscopeView = viewState == ViewStateManager.State.PeriscopeView;
		bool isMapView = viewState == ViewStateManager.State.MapView;
		if (isMapView) {
			return;
		}
		
		if (isPeriscopeView || isUzoView) {
			if (!_mousePressed && Input.GetMouseButton(0)) {
				_mousePressed = true;			
				float mouseX = Input.mousePosition.x;
				float mouseY = Input.mousePosition.y;
				Vector3 pos = _camera.WorldToScreenPoint(transform.position);				
				float scale = Screen.height/Constants.SCREEN_Y;
	
				// Offsets are divided by scale, so the 35-unit hit box is measured against
				// Constants.SCREEN_Y rather than raw pixels. Returning here also skips the sprite
				// refresh below for this frame, and _mousePressed stays set until release.
				float deltaX = (mouseX - pos.x)/scale;
				float deltaY = (mouseY - pos.y)/scale;
				if (Mathf.Abs(deltaX) > 35 || Mathf.Abs(deltaY) > 35) {				
					return;
				}
				
				_submarine.switchTorpedoBank();
			}		
		}
		if (!Input.GetMouseButton(0)) {
			_mousePressed = false;
		}
		if (_submarine.useFWDTorpedos()) {
			_sprite.SetSprite ("torpedo_switch_1");
		} else {
			_sprite.SetSprite ("torpedo_switch_2");
		}
	}
}
