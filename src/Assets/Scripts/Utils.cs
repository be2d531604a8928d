/*
 * Static helpers that convert positions between the sector grid, the main map, a detail map
 * centred on the submarine and Unity local space, plus two angle helpers. Each conversion pair is
 * written as the inverse of the other.
 */
using UnityEngine;

public class Utils
{
	/// <summary>
	/// Returns the angle of vec measured from +y toward +x, in degrees from 0 up to 360. For
	/// example, (1,0) gives 90, while (-1,0) gives an Atan2 of -90, which the first branch turns
	/// into 360 - 90 = 270.
	/// </summary>
	public static float Angle(Vector2 vec) 
	{
        if (vec.x < 0) 
        {
			return 360 - (Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg * -1);
        } 
        else 
        {
        	return Mathf.Atan2(vec.x, vec.y) * Mathf.Rad2Deg;
        }
    }
    
    public static Vector2 sectorToMapCoordinates(Vector2 sector)
	{
		return new Vector2(10.0f + sector.x * 100.0f, 4.0f + sector.y * 104.0f);
	}
	
	/// <summary>
	/// Rounds to the nearest sector: map (215, 300) gives (2.05, 2.85), which becomes sector (2,
	/// 3).
	/// </summary>
	public static Vector2 mapToSectorCoordinates(Vector2 map)
	{
		return new Vector2(Mathf.Round((map.x - 10.0f)/100.0f), Mathf.Round((map.y - 4.0f)/104.0f));
	}
    
    public static Vector2 detailMapToMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(coordinates.x*Constants.DETAILMAP_KM_PER_PIXEL/Constants.MAP_KM_PER_PIXEL, coordinates.y*Constants.DETAILMAP_KM_PER_PIXEL/Constants.MAP_KM_PER_PIXEL) + subPos;
	}
	
	public static Vector2 mapToDetailMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2((coordinates.x - subPos.x)*Constants.MAP_KM_PER_PIXEL/Constants.DETAILMAP_KM_PER_PIXEL, (coordinates.y - subPos.y)*Constants.MAP_KM_PER_PIXEL/Constants.DETAILMAP_KM_PER_PIXEL);
	}
	
	public static Vector2 mapToLocalCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(-(coordinates.x - subPos.x)*Constants.MAP_TO_UNITY, -(coordinates.y - subPos.y)*Constants.MAP_TO_UNITY);
	}
	
	public static Vector2 localToMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(-coordinates.x*Constants.UNITY_TO_MAP + subPos.x, -coordinates.y*Constants.UNITY_TO_MAP + subPos.y);
	}
	
	/// <summary>
	/// Returns the sign of the turn from fwd to targetDir about up. For example, fwd (0,0,1),
	/// target (1,0,0) and up (0,1,0) give a cross product of (0,1,0) and a result of 1; collinear
	/// vectors give 0.
	/// </summary>
	public static float angleDirection(Vector3 fwd, Vector3 targetDir, Vector3 up) {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);
         
        if (dir > 0.0f) {
            return 1.0f;
        } else if (dir < 0.0f) {
            return -1.0f;
        } else {
            return 0.0f;
        }
    }
}
