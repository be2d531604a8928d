/*
 * Each frame keeps this object at the submarine's x and z, at a fixed height of 0.2, flipped 180
 * degrees around x.
 */
using UnityEngine;

public class HideParticlesPlane : MonoBehaviour
{
	private Submarine _submarine;

	//---------------------------------------

	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
	}

	//---------------------------------------

	void Update ()
	{
		transform.position = new Vector3(_submarine.transform.position.x, 0.2f, _submarine.transform.position.z);
		transform.eulerAngles = new Vector3(180f, 0f, 0f);
	}
}
