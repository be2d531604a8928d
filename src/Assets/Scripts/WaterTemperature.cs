/*
 * Computes the water temperature at the submarine's depth. The result depends on the current month
 * and on a thermal layer depth that is pseudo-random but fixed for each map position.
 */
using System;
using UnityEngine;

public class WaterTemperature
{
    private Submarine _submarine;
    private Session _session;
    private float _thermalLayerStartDepth;

    public WaterTemperature()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _session = GameObject.Find("Session").GetComponent<Session>();
    }

    public float getThermalLayerStartDepth()
    {
        computeThermalLayerStartDepth();

        return _thermalLayerStartDepth;
    }

    public float getCurrentWaterTemperature()
    {
        // Depth is treated as a positive distance below the surface.
        float depth = Mathf.Abs(_submarine.getCurrentDepth());

        int currentMonth = _session.getClockMonth();
        float temperature = 72f;
        float monthFactor = 1f;        

        // The month factor scales both the drop with depth and the final value; a month outside 1
        // to 12 keeps a factor of 1.
        switch (currentMonth)
        {
            case 1: monthFactor = 0.6f; break;
            case 2: monthFactor = 0.6f; break;
            case 3: monthFactor = 0.7f; break;
            case 4: monthFactor = 0.75f; break;
            case 5: monthFactor = 0.8f; break;
            case 6: monthFactor = 0.9f; break;
            case 7: monthFactor = 1f; break;
            case 8: monthFactor = 1f; break;
            case 9: monthFactor = 0.9f; break;
            case 10: monthFactor = 0.8f; break;
            case 11: monthFactor = 0.7f; break;
            case 12: monthFactor = 0.6f; break;
        }

        computeThermalLayerStartDepth();

        // Above the layer, temperature falls linearly by up to 10 × factor; below it, it falls a
        // further factor per unit of depth. For example, in July with a layer at 300, depth 150
        // gives 67, while depth 400 gives −38, clamped to 32.
        if (depth < _thermalLayerStartDepth)
        {
            temperature -= 10f * monthFactor * depth / _thermalLayerStartDepth;
        }
        else
        {
            temperature -= 10f * monthFactor;
            temperature -= 30f * monthFactor * (depth - _thermalLayerStartDepth) / 30f;
        }

        temperature *= monthFactor;

        if (temperature < 32f)
        {
            temperature = 32f;
        }

        return temperature;
    }

    private void computeThermalLayerStartDepth()
    {
        Vector2 submarinePosition = _submarine.getMapPosition();
        // Seeding with 1000 times the position's distance from the origin gives the same layer
        // depth, between 250 and 450, whenever the submarine is at that position.
        float randomSeed = 1000f * submarinePosition.magnitude;

        System.Random random = new System.Random((int)randomSeed);
        _thermalLayerStartDepth = 250f + 200f * (float)random.NextDouble();
    }
}
