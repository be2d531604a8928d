using UnityEngine;

public class JapaneseAirplane : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Moves the plane 4 units per second along its local negative z axis, independent of frame
		// rate.
		transform.Translate(0.0F, 0.0F, - 4.0F * Time.deltaTime);
	}
}
