using UnityEngine;

/// <summary>
/// Start of the run with a bot: the camera shows the bot while the bots greet, a countdown runs,
/// then the greeting stops and the camera turns to the point to run to.
/// </summary>
public class BotGameControl : MonoBehaviour
{
    public delegate void CameraLookAtEvent(Vector3 point);
    public static event CameraLookAtEvent CameraLookAtCheck = delegate { };

    public delegate void ViewBotEvent(Transform bot);
    public static event ViewBotEvent ViewBotCheck = delegate { };

    public delegate void CounterEvent();
    public static event CounterEvent CounterFinished = delegate { };

    public Transform bot;
    public Transform lookAtPoint;
    // Seconds of the countdown.
    public int counter = 3;

    void Start()
    {
        ViewBotCheck(bot);
        InvokeRepeating("Count", 1f, 1f);
    }

    void Count()
    {
        counter--;
        if (counter > 0)
            return;
        CancelInvoke("Count");
        CounterFinished();
        CameraLookAtCheck(lookAtPoint.position);
    }
}
