/*
 * Shows this renderer only in map view, re-checking the view state each frame. It starts hidden,
 * so nothing appears before the first Update decides.
 */
using UnityEngine;

public class ShowCalendarAndTimeWarp : MonoBehaviour
{
	private ViewStateManager _viewStateManager;
	
	// Use this for initialization
	void Start ()
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		bool isMapView = (state == ViewStateManager.State.MapView);
		
		if (isMapView)
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
