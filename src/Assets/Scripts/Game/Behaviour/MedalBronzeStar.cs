/*
 * Each frame, enables this object's renderer only while GameData's _medalBronzeStar flag is true,
 * otherwise disables it.
 */
using UnityEngine;

public class MedalBronzeStar: MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalBronzeStar)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
