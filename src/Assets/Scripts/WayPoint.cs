/*
 * A plain data pair holding a map position and its scene object.
 */
using UnityEngine;

public class WayPoint
{			
	public Vector2 _position;
	public GameObject _go;

	public WayPoint()
	{
	}
}
