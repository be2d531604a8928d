using UnityEngine;

// Water transition of the periscope: the ripple shader animates from the camera height at which the
// periscope breaks the surface.
public class ripplePeriscope : MonoBehaviour
{
    private float _initialCameraY;

    /// <summary>
    /// Does nothing when Camera.main is null; the old value stays.
    /// </summary>
    public void setInitialCameraY()
    {
        if (Camera.main)
        {
            _initialCameraY = Camera.main.transform.position.y;
        }
    }
}
