/*
 * Rotates a compass card that shows only in the periscope and UZO views, so it reads the absolute
 * bearing the active camera looks along. Each frame it first hides itself if the GUI is off or
 * another view is active. Otherwise it adds the submarine's heading to that view's camera local
 * yaw, wraps the sum once past 360, and turns the card by the negative around z.
 */
using UnityEngine;

public class CompassPeriscope : MonoBehaviour
{
	public Camera _periscopeCamera;
	public Camera _uzoCamera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		// Starts unrotated; the first scope frame sets the real angle.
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
		bool isPeriscopeView = (state == ViewStateManager.State.PeriscopeView);
        bool isUZOView = (state == ViewStateManager.State.UZOView);
	
    	// Returning here skips the rotation, so the card keeps its last angle until a scope view
    	// is active again.
    	if (!isUZOView && !isPeriscopeView)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		
        if (isPeriscopeView)
        {
    		float submarineAngle = _submarine.getAngle();
		
			if (submarineAngle > 360f)
			{
				submarineAngle -= 360f;
			}
			
			float cameraAngle = _periscopeCamera.transform.localEulerAngles.y;
			
			if (cameraAngle > 360f)
			{
				cameraAngle -= 360f;
			}
			
			// Example: heading 300 plus camera yaw 90 is 390, wrapped to 30, so the card is set to
			// z = -30.
			float angle = submarineAngle + cameraAngle;
			
			if (angle > 360f)
			{
				angle -= 360f;
			}
		
			transform.eulerAngles = new Vector3(0f, 0f, -angle);
        }
        else if (isUZOView)
        {
            float submarineAngle = _submarine.getAngle();
		
			if (submarineAngle > 360f)
			{
				submarineAngle -= 360f;
			}
			
			float cameraAngle = _uzoCamera.transform.localEulerAngles.y;
			
			if (cameraAngle > 360f)
			{
				cameraAngle -= 360f;
			}
			
			float angle = submarineAngle + cameraAngle;
			
			if (angle > 360f)
			{
				angle -= 360f;
			}
		
			transform.eulerAngles = new Vector3(0f, 0f, -angle);

        }
	}
}
