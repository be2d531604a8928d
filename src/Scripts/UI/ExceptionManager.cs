/*
 * Re-logs each exception reported to Unity's log together with its stack trace, and survives scene
 * loads.
 */
using UnityEngine;

public class ExceptionManager : MonoBehaviour {

    void Awake() {
        Application.logMessageReceived += HandleException;
        DontDestroyOnLoad(gameObject);
    }

    void HandleException(string condition, string stackTrace, LogType type) {
        if (type == LogType.Exception) {
            Debug.Log(condition + "\n" + stackTrace);
        }
    }
}
