/*
 * Colours its sprite each frame from the ready flag of forward tube 3 on the us_balao submarine:
 * green when it is ready, red otherwise.
 */
using UnityEngine;

public class TorpedoPanelFWD4 : MonoBehaviour 
{
	private Submarine _submarine;
	private tk2dSprite _sprite;

	//---------------------------------------------------------
	void Start() 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_sprite = GetComponent<tk2dSprite>();
	}

	//---------------------------------------------------------
	void Update() 
	{
		//check torpedo preparedness
		if(_submarine.isFWDReady(3))
		{
			_sprite.SetSprite("torpedo_panel_green");
		}
		else
		{
			_sprite.SetSprite("torpedo_panel_red");
		}
	}
}
