/*
 * Shows the fuel tank's status caption on the system view and turns a click on it into a
 * repair-priority request. Start caches the submarine, the view-state manager, the sprite and the
 * camera, and hides the renderer. Each Update in SystemView chooses the caption from the tank
 * status, then follows the left mouse button over frames. A release inside a box around the
 * caption sets the tank's repair priority, but only while the submarine reports bridge mode as
 * possible.
 */
using UnityEngine;

public class SystemFuelTankText : MonoBehaviour {
	

		private Submarine _submarine;
		private ViewStateManager _viewStateManager;
		private tk2dSprite _sprite;
		private Camera _tk2dCamera;
		/// <summary>
		/// Set when the left button is first seen down and cleared when it is next seen up; it only
		/// changes while the system view is active.
		/// </summary>
		private bool _mousePressed;
		
		// Use this for initialization
		void Start () {
			_submarine = GameObject.Find ("us_balao").GetComponent<Submarine>();
			_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent<ViewStateManager>();
			_sprite = GetComponent < tk2dSprite > ();
			_tk2dCamera = GameObject.Find ("tk2dCamera").GetComponent<Camera>();
			_mousePressed = false;
			// Kept hidden until an Update in the system view picks a caption.
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		
		// Update is called once per frame
		void Update () {
			
			ViewStateManager.State vm_state = _viewStateManager.getCurrentState();
			
			bool isActive = (vm_state == ViewStateManager.State.SystemView);
			
			if (isActive) {
				
				// Text:
				switch (_submarine.getSystems().getFuelTankStatus()) {
				// Only DAMAGED and REPAIRING show a caption; the other listed statuses hide it.
				case Systems.Status.OK:
					gameObject.GetComponent<Renderer>().enabled = false;
					break;
				case Systems.Status.REPAIRED:
					gameObject.GetComponent<Renderer>().enabled = false;
					break;
				case Systems.Status.WRECKED:
					gameObject.GetComponent<Renderer>().enabled = false;
					break;
				case Systems.Status.FLOODED:
					gameObject.GetComponent<Renderer>().enabled = false;
					break;
				case Systems.Status.DAMAGED:
					gameObject.GetComponent<Renderer>().enabled = true;
					_sprite.SetSprite ("damaged-text");
					break;
				case Systems.Status.REPAIRING:
					gameObject.GetComponent<Renderer>().enabled = true;
					_sprite.SetSprite ("repairing-text");
					break;
				}
				
				// Click:
				if ((!_mousePressed)&&(Input.GetMouseButton(0))) {
					// The click fires on the first frame the button is up after this flag was set,
					// so holding the button does nothing.
					_mousePressed = true;
				}
				else if ((_mousePressed)&&(!Input.GetMouseButton(0))) {
					
					_mousePressed = false;
					Vector3 positionScreen = _tk2dCamera.WorldToScreenPoint(transform.position);
					// Turns pixel offsets into virtual units: Screen.height 1536 over SCREEN_Y 768
					// gives 2.
					float virtualScreenFactor = Screen.height / (Constants.SCREEN_Y);
					float dx = (Input.mousePosition.x - positionScreen.x) / (virtualScreenFactor); 
					float dy = (Input.mousePosition.y - positionScreen.y) / (virtualScreenFactor); 
					
					// A release counts when bridge mode is possible and the cursor lies within a
					// 140 by 60 virtual-unit box centred on the caption. At factor 2, 130 pixels
					// right gives dx 65, which is a hit. This runs even while the caption is
					// hidden.
					if ((_submarine.isBridgeModePossible())&&(Mathf.Abs (dx) < 70) && (Mathf.Abs (dy) < 30)) {
						_submarine.getSystems().setFuelTankRepairPriority();
					}
				}
			}
			else {
				// Hides the caption outside SystemView without clearing _mousePressed, so a
				// release elsewhere is taken on the next active frame.
				gameObject.GetComponent<Renderer>().enabled = false;
			}  			
		}
	}
