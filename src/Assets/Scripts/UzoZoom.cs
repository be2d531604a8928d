/*
 * Acts as a button that cycles the UZO zoom through four levels on each click inside its 35-unit
 * hit box. It publishes the level in Globals._uzoZoom and sets the UZO camera's field of view and
 * the button sprite to match.
 */
using UnityEngine;

public class UzoZoom : MonoBehaviour
{

	public Camera _camera;
	public Camera _uzoCamera;
	
	private ViewStateManager _viewStateManager = null;
	private DialogManager _dialogManager = null;
	private tk2dSprite _sprite ;
	private bool _mousePressed;
	/// <summary>
	/// Ranges from 1 to 4 and wraps from 4 back to 1.
	/// </summary>
	private int _currentZoom;
	
	// Use this for initialization
	void Start ()
	{
		_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager>();
		_dialogManager = GameObject.Find ("DialogManager").GetComponent <DialogManager>();
		_sprite = this.GetComponent<tk2dSprite>();
		_mousePressed = false;
		_currentZoom = 1;
		Globals._uzoZoom = _currentZoom;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_dialogManager.showDialog()) {
			return;
		}
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();		
		bool isUzoView = viewState == ViewStateManager.State.UZOView;
		bool isMapView = viewState == ViewStateManager.State.MapView;
		if (isMapView) {
			return;
		}
		if (isUzoView && !_mousePressed && Input.GetMouseButton(0)) {
			_mousePressed = true;			
			float mouseX = Input.mousePosition.x;
			float mouseY = Input.mousePosition.y;
			Vector3 pos = _camera.WorldToScreenPoint(transform.position);				
			float scale = Screen.height/Constants.SCREEN_Y;

			float deltaX = (mouseX - pos.x)/scale;
			float deltaY = (mouseY - pos.y)/scale;
			if (Mathf.Abs(deltaX) > 35 || Mathf.Abs(deltaY) > 35) {				
				// Leaves _mousePressed set, so a press outside the box cannot trigger a zoom until
				// the button is released.
				return;
			}
			_currentZoom++;
			if (_currentZoom > 4) {
				_currentZoom = 1;
			}
			Globals._uzoZoom = _currentZoom;
		} else if (!Input.GetMouseButton(0)) {
			_mousePressed = false;
		}
		
		if (isUzoView) {
			// Each level halves the field of view (60, 30, 15, then 7.5 degrees), matching sprites
			// named for 1, 2, 4 and 8 times.
			if (_currentZoom == 1) {
				_uzoCamera.fieldOfView = 60.0f;
				_sprite.SetSprite ("button_zoom_1");			
			} else if  (_currentZoom == 2) {
				_uzoCamera.fieldOfView = 30.0f;
				_sprite.SetSprite ("button_zoom_2");			
			} else if  (_currentZoom == 3) {
				_uzoCamera.fieldOfView = 15.0f;
				_sprite.SetSprite ("button_zoom_4");			
			} else if  (_currentZoom == 4) {
				_uzoCamera.fieldOfView = 7.5f;
				_sprite.SetSprite ("button_zoom_8");			
			}
		}
		
	}
}
