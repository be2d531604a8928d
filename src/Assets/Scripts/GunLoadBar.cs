/*
 * Draws gun reload progress as horizontal scale: time since firing divided by the reload time,
 * clamped to 0..1, so half the reload time gives 0.5.
 */
using UnityEngine;

public class GunLoadBar : MonoBehaviour
{
	private Submarine _submarine;
	private tk2dSprite _sprite;

	//---------------------------------------

	void Start () 
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_sprite = GetComponent<tk2dSprite>();
	}

	void Update ()
	{
		float _timeSinceFired = _submarine.getTimeSinceGunFired();
		float _scale = _timeSinceFired / Constants.GUN_RELOAD_TIME;
		_scale = Mathf.Clamp(_scale, 0.0f, 1.0f);
		_sprite.scale = new Vector3(_scale, 1, 1);
	}
}
