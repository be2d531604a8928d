using UnityEngine;

public class WheelBearing : MonoBehaviour
{
	private Submarine _submarine = null;
	private tk2dTextMesh _text = null;
	
	// Use this for initialization
	void Start ()
	{
		_text = this.GetComponent<tk2dTextMesh>();
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The cast truncates toward zero, so 271.9 is shown as "271".
		int angle = (int)_submarine.getAngle();
		_text.text = string.Format("{0:D0}", angle);
		_text.Commit();
	}
}
