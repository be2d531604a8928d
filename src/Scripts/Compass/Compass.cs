/*
 * Hides this compass renderer when the GUI is globally off or the view is map or system view, and
 * shows it otherwise. The check runs every frame, so visibility follows the view state without
 * other code touching it.
 */
using UnityEngine;

public class Compass : MonoBehaviour
{
	private ViewStateManager _viewStateManager;
	
	// Use this for initialization
	void Start ()
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The early return keeps the view checks below from re-enabling the renderer while the GUI
		// is off.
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
	}
}
