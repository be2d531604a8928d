/*
 * Keeps an underside water surface tinted by the ambient light. While the main camera is above y
 * 0, it places the surface, flipped upside down, under the submarine at sea level.
 */
using UnityEngine;

public class WaterBelow : MonoBehaviour
{
	public Camera _mainCamera;

    private Submarine _submarine = null;

	// Use this for initialization
	void Start()
    {
        _submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
	}
	
	// Update is called once per frame
	void Update()
    {
        if (!GetComponent<Renderer>()) {
            return;
        }

		Material material = GetComponent<Renderer>().sharedMaterial;
		if (!material) {
			return;
		}

        // prepare color for the horizon
		float cval = RenderSettings.ambientLight.b;
		// Scales a fixed blue by the ambient blue channel: b = 1 gives (0.109, 0.148, 0.434).
		// Because sharedMaterial is used, every renderer sharing it changes.
		Color col = new Color(cval*0.109f, cval*0.148f, cval*0.434f, 1.0f);
		material.SetColor("_horizonColor", col);

        if (_mainCamera.transform.position.y > 0.0f) {
		    transform.position = new Vector3(_submarine.transform.position.x, 0.0f, _submarine.transform.position.z);
            transform.eulerAngles = new Vector3(0, 0, 180.0f);
        }
	}
}
