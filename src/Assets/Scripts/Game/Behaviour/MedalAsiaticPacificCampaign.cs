/*
 * Shows or hides this object's renderer every frame to match GameData's
 * _medalAsiaticPacificCampaign flag, so changes appear next frame.
 */
using UnityEngine;

public class MedalAsiaticPacificCampaign : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        if (GameData._instance._medalAsiaticPacificCampaign)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
