using UnityEngine;

public class SystemAir : MonoBehaviour {
	
	Submarine _submarine;
	
	// Use this for initialization
	void Start () {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 130.0f);
	}

    // Update is called once per frame
    void Update()
    {
        // Maps air 0..100 to -130..+130 degrees: 0% gives -130, 50% gives 0, 100% gives 130.
        float rotation = -130.0f + 2.6f * _submarine.getAirPercent();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, rotation);
    }
}
