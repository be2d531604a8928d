/*
 * Draws a scrolling 360-degree strip in the gun, periscope and UZO views and hides its renderer in
 * every other view. The bearing is the periscope or UZO camera's local yaw plus 180, or the gun's
 * local yaw, reduced modulo 360. Two objects share this script and branch on their name: "Heading"
 * maps the bearing into -180..180 and adds 5, "Heading Left" maps it into 185..545, and both use
 * the same formulas for the clip window and the horizontal pixel offset. A night sprite is used
 * when the sky light intensity is 0.2 or less.
 */
using UnityEngine;

public class Heading : MonoBehaviour
{
	public Camera _periscopeCamera;
	public Camera _uzoCamera;
	public Transform _cannon;

	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private tk2dClippedSprite _sprite;
	private tk2dCameraAnchor _anchor;
	private Light _todSkyLight = null;
  private float _scale;


	//---------------------------------------

	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_sprite = GetComponent<tk2dClippedSprite>();
		_anchor = _sprite.GetComponent<tk2dCameraAnchor>();
		_todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();
    _scale = Screen.height / Constants.SCREEN_Y; // wird so zu Beginn der Skriptes EINMALIG gesetzt
	}

	//---------------------------------------

	void Update()
	{
		ViewStateManager.State _viewState = _viewStateManager.getCurrentState();
		bool _gunViewSet = (_viewState == ViewStateManager.State.GunView ? true : false);
		bool _periscopeViewSet = (_viewState == ViewStateManager.State.PeriscopeView ? true : false);
		bool _uzoViewSet = (_viewState == ViewStateManager.State.UZOView ? true : false);

		if (_gunViewSet == false && _periscopeViewSet == false && _uzoViewSet == false)
		{
			GetComponent<Renderer>().enabled = false;
			return;
		}

		GetComponent<Renderer>().enabled = true;

		if (_todSkyLight.intensity > 0.2f)
		{
			_sprite.SetSprite("skala360");
		}
		else
		{
			_sprite.SetSprite("skala360_night");
		}

		float _angle = 0;

		if (_periscopeViewSet == true)
		{
			_angle = _periscopeCamera.transform.localEulerAngles.y + 180;
		}
		else if (_uzoViewSet == true)
		{
			_angle = _uzoCamera.transform.localEulerAngles.y + 180;
		}
		else
		{
			_angle = _cannon.localEulerAngles.y;
		}

		_angle = _angle % 360f;

		// Vertical offset per view: -180 for periscope, -280 for UZO, -100 otherwise, which here
		// means the gun view.
		float _y = -100f;
		if (_periscopeViewSet == true)
		{
			_y = -180f;
		}
		else if (_uzoViewSet == true)
		{
			_y = -280f;
		}

		if (gameObject.name == "Heading")
		{
			if (_angle > 180f)
			{
				_angle -= 360f;
			}

			_angle += 5;
			 
      // es muss definiert werden, welcher Ausschnitt des Sprites der Heading-Klasse bestimmt wird.
      _sprite.ClipRect = new Rect(_angle * 0.0028f - 0.07f, 0f, 0.14f, 1f); // bei 700 ist Lineranschnitt, wir waehlen 500 damit die Skala sich schneller bewegt
			// Example: bearing 90 becomes 95, giving a clip window starting at 0.196 and an anchor
			// x of 1008 - 532 - 10 = 466.
			_anchor.AnchorOffsetPixels = new Vector2(1008f - (_angle*5.6f) - 10f, _y);
		}
		else if (gameObject.name == "Heading Left")
		{
			if (_angle < 180f)
			{
				_angle += 365;
			}
			else
			{
				_angle += 5;
			}
			
      _sprite.ClipRect = new Rect((_angle * 0.0028f)  - 0.07f, 0, 0.14f, 1); // bei 700 ist Lineranschnitt, wir waehlen 500 damit die Skala sich schneller bewegt
			_anchor.AnchorOffsetPixels = new Vector2(1008f - (_angle*5.6f) - 10f, _y);
		}

	}
}
