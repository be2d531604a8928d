/*
 * Holds a ship's id, name and status as plain public fields.
 */
using UnityEngine;

public class ShipData{
    
    public int _id;
    public string _name;
    public string _status;

    public ShipData()
    {
    }
}
