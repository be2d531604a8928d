/*
 * Switches the crosshair sprite between a day and a night version each frame, using the day one
 * while the sky dome light's intensity is above 0.2.
 */
using UnityEngine;

public class GunCrosshair : MonoBehaviour
{
  private Session _session;
  private tk2dSprite _sprite;
  private Light _todSkyLight;

  //---------------------------------------

  void Start ()
  {
    _session = GameObject.Find("Session").GetComponent<Session>();
    _sprite = GetComponent<tk2dSprite>();
    _todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();
  }

  //---------------------------------------

  void Update ()
  {
    if (_todSkyLight.intensity > 0.2f) 
    {
      _sprite.SetSprite("crosshair_day");
    }
    else
    {
      _sprite.SetSprite("crosshair");
    }
  }
}
