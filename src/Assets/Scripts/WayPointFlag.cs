/*
 * Attaches the flag's camera anchor to the tk2d camera at start, so the sprite is positioned in
 * that camera's screen space.
 */
using UnityEngine;

public class WayPointFlag : MonoBehaviour
{
    private tk2dSprite _sprite;
    private Camera _tk2dCamera;
    private tk2dCameraAnchor _anchor;

    private void Start()
    {
        _sprite = GetComponent<tk2dSprite>();
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _anchor = _sprite.GetComponent<tk2dCameraAnchor>();

        _anchor.transform.parent = _tk2dCamera.transform;
        _anchor.AnchorCamera = _tk2dCamera;
    }

    private void Update()
    { }
}
