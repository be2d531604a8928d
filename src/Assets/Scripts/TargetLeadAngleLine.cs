using UnityEngine;

public class TargetLeadAngleLine : MonoBehaviour
{
    private Session _session;
    private tk2dSprite _sprite;
    private Light _todSkyLight;

    // Use this for initialization
    void Start()
    {
        _session = GameObject.Find("Session").GetComponent<Session>();
        _sprite = GetComponent<tk2dSprite>();
        // A light object tagged "Sky Dome Light" must exist when this starts.
        _todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();
    }
	
    // Update is called once per frame
    void Update()
    {
        // Day and night are told apart by sky light intensity above 0.2, not by the session.
        if (_todSkyLight.intensity > 0.2f) //which means day
        {
            _sprite.SetSprite("target_leadangle_line");
        }
        else //night
        {
            _sprite.SetSprite("target_leadangle_line_night");
        }
    }
}
