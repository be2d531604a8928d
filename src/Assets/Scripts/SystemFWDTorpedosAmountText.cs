using UnityEngine;

public class SystemFWDTorpedosAmountText : MonoBehaviour {


	private Submarine _submarine;
	private tk2dTextMesh _text;

	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find ("us_balao").GetComponent<Submarine>();
		_text = GetComponent < tk2dTextMesh > ();
	}
	
	// Update is called once per frame
	void Update () {
		int torpedosFWD = _submarine.getFWDTorpedos();
		// Rewritten every frame in every view. Commit makes tk2d rebuild the text mesh.
		_text.text = torpedosFWD.ToString ();
		_text.Commit ();
	}
}
