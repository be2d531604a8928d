/*
 * Each frame, enables this object's renderer only while GameData's _medalPurpleHeart flag is true,
 * otherwise disables it.
 */
using UnityEngine;

public class MedalPurpleHeart : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalPurpleHeart)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
