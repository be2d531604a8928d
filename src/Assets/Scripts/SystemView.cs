/*
 * Swaps the status screen background every frame between the day and night sprite, following the
 * session's isDay result.
 */
using UnityEngine;

public class SystemView : MonoBehaviour
{
    private Session _session;
    private tk2dSprite _sprite;

    void Start()
    {
        _session = GameObject.Find("Session").GetComponent<Session>();
        _sprite = GetComponent<tk2dSprite>();
    }

    void Update()
    {
        if (_session.isDay())
        {
            _sprite.SetSprite("statusschirm");
        }
        else
        {
            _sprite.SetSprite("statusschirm_n");
        }
    }
}
