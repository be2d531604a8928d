/*
 * Enables this object's renderer only in PeriscopeView and hides it in every other view, UZOView
 * included. Start hides it until the first Update runs.
 */
using UnityEngine;

public class ShowPeriscopeNotUzoOverlay : MonoBehaviour {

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
		
		if (inPeriscope)
			{
				gameObject.GetComponent<Renderer>().enabled = true;
			}
			else
			{
				gameObject.GetComponent<Renderer>().enabled = false;
			}
	}
}
