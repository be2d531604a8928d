/*
 * Draws a repair progress bar for the batteries in the system view, visible only while they are
 * DAMAGED or REPAIRING. Each frame it clips a sprite horizontally to the repair percent read from
 * the submarine's Systems object.
 */
using UnityEngine;

public class SystemBatteriesBar : MonoBehaviour {

	Submarine _submarine;
	ViewStateManager _viewStateManager;
	tk2dClippedSprite _sprite;
    Camera _tk2dCamera;
    bool _mousePressed;


	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = GetComponent<tk2dClippedSprite>();
        // A clip of zero width makes the bar start empty until the first Update sets it from the
        // repair percent.
        _sprite.clipTopRight = new Vector2(0.0f, 1.0f);
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _mousePressed = false;
		
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		ViewStateManager.State vState = _viewStateManager.getCurrentState();
		
		bool isSystemView = (vState==ViewStateManager.State.SystemView);
		if(isSystemView == true)
		{
			Systems.Status batteriesStatus = _submarine.getSystems().getBatteriesStatus();
			float batteriesPercent = _submarine.getSystems().getBatteriesRepairPercent();
			
			// OK, REPAIRED, WRECKED and FLOODED hide the bar, while a status not listed keeps
			// whatever the previous frame set.
			switch(batteriesStatus)
			{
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
				_sprite.SetSprite("repairing-bar");
				// The percent becomes a 0..1 clip fraction, so a repair percent of 80 gives 0.8
				// and the bar is drawn to 80 percent of its width.
				_sprite.clipTopRight = new Vector2((batteriesPercent/100.0f), 1.0f);
				break;
			case Systems.Status.REPAIRING:
				gameObject.GetComponent<Renderer>().enabled = true;
				_sprite.SetSprite("repairing-bar");
				_sprite.clipTopRight = new Vector2((batteriesPercent/100.0f), 1.0f);
				break;
			default:
				break;
			}
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
