/*
 * Turns the periscope camera to the right while the left mouse button is held on this control in
 * the periscope view. It mirrors the left-turn control, with the valid area and the direction
 * reversed. A press inside the area plays a click and marks the hold valid. Each held frame
 * rechecks the pointer and adds a zoom-scaled step to the camera's yaw. Releasing stops the turn
 * sound and clicks again if the hold was valid.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ButtonPeriscopeRight : MonoBehaviour {
	
	public Camera _camera;
	public Camera _periscopeCamera;
	
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private DialogManager _dialogManager;
	
	private bool _mousePressed;
	private bool _mousePressedInsideValidArea;
	
	private AudioSource _turnPeriscopeSound;
	private AudioSource _turnPeriscopeSoundClick;
	private bool _turnPeriscopeSoundStarted;
	
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
		_turnPeriscopeSound = GameObject.Find("Audio Periscope Turn").GetComponent<AudioSource>();
		_turnPeriscopeSoundClick = GameObject.Find("Audio Periscope Turn Click").GetComponent<AudioSource>();
		_turnPeriscopeSoundStarted = false;

		_mousePressed = false;
		_mousePressedInsideValidArea = false;
	}
	
	void Update () 
	{
		if(_dialogManager.showDialog())
			return;
		
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		
		bool periscopeView = viewState == ViewStateManager.State.PeriscopeView;
		bool mapView = viewState == ViewStateManager.State.MapView;
		
		// Only the periscope view passes this test, since that check alone already excludes the
		// map view.
		if(periscopeView && !mapView)
		{
			if(!_mousePressed && Input.GetMouseButton(0))
			{
				_mousePressed = true;
				float inputMousePosX = Input.mousePosition.x;
				float inputMousePosY = Input.mousePosition.y;
				
				Vector3 button_pos = _camera.WorldToScreenPoint( transform.position );
				float scale = Screen.height / Constants.SCREEN_Y;
				float mouseX = (inputMousePosX - button_pos.x) / scale;
				float mouseY = (inputMousePosY - button_pos.y) / scale;
				
				// ignore button click because click was not in valid area
				
				if(mouseX > 190 || mouseX < -40 || Mathf.Abs(mouseY) > 40)
				{
					_mousePressedInsideValidArea = false;
				}
				else
				{
					_turnPeriscopeSoundClick.Play();
				
					_mousePressedInsideValidArea = true;
				}
			}
			else if(! Input.GetMouseButton(0))
			{
				_turnPeriscopeSoundStarted = false;
				_turnPeriscopeSound.Stop();
				
				if(_mousePressedInsideValidArea)
				{
					_turnPeriscopeSoundClick.Play();
				}
				
				_mousePressedInsideValidArea = false;
				_mousePressed = false;
			}

			// Runs in the same frame as the press branch, so turning starts as soon as a valid
			// press is made.
			if(_mousePressedInsideValidArea && Input.GetMouseButton(0))
			{
				float inputMousePosX = Input.mousePosition.x;
				float inputMousePosY = Input.mousePosition.y;
				
				Vector3 button_pos = _camera.WorldToScreenPoint( transform.position );

				float scale = Screen.height / Constants.SCREEN_Y;
				float mouseX = (inputMousePosX - button_pos.x) / scale;
				float mouseY = (inputMousePosY - button_pos.y) / scale;
				
				// ignore button click because click was not in valid area
				if(mouseX > 190 || mouseX < -40 || Mathf.Abs(mouseY) > 40)
				{
					_turnPeriscopeSoundStarted = false;
					_turnPeriscopeSound.Stop();
					return;
				}
				
				float speed = 20.0f;
				float zoom_factor = 1;
				float currentFOV = _periscopeCamera.fieldOfView;
				
				// Turn speed drops as the field of view narrows. Below 8 degrees the factor is 8,
				// so 20 degrees per second becomes 2.5.
				if(currentFOV < 8)
				{
					zoom_factor = 8;
				}
				else if(currentFOV < 16)
				{
					zoom_factor = 4;
				}
				else if(currentFOV < 32)
				{
					zoom_factor = 2;
				}
				
				speed = speed / zoom_factor;

				_periscopeCamera.transform.localEulerAngles = new Vector3(0,_periscopeCamera.transform.localEulerAngles.y + speed * Time.deltaTime,0);
				
				if(!_turnPeriscopeSoundStarted)
				{
					_turnPeriscopeSoundStarted = true;
					_turnPeriscopeSound.Play();
				}
			}
		}
	}
}
