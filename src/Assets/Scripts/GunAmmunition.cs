using System;
using UnityEngine;

public class GunAmmunition : MonoBehaviour
{
	private Submarine _submarine;
	private tk2dTextMesh _text;

	//---------------------------------------

	void Start () 
	{
	  _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_text = GetComponent<tk2dTextMesh>();
	}

	void Update ()
	{
		int _uint;
		_uint = _submarine.getGunAmmunition();
		_text.text = String.Format("x {0:D}", _uint);
		_text.Commit();
	}
}
