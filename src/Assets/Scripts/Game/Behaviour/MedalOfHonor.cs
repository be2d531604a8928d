/*
 * Each frame, enables this object's renderer only while GameData's _medalOfHonor flag is true,
 * otherwise disables it.
 */
using UnityEngine;

public class MedalOfHonor: MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalOfHonor)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
