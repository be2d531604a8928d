/*
 * Draws the fuel tank's repair progress on the system view as a bar clipped from the right. Start
 * caches the submarine, the view-state manager and the clipped sprite, clips it to zero width and
 * hides it. Each Update in SystemView reads the tank status and repair percent, and only for
 * DAMAGED or REPAIRING does it show the bar at the matching width.
 */
using UnityEngine;

public class SystemFuelTankBar : MonoBehaviour {

	
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private tk2dClippedSprite _sprite;
	private Camera _tk2dCamera;
	private bool _mousePressed;
	
	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find ("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = GetComponent < tk2dClippedSprite > ();
		// Zero width on x keeps the bar empty before the first percent is applied.
		_sprite.clipTopRight = new Vector2 (0.0f, 1.0f);
		_tk2dCamera = GameObject.Find ("tk2dCamera").GetComponent<Camera>();
		_mousePressed = false;
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		ViewStateManager.State vm_state = _viewStateManager.getCurrentState();
		
		bool isActive = (vm_state == ViewStateManager.State.SystemView);
		
		if (isActive) {
			
			// Bar:
			
			Systems.Status status = _submarine.getSystems().getFuelTankStatus();
			
			// Read on every active frame, including frames where the status hides the bar; treated
			// as 0 to 100 by the division below.
			float barValue = _submarine.getSystems().getFuelTankRepairPercent();
			switch (status) {
			// Only DAMAGED and REPAIRING show the bar; the other listed statuses hide it.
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
				_sprite.SetSprite ("repairing-bar");
				// The right clip edge is the percent over 100: a repair percent of 25 gives x
				// 0.25, so the left quarter of the sprite is drawn.
				_sprite.clipTopRight = new Vector2 (barValue/100.0f, 1.0f);
				break;
			case Systems.Status.REPAIRING:
				gameObject.GetComponent<Renderer>().enabled = true;
				_sprite.SetSprite ("repairing-bar");
				_sprite.clipTopRight = new Vector2 (barValue/100.0f, 1.0f);
				break;
			}
			
		}
		else {
			// Hidden outside SystemView; the clip keeps its last value.
			gameObject.GetComponent<Renderer>().enabled = false;
		}	
	}
}
