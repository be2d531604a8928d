/*
 * Shows or hides this object's renderer every frame to match GameData's _medalCombatInsignia0
 * flag, so changes appear next frame.
 */
using UnityEngine;

public class MedalCombatInsignia0 : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalCombatInsignia0)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
