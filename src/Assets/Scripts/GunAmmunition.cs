/*
 * Shows the gun ammunition count: each frame it reads the count from the us_balao submarine and
 * writes it as "x N" text.
 */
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
		int _ammunition;
		_ammunition = _submarine.getGunAmmunition();
		_text.text = String.Format("x {0:D}", _ammunition);
		_text.Commit();
	}
}
