/*
 * Shows this object's renderer only while the view state is PeriscopeView or UZOView, checking
 * every frame. It holds no state beyond the ViewStateManager looked up in Start.
 */
using UnityEngine;

public class StopWatch : MonoBehaviour {
	
	ViewStateManager _viewStateManager;
	
	void Start () 
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	}
	
	void Update () 
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
	
		bool inPeriscope = currentState == ViewStateManager.State.PeriscopeView;
		bool inUzo = currentState == ViewStateManager.State.UZOView;
		
		if (!inPeriscope && !inUzo)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
	}
}
