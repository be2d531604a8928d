/*
 * Shakes the camera-anchored sprite for one second after shake is called, by moving the
 * tk2dCameraAnchor pixel offset by a random amount that fades out. The current offset is exposed
 * through getDX and getDY. Timing uses real time, so the shake is not affected by time scale.
 */
using UnityEngine;

public class ScreenShaker : MonoBehaviour {

	private Submarine 			_submarine;
	private tk2dSprite 			_sprite;
	private tk2dCameraAnchor	_screenAnchor;

	private float 				_shakeStartTime;
	private bool		 		_mousePressed;
	private float				_dx;
	private float				_dy;
	private float				_amplitude;	

	void Start () {
		
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine> ();
		_sprite = GetComponent<tk2dSprite> ();
		_screenAnchor = _sprite.GetComponent<tk2dCameraAnchor> ();

		_shakeStartTime = -1;
		_mousePressed = false;
		_dx = 0;
		_dy = 0;
		_amplitude = 1;
	}

	public void shake (float amplitude) {
		_amplitude = amplitude;
		// Calling again during a shake restarts the one-second fade at the new amplitude.
		_shakeStartTime = Time.realtimeSinceStartup;
	}

	void Update () {
	
		if (_shakeStartTime < 0) {
			return;
		}

		float dt = Time.realtimeSinceStartup - _shakeStartTime;

		if (dt < 1f) {

			// The shake fades linearly: with amplitude 2 at 0.25 seconds, f is 0.75 and each
			// offset lies between -15 and 15 pixels.
			float f = 1f - dt;

			// The generator is reseeded from the real-time clock in milliseconds each frame, which
			// also resets Unity's shared random state for other callers.
			Random.InitState ((int)(Time.realtimeSinceStartup * 1000));

			// first random is inexact!
			Random.Range (0f, 0f);

			_dx = _amplitude * f * Random.Range(-10f, 10f);
			_dy = _amplitude * f * Random.Range(-10f, 10f);

			_screenAnchor.AnchorOffsetPixels = new Vector2 (_dx, _dy);

		} else {

			// After one second the offset returns to zero and the start time is set back to -1, so
			// Update idles until the next shake call.
			_screenAnchor.AnchorOffsetPixels = Vector2.zero;
			_dx = 0;
			_dy = 0;
			_shakeStartTime = -1;
		}
	}

	public float getDX () {
		return _dx;
	}

	public float getDY () {
		return _dy;
	}
}
