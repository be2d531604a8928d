/*
 * Shows or hides this object's renderer every frame to match GameData's _medalNavyCommendation
 * flag, so changes appear next frame.
 */
using UnityEngine;

public class MedalNavyCommendation: MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalNavyCommendation)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
