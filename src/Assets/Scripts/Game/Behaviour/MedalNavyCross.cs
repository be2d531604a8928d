/*
 * Each frame, enables this object's renderer only while GameData's _medalNavyCross flag is true,
 * otherwise disables it.
 */
using UnityEngine;

public class MedalNavyCross: MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalNavyCross)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
