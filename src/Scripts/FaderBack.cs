/*
 * Fades a white-tinted tk2dSprite's alpha linearly over _fadeTime seconds, starting from a
 * startFade call. The object starts hidden. Callers poll isReady to learn when a fade has
 * finished: fading out ends fully opaque and active, and fading in ends transparent and inactive.
 */
using UnityEngine;

public class FaderBack : MonoBehaviour
{
	float _fadeTime;
	float _normedTime;
	tk2dSprite _sprite;
	float _fadeStartTime;
	bool _fadeIn;
	bool _isReady;
	
	void Start ()
	{
		_sprite = GetComponent<tk2dSprite>();
		this.gameObject.SetActive(false);
		_fadeStartTime = 0.0f;
		_fadeTime = 1.0f;
		_normedTime = 1.0f;
	}

	public void setFadeTime(float t)
	{
		// Values below 0.01 are ignored, so the 1/t factor never comes from a near-zero time.
		if(t < 0.01f)
		{ return; }
		_fadeTime = t;
		_normedTime = 1.0f / _fadeTime;
	}

	public void startFade(bool fadeIn)
	{
		this.gameObject.SetActive(true);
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
		if(t < _fadeTime)
		{
			// With _fadeTime 2 (_normedTime 0.5) and t = 0.5, a fade in gives alpha 1 − 0.25 =
			// 0.75 and a fade out gives 0.25.
			float factor = 0.0f;
			if(_fadeIn)
			{
				factor = 1.0f - t * _normedTime;
			}
			else
			{
				factor = t * _normedTime;
			}
			_sprite.color = new Color(1.0f,1.0f,1.0f,factor);
		}
		else
		{
			if(_fadeIn == false)
			{
				_sprite.color = new Color(1.0f,1.0f,1.0f,1.0f);
				this.gameObject.SetActive(true);
				_isReady = true;
			}
			else if(_fadeIn)
			{
				_sprite.color = new Color(1.0f,1.0f,1.0f,0.0f);
				this.gameObject.SetActive(false);
				_isReady = true;
			}
		}
	}
}
