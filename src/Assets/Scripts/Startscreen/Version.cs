using UnityEngine;

public class Version : MonoBehaviour 
{
	private tk2dTextMesh _text;
	
	void Start()
	{
		_text = GetComponent<tk2dTextMesh>();
		_text.text = "v.1.2.0.105";
		_text.Commit();
	}
}
