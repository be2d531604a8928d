/*
 * Each frame, enables this object's renderer only while GameData's _medalLegionOfMerrit flag is
 * true, and disables it otherwise.
 */
using UnityEngine;

public class MedalLegionOfMerrit: MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalLegionOfMerrit)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
