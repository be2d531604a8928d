using UnityEngine;

/// <summary>
/// Puts an arrow and an info line over the target in periscope or UZO view. The arrow is red, green
/// or flashing yellow, depending on the fire state.
/// </summary>
public class TargetLeadAngle : MonoBehaviour
{
    private ViewStateManager _viewStateManager;
    private Submarine _submarine;
    private float _screenCenter;
    private tk2dSprite _sprite;
    private tk2dCameraAnchor _arrowAnchor;
    private tk2dTextMesh _targetText;
    private tk2dCameraAnchor _targetTextAnchor;
    private float _scale;

    // Use this for initialization
    void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        gameObject.GetComponent<Renderer>().enabled = false; //make invisible

        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        // Screen pixels divided by _scale give reference units. For example, 1920x1080 with a
        // SCREEN_Y of 540 gives a scale of 2 and a center of 480. Both values are taken once,
        // here.
        _scale = Screen.height/ Constants.SCREEN_Y;
        _screenCenter = (float) Screen.width/2/_scale;
        _sprite = GetComponent<tk2dSprite>();
        _arrowAnchor = _sprite.GetComponent<tk2dCameraAnchor>(); //this hsould be moved through screenToWorld2D mapping, for now I'll just move it on the y axis by -32
        _targetText = GameObject.Find("Target Info").GetComponent<tk2dTextMesh>();
        _targetTextAnchor = _targetText.GetComponent<tk2dCameraAnchor>(); //this should be moved through screenToWorld2D mapping, by 26 on the y axis
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Cleared and committed first, so every early return below leaves the info line empty.
        _targetText.text = string.Empty; //fallback, set below only if everything checks out
        _targetText.Commit(); //width/height of text is available in spriteText._width and spriteText._height

        ViewStateManager.State currentState = _viewStateManager.getCurrentState();
        bool uzoView = currentState == ViewStateManager.State.UZOView;
        bool periscopeView = currentState == ViewStateManager.State.PeriscopeView;

        if (!periscopeView && !uzoView)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            return;
        }

        Transform target = _submarine.getTarget();
        if (!target)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            return;
        }

        gameObject.GetComponent<Renderer>().enabled = true;


        Ship targetShip = target.gameObject.GetComponent<Ship>();

        //distance, in nautical miles (http://en.wikipedia.org/wiki/Nautical_mile#Metres), in yards (http://en.wikipedia.org/wiki/Yard)
        int dist = (int)(Constants.MAP_YARD_PER_PIXEL * Vector2.Distance(_submarine.getMapPosition(), targetShip.getMapPosition()));

        // Truncated to whole knots. Distance comes from map positions, not world positions.
        int speed = (int)targetShip.getVelocity();

        //angle, north is zero, clockwise
        int angle = (int)(target.eulerAngles.y);

        _targetText.text = targetShip.getClass();
        _targetText.text = _targetText.text + ", " + dist + "yd, " + speed + "kts, " + angle + "°";
        _targetText.Commit();

        // With no main camera, the text is shown but the arrow keeps its previous offset and
        // sprite.
        if (!Camera.main)
            return;

        Vector3 arrowPosition = Camera.main.WorldToScreenPoint(target.position)/_scale;
        // A negative z means the target is behind the camera, where x would be meaningless.
        if (arrowPosition.z < 0)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            return;
        }

        // Horizontal offset from the screen center in reference units. Arrow and text share it and
        // differ only in their fixed y offsets.
        float x = arrowPosition.x - _screenCenter;
        _arrowAnchor.AnchorOffsetPixels = new Vector2(x, -32);
        _targetTextAnchor.AnchorOffsetPixels = new Vector2(x, -70);

        // The order gives precedence: red over green, and green over flashing yellow.
        if (_submarine.showRedArrowForTorpedo())
        {
            _sprite.SetSprite("target_arrow_red");
        }
        else if (_submarine.isFireSolutionReady())
        {
            _sprite.SetSprite("target_arrow_green");
        }
        else
        {
            _sprite.SetSprite("target_arrow_yellow");

            //crappy re-implementation of the lame flashing effect they used in the original game
            int flashPhase = (int) (Time.time * 1000) % 500;
            // 500 ms period: visible for the first 250 ms and hidden for the rest.
            if (flashPhase < 250)
            {
                gameObject.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                gameObject.GetComponent<Renderer>().enabled = false;
            }
        }




        //in binoculars we have half the angles in view, so the arrow would move off the screen at PI/4 instead of PI/2
        //thats why this "if" is slightly different from the one in Radar.cs
        if (uzoView)
        {
            // This range check must stay after the flashing step, because it has to override the
            // renderer being enabled there. The limit is 340 units in UZO and 240 in periscope.
            if (Mathf.Abs(x) > 340f)
            {
                gameObject.GetComponent<Renderer>().enabled = false;
            }
        }
        else if (Mathf.Abs(x) > 240f)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
