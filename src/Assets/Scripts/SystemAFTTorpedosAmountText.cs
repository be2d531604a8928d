using UnityEngine;

public class SystemAFTTorpedosAmountText : MonoBehaviour
{
    Submarine _submarine;
    tk2dTextMesh _text;

    // Use this for initialization
    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _text = GetComponent<tk2dTextMesh>();
    }

    // Update is called once per frame
    void Update()
    {
        int aftTorpedos = _submarine.getAFTTorpedos();
        _text.text = aftTorpedos.ToString();
        // tk2dTextMesh shows a changed text only after Commit rebuilds the mesh.
        _text.Commit();
    }
}
