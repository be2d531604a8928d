/*
 * Shows the tens digit of the submarine's diesel percentage, truncated to an int and capped at 99,
 * and rewrites the text mesh only when that value changes. Example: 73.8 becomes 73 and shows 7,
 * while 5 shows 0.
 */
using UnityEngine;

public class DieselLeftDigit : MonoBehaviour
{
	private Submarine _submarine;
	private tk2dTextMesh _text;
	private int _lastDieselPercent;
	
	// Use this for initialization
	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_text = GetComponent<tk2dTextMesh>();
		_text.text = string.Empty;
		_text.Commit();
		// -1 matches no percent from zero up, so the first Update always draws.
		_lastDieselPercent = -1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		int dieselPercent = (int)_submarine.getDieselOilPercent();
		
		if (dieselPercent == _lastDieselPercent)
		{
			return;
		}
		
		if (dieselPercent > 99)
		{
			dieselPercent = 99;
		}
		
		_lastDieselPercent = dieselPercent;
		
		string str = "0";
		
		if (dieselPercent > 9)
		{
			string dieselString = dieselPercent.ToString();
			str = dieselString.Substring(0, 1);
		}
		
		_text.text = str;
		_text.Commit();
	}
}
