using UnityEngine;

public class Sys
{
    public Systems.Type _type;
    public Systems.Status _status;
    public string _name = "";
    public float _repairTime = 0.0f;
    public float _repairFinishTime; //time of finished repairs for sector-resets
    public bool _canBeRepairedUnderWater; // this systems can be repaired even when under water?

    /// <summary>
    /// Repair time starts at zero, and systems cannot be repaired under water unless this is set
    /// afterwards.
    /// </summary>
    public Sys(Systems.Type type, string name)
    {
        _type = type;
        _name = name;
        _repairTime = 0.0f;
        _repairFinishTime = 0.0f; //dummy value
        _canBeRepairedUnderWater = false;
    }
}
