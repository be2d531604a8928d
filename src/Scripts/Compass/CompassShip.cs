/*
 * Turns a ship-heading compass that is hidden when the GUI is off and in map or system view. Each
 * frame it sets the z rotation to 180 minus the submarine's heading, so heading 90 gives 90 and
 * heading 0 gives 180.
 */
using UnityEngine;

public class CompassShip : MonoBehaviour
{
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!Globals._guiEnabled)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
	
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		bool isMapView = (state == ViewStateManager.State.MapView);
		bool isSystemView = (state == ViewStateManager.State.SystemView);
		
		if (isMapView || isSystemView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		
		// The rotation is applied even while hidden in map or system view, so the needle is
		// already correct when it reappears.
		transform.eulerAngles = new Vector3(0f, 0f, (180f - _submarine.getAngle()));
	}
}
