/*
 * Enables this object's renderer while the view state is PeriscopeView or UZOView and disables it
 * otherwise, polling the ViewStateManager each frame. Start hides it until the first Update.
 */
using UnityEngine;

public class ShowPeriscopeOverlay : MonoBehaviour {
	
	ViewStateManager _viewStateManager;
		
	void Start () 
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	void Update () 
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		
		bool inPeriscope = currentState == ViewStateManager.State.PeriscopeView;
		bool inUzo = currentState == ViewStateManager.State.UZOView;
		
		if (inPeriscope || inUzo)
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
