using UnityEngine;

public class Water : MonoBehaviour
{
    private Submarine _submarine = null;

	// Use this for initialization
	void Start()
    {
        _submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
	}
	
	// Update is called once per frame
	void Update()
    {
        // Follows the submarine horizontally at a fixed height of -0.25 and stays level whatever
        // the submarine's attitude.
        transform.position = new Vector3(_submarine.transform.position.x, -0.25f, _submarine.transform.position.z);
        transform.eulerAngles = new Vector3(0, 0, 0);
	}
}
