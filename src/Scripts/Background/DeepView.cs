/*
 * Shows this sprite as an underwater backdrop only while the main camera is below y = 0 and the
 * view is not periscope, UZO or command center. It re-checks every frame and sets the sprite's
 * alpha from the ambient light's blue channel.
 */
using UnityEngine;

public class DeepView : MonoBehaviour
{
	public Camera _mainCamera;
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	
	private tk2dSprite _sprite;
	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = GetComponent<tk2dSprite>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		bool isPeriscopeView = (state == ViewStateManager.State.PeriscopeView);
		bool isUZOView = (state == ViewStateManager.State.UZOView);
		bool isCommandCenterView = (state == ViewStateManager.State.CommandCenterView);
		
		if (_mainCamera.transform.position.y < 0f && !isPeriscopeView && !isUZOView && !isCommandCenterView)
		{
			gameObject.GetComponent<Renderer>().enabled = true;
			// Blue is clamped to 0.25..0.5, so ambient blue 0.1 gives alpha 0.25 and 0.8 gives
			// 0.5; dark scenes dim the backdrop but never hide it.
			float alpha = Mathf.Clamp(RenderSettings.ambientLight.b, 0.25f, 0.5f);
			_sprite.color = new Color(1f, 1f, 1f, alpha);
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
