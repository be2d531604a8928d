/*
 * Shows this object's renderer only while the view state manager reports SystemView, polling the
 * state every frame and hiding it in every other view.
 */
using UnityEngine;

public class ShowSystemOverlay : MonoBehaviour {

    ViewStateManager _viewStateManager;

    // Use this for initialization
    void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        // Hidden at start so the overlay stays invisible until the first Update has checked the
        // view state.
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        ViewStateManager.State vState = _viewStateManager.getCurrentState();

        bool isSystemView = (vState == ViewStateManager.State.SystemView);
        if (isSystemView == true)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }

    }
}
