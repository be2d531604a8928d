/*
 * Holds counters for torpedoes and bullets fired, ships and tonnage sunk and miles; load and save
 * are empty.
 */
using UnityEngine;

public class Statistics
{
    private int _firedTorpedos;
    private int _firedBullets;
    private int _sunkenTonnage;
    private int _sunkenShips;
    private int _drivenMiles;

    public Statistics()
    {

    }

    public void load()
    {

    }

    public void save()
    {

    }
}
