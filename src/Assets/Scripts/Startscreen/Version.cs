/*
 * Writes Constants.VERSION into this object's text mesh once at start.
 */
using UnityEngine;

public class Version : MonoBehaviour 
{
	private tk2dTextMesh _text;
	
	void Start()
	{
		_text = GetComponent<tk2dTextMesh>();
		_text.text = Constants.VERSION;
		_text.Commit();
	}
}
