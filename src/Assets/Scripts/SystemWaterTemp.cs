/*
 * Turns a gauge needle about z to match the current water temperature, which is read each frame
 * from its own WaterTemperature instance.
 */
using UnityEngine;

public class SystemWaterTemp : MonoBehaviour
{
    private WaterTemperature _waterTemp;

    void Start()
    {
        _waterTemp = new WaterTemperature();

        transform.eulerAngles = new Vector3(0, 0, 0);
    }

    void Update()
    {
        float currentTemp = _waterTemp.getCurrentWaterTemperature();
        float angle = 0;

        if (currentTemp >= 32 && currentTemp < 60)
        {
            angle = 49 - 1.32f * (currentTemp - 32); //from 49 down to 12.04
        }
        else if (currentTemp >= 60 && currentTemp < 80)
        {
            angle = 12 - 2.40f * (currentTemp - 60); //from 12 down to -36
        }
        else
        {
            // From 80 up, the needle keeps falling by one degree per unit; e.g. 85 gives -41.
            angle = -36 - 1 * (currentTemp - 80);
        }

        transform.eulerAngles = new Vector3(0, 0, angle);
    }
}
