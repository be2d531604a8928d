/*
 * Fades a white-tinted tk2dSprite in or out, with separate durations for each direction and a
 * linear alpha ramp driven by Time.time. startFade activates the object and records the start
 * time. Update then moves alpha each frame and sets _isReady once the chosen duration has passed.
 * Callers poll isReady to chain what follows the fade.
 */
using UnityEngine;

public class FaderFront : MonoBehaviour
{
	float _fadeOutTime;
	float _fadeInTime;
	float _normedOutTime;
	float _normedInTime;
	tk2dSprite _sprite;
	float _fadeStartTime;
	bool _fadeIn;
	bool _isReady;
	
	void Start ()
	{
		_sprite = GetComponent<tk2dSprite>();
		this.gameObject.SetActive(false);
		_fadeStartTime = 0.0f;
		_fadeOutTime = 1.0f;
		_fadeInTime = 1.0f;
		_normedOutTime = 1.0f;
		_normedInTime = 1.0f;
	}

	public void setFadeTime(float fadeOutTime, float fadeInTime)
	{
		// If either duration is under 0.01, both are left unchanged, so the two reciprocals always
		// stay in step with their durations.
		if(fadeOutTime < 0.01f || fadeInTime < 0.01f)
		{ return; }
		_fadeOutTime = fadeOutTime;
		_fadeInTime = fadeInTime;
		_normedOutTime = 1.0f / _fadeOutTime;
		_normedInTime = 1.0f / _fadeInTime;
	}

	public void startFade(bool fadeIn)
	{
		this.gameObject.SetActive(true);
		// A fade out must start from full transparency, so alpha is reset here. A fade in keeps
		// whatever alpha the sprite already has until the first Update.
		if(fadeIn == false)
		{
			_sprite.color = new Color(1.0f,1.0f,1.0f,0.0f);
		}
		_fadeStartTime = Time.time;
		_fadeIn = fadeIn;
		_isReady = false;
	}

	public bool isReady()
	{
		return _isReady;
	}

	void Update ()
	{
		if(gameObject.activeSelf == false)
		{ return; }
		float t = Time.time - _fadeStartTime;
		if(_fadeIn)
		{
			if(t < _fadeInTime)
			{
				float factor = 0.0f;
				factor = 1.0f - t * _normedInTime;
				_sprite.color = new Color(1.0f,1.0f,1.0f,factor);
			}
			else
			{
				// At the end of a fade in, alpha is restored to 1 before the object is hidden, so
				// the next activation starts opaque.
				_sprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
				this.gameObject.SetActive(false);
				_isReady = true;
			}
		}
		else
		{
			if(t < _fadeOutTime)
			{
				float factor = 0.0f;
				factor = t * _normedOutTime;
				_sprite.color = new Color(1.0f,1.0f,1.0f,factor);
			}
			else
			{
				_sprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
				this.gameObject.SetActive(true);
				_isReady = true;
			}
		}
	}
}
