/*
 * Keeps a single loading overlay alive across scenes. The first instance adds a disabled
 * GUITexture, survives scene loads and hides on each active-scene change, while static show() and
 * hide() act on that instance. Update animates a LOADING text with up to three dots while it is
 * shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    public Texture2D texture;
    private tk2dTextMesh _text;
    private bool _showText;

    static LoadingScreen instance;

    void Awake()
    {
        // A later copy destroys its own GameObject, so only the first instance stays.
        if (instance)
        {
            DestroyObject(this.gameObject);
            hide();
        }
        else
        {
            instance = this;
            this.gameObject.AddComponent<GUITexture>().enabled = false;
            this.GetComponent<GUITexture>().texture = texture;
            // GUITexture positions are in viewport space, so this centres the image.
            this.transform.position = new Vector3(0.5f, 0.5f, 1f);

            _text = GetComponentInChildren<tk2dTextMesh>();

            _showText = false;
            _text.text = string.Empty;
            _text.Commit();

            DontDestroyOnLoad(this);

            SceneManager.activeSceneChanged += sceneChanged;
        }
    }

    void sceneChanged(Scene previousScene, Scene newScene)
    {
        hide();
        _showText = false;
    }

    void Update()
    {
        if (_showText)
        {
            _text.text = "LOADING";

            // Steps every 500 ms, cycling from 0 to 3; at 1.7 s d is 3, giving LOADING..., and at
            // 2.1 s it wraps to 0.
            int d = (int)(Time.realtimeSinceStartup * 1000) / 500 % 4;

            for (int i = 1; i <= d; i++)
            {
                _text.text += ".";
            }
        }
        else
        {
            _text.text = string.Empty;
        }

        _text.Commit();
    }

    public static void show()
    {
        if (!InstanceExists())
            return;

        instance.GetComponent<GUITexture>().enabled = true;
        instance._showText = true;
    }

    /// <summary>
    /// Leaves _showText as it is, so the text is cleared only by a scene change.
    /// </summary>
    public static void hide()
    {
        if (!InstanceExists())
            return;

        instance.GetComponent<GUITexture>().enabled = false;
    }

    static bool InstanceExists()
    {
        if (!instance)
            return false;

        return true;
    }
}
