/*
 * Fills a text mesh with the current target's distance in yards, speed and heading, plus a torpedo
 * countdown while one is running. It clears the text when there is no target.
 */
using UnityEngine;

public class TargetInfo : MonoBehaviour
{
    private Submarine _submarine;
    private tk2dTextMesh _text;

    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _text = GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        Transform target = _submarine.getTarget();
        if (target)
        {
            //distance, in nautical miles (http://en.wikipedia.org/wiki/Nautical_mile#Metres), in yards (http://en.wikipedia.org/wiki/Yard)
            int dist = (int)(Vector3.Distance(_submarine.transform.position, target.position) * Constants.METER_PER_UNIT * Constants.METER_TO_YARD);

            //speed, in knots (http://en.wikipedia.org/wiki/Knot_%28unit%29)
            int speed = (int)(34.00172f * Mathf.Sqrt(target.GetComponent<Rigidbody>().velocity.x * target.GetComponent<Rigidbody>().velocity.x + target.GetComponent<Rigidbody>().velocity.z * target.GetComponent<Rigidbody>().velocity.z));

            //angle, north is zero, clockwise
            int angle = (int)(target.eulerAngles.y);

            _text.text = dist + "yd, " + speed + "kts, " + angle + "°";


            //for the torpedo timer
            int targetDistanceAtLaunch = _submarine.getLastTorpedoFireDistanceToTarget();
            // The countdown is shown only when a positive launch distance is stored and the last
            // torpedo object still exists.
            if (targetDistanceAtLaunch > 0 && _submarine.getLastTorpedo())
            {
                float fireTime = _submarine.getLastTorpedoFireTime();
                float travelTime = targetDistanceAtLaunch / 23.664423f;
                // Remaining seconds are the expected travel time minus the time since launch,
                // truncated; e.g. 2366 yd gives about 99.98, so 30 s after firing it shows 69.
                int timeToHit = (int)(travelTime - (Time.time - fireTime));
                _text.text = _text.text + "\nTorpedo Time: " + timeToHit + "s";
            }
        }
        else
        {
            _text.text = string.Empty;
        }

        _text.Commit();
    }
}
