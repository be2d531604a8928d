// Stand-in of the Time of Day plug-in (TOD_Sky, TOD_Time, TOD_Camera): the date and hour advance with the
// day length, day and night follow sunrise and sunset computed from the date at Midway's latitude; clouds
// and fog hold their values. No sky is drawn.
using System;
using UnityEngine;

public class TOD_CycleParameters
{
    public float Hour = 12f;
    public int Day = 1;
    public int Month = 1;
    public int Year = 1942;
}

public class TOD_CloudParameters
{
    public float Attenuation;
    public float Brightness = 1f;
    public float Coverage;
}

public enum TOD_FogType { None, Atmosphere, Directional, Gradient }

public class TOD_FogParameters
{
    public TOD_FogType Mode = TOD_FogType.Atmosphere;
}

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public TOD_CloudParameters Clouds = new TOD_CloudParameters();
    public TOD_FogParameters Fog = new TOD_FogParameters();
    internal float Latitude = 28.2f;

    // Half the length of the day in hours, from the sun's declination on this date.
    float halfDay()
    {
        int dayOfYear = new DateTime(Cycle.Year, Cycle.Month, Math.Min(Cycle.Day, DateTime.DaysInMonth(Cycle.Year, Cycle.Month))).DayOfYear;
        double declination = 23.44 * Math.Sin(2.0 * Math.PI * (284 + dayOfYear) / 365.0) * Math.PI / 180.0;
        double cosH = -Math.Tan(Latitude * Math.PI / 180.0) * Math.Tan(declination);
        return (float)(Math.Acos(Math.Clamp(cosH, -1.0, 1.0)) * 180.0 / Math.PI / 15.0);
    }

    public float SunriseTime => 12f - halfDay();
    public float SunsetTime => 12f + halfDay();
    public bool IsDay => Cycle.Hour >= SunriseTime && Cycle.Hour < SunsetTime;
}

public class TOD_Time : MonoBehaviour
{
    public float DayLengthInMinutes = 1440f;

    void Update()
    {
        TOD_CycleParameters cycle = GetComponent<TOD_Sky>().Cycle;
        cycle.Hour += Time.deltaTime * 24f / (DayLengthInMinutes * 60f);
        while (cycle.Hour >= 24f)
        {
            cycle.Hour -= 24f;
            if (++cycle.Day > DateTime.DaysInMonth(cycle.Year, cycle.Month))
            {
                cycle.Day = 1;
                if (++cycle.Month > 12)
                {
                    cycle.Month = 1;
                    cycle.Year++;
                }
            }
        }
    }
}

public class TOD_Camera : MonoBehaviour
{
}
