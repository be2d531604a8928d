using UnityEngine;

public class SystemFuel : MonoBehaviour {
	Submarine _submarine;

	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find ("us_balao").GetComponent<Submarine>();
		transform.eulerAngles = new Vector3 (0, 0, 130);
	}
	
	// Update is called once per frame
	void Update () {
		float fuelReserve = _submarine.getDieselOilPercent();
		
		// Maps the 0–100 fuel percent onto -130..+130 degrees. 0 gives -130, 50 gives 0 and 100
		// gives 130.
		float angle = -130.0f + 2.6f*fuelReserve;
		
		transform.eulerAngles = new Vector3 (0, 0, angle);
	}
}
