using UnityEngine;

public class Utils
{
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
	
	public static Vector2 mapToSectorCoordinates(Vector2 map)
	{
		return new Vector2(Mathf.Round((map.x - 10.0f)/100.0f), Mathf.Round((map.y - 4.0f)/104.0f));
	}
    
    public static Vector2 detailMapToMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(coordinates.x*0.025f/5.74f, coordinates.y*0.025f/5.74f) + subPos;
	}
	
	public static Vector2 mapToDetailMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2((coordinates.x - subPos.x)*5.74f/0.025f, (coordinates.y - subPos.y)*5.74f/0.025f);
	}
	
	public static Vector2 mapToLocalCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(-(coordinates.x - subPos.x)*328.15f, -(coordinates.y - subPos.y)*328.15f);
	}
	
	public static Vector2 localToMapCoordinates(Vector2 coordinates, Vector2 subPos)
	{
		return new Vector2(-coordinates.x*0.0030473869f + subPos.x, -coordinates.y*0.0030473869f + subPos.y);
	}
	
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
