/*
 * Writes hull integrity into the text mesh every frame as a whole percent, truncated, so 73.9
 * shows as 73%.
 */
using UnityEngine;

public class SystemHull : MonoBehaviour
{
    private Submarine _submarine;
    private tk2dTextMesh _text;

    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _text = GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        int percent = (int) _submarine.getHullPercent();
        _text.text = percent + "%";
        _text.Commit();
    }
}
