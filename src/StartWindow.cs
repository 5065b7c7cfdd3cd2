/*
 * Start window shown before a run. It is destroyed at once in modes 3 and 7 past checkpoint round
 * 1, and in mode 1 when the location round is nonzero. Otherwise it holds the controller in its
 * waiting state every frame until a button or Escape closes it and raises CheckCloseStartWindow.
 */
using UnityEngine;

public class StartWindow : MonoBehaviour {
    public delegate void CloseStartWindowEvent();
    public static event CloseStartWindowEvent CheckCloseStartWindow = () => { };

    bool EscapeEnable;
    int mode;
    void Awake()
    {
        mode = PlayerPrefsHelper.GetInt("ChosenMode");
        if ((mode == 3 && PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round") > 1) || (mode == 7 && PlayerPrefsHelper.GetInt("FR_ModeCheckpointForOneCombo_Round") > 1) || (mode == 1 && PlayerPrefsHelper.GetInt("FR_ScoresMode_Loc_" + PlayerPrefsHelper.GetInt("ChosenLocation") + "_Round") != 0))
        {
            DestroyObject(gameObject);
        }
        // Escape is ignored in modes 8 and 9.
        EscapeEnable = (mode == 8 || mode == 9) ? false : true;
    }
    void Deactivate()
    {
        DestroyObject(gameObject);
        CheckCloseStartWindow();
    }

    void Start()
    {
        GlobalControllerFR.Instance.OnWaiting();
    }

    void Update()
    {
        if (GlobalControllerFR.Instance.State != GlobalControllerFR.GlobalControllerFRState.Waiting)
        {
            GlobalControllerFR.Instance.OnWaiting();
        }

        if (EscapeEnable && Input.GetKeyDown(KeyCode.Escape))
        {
            GoToStart_Esc();
        }
    }

    /// <summary>
    /// Unlike the Escape path, this one also calls the controller's back-button handler.
    /// </summary>
    public void GoToStart()
    {
        CheckCloseStartWindow();
        Time.timeScale = 1f;
        GlobalControllerFR.Instance.OnPlayBackButton_Click();
        DestroyObject(gameObject);
        Debug.LogError("state GoToStart = " + GlobalControllerFR.Instance.State);
    }
    public void GoToStart_Esc()
    {
        CheckCloseStartWindow();
        Time.timeScale = 1f;
        DestroyObject(gameObject);
        Debug.LogError("state GoToStart = " + GlobalControllerFR.Instance.State);
    }
}
