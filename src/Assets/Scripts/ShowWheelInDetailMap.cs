/*
 * Shows this object outside the map and system views, or in the detail map while the submarine has
 * no waypoints. It is never shown while Globals._guiEnabled is false.
 */
using UnityEngine;
using System.Collections;

public class ShowWheelInDetailMap : MonoBehaviour {
	
	Submarine _submarine;
	
	ViewStateManager _viewStateManager;
	
	void Start () 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	}
	
	void Update () 
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		
		bool inMapView = currentState == ViewStateManager.State.MapView;
		bool inSystemView = currentState == ViewStateManager.State.SystemView;
		bool inDetailMap = _submarine.isInDetailMap();
		
		ArrayList WayPoints = _submarine.getWayPoints();
		
		// The view and waypoint checks come before the GUI flag. So in MapView it can show only in
		// the detail map with an empty waypoint list and the GUI enabled.
		if (inMapView && inDetailMap && WayPoints.Count > 0)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else if ((inMapView && !inDetailMap) || inSystemView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else if (Globals._guiEnabled == false)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
	}
}
