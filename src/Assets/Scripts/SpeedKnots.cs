/*
 * Rotates a dial needle from 130 degrees at speed 0 to -130 at speed 25; speed 12.5 gives 0.
 */
using UnityEngine;

public class SpeedKnots : MonoBehaviour {
	
	Submarine _submarine;
	
	void Start () 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		
		transform.eulerAngles = new Vector3(0,0,130);
	}
	
	void Update () 
	{
		float speed = _submarine.getVelocity();
		
		float rot = -(260.0f * speed / 25.0f - 130);
		
		transform.eulerAngles = new Vector3(0,0,rot);
	}
}
