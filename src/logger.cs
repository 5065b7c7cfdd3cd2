/*
 * Appends every Unity log message to a Text on the same object, prefixed with the seconds since
 * startup and the log type. It registers for logMessageReceived in Awake and unregisters in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class logger : MonoBehaviour
{
    Text t;

    void Awake()
    {
        t = GetComponent<Text>();
        Application.logMessageReceived += Application_logMessageReceived;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= Application_logMessageReceived;
    }

    void Application_logMessageReceived(string condition, string stackTrace, LogType type)
    {
        t.text += "[" + Time.realtimeSinceStartup + "]" + "[" + type.ToString() + "]: " + condition + "\n";
    }

    public void Clear()
    {
        t.text = string.Empty;
    }
}
