using UnityEngine;

/// <summary>
/// The graphics quality setting. ChangeGraphics(level) is raised when the level changes.
/// </summary>
public class GraphicSettings : MonoBehaviour
{
	public delegate void ChangeGraphicsEvent(float level);
	public static event ChangeGraphicsEvent ChangeGraphics = delegate { };

	// The settings panel's graphics change is this setting's change.
	static GraphicSettings()
	{
		SettingsPanelFR.GraphicsSettingsChanged += level => ChangeGraphics(level);
	}
}
