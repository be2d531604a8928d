/*
 * Turns a gauge needle about the z axis each frame from the submarine's battery percent: 0 gives
 * -130 degrees, 50 gives 0 and 100 gives 130.
 */
using UnityEngine;

public class SystemBattery : MonoBehaviour
{
  Submarine _submarine;

  void Start ()
  {
    _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();

    transform.eulerAngles = new Vector3(0, 0, 130);
  }

  void Update ()
  {
    float percent = _submarine.getBatteryPercent();
    float angle = -130 + (2.6f * percent);

    transform.eulerAngles = new Vector3(0, 0, angle);
  }
}
