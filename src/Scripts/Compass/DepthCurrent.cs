/*
 * Points a depth gauge needle at the submarine's current depth by mapping the absolute depth
 * linearly from 0..600 onto needle angles 150 down to -150.
 */
using UnityEngine;

public class DepthCurrent : MonoBehaviour
{
	private Submarine _submarine;

	void Awake ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		transform.eulerAngles = new Vector3(0f, 0f, 150f);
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

		float currentDepth = Mathf.Abs(_submarine.getCurrentDepth());

		// Example: depth 300 gives 150, minus 150 is 0, and negated stays 0. Depth 700 gives 350,
		// then 200, then -200, which is clamped to -170.
		float depthAngle = (300f * currentDepth) / (600f);
		depthAngle -= 150f;
		depthAngle *= -1f;

		if (depthAngle < -170f)
		{
			depthAngle = -170f;
		}

		transform.eulerAngles = new Vector3(0f, 0f, depthAngle);
	}
}
