using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a level through the "loading" scene: "loading" first, then the target one frame later.
/// An ad pause raised while on the way is kept in NeedPause/AppPause, and GlobalControllerFR of
/// the new level reads them to pause it.
/// </summary>
public class CustomLevelLoader : MonoBehaviour
{
	public static bool NeedPause;
	public static bool AppPause;

	string levelName;
	int levelIndex;

	public static void LoadLevel(string levelName)
	{
		Begin(levelName, -1);
	}

	public static void LoadLevel(int levelIndex)
	{
		Begin(null, levelIndex);
	}

	static void Begin(string levelName, int levelIndex)
	{
		GameObject go = new GameObject("CustomLevelLoader");
		DontDestroyOnLoad(go);
		CustomLevelLoader loader = go.AddComponent<CustomLevelLoader>();
		loader.levelName = levelName;
		loader.levelIndex = levelIndex;
		SceneManager.LoadScene("loading");
	}

	void OnEnable()
	{
		AMEvents.AMEvents.PauseEvent += HandlePause;
	}

	void OnDisable()
	{
		AMEvents.AMEvents.PauseEvent -= HandlePause;
	}

	void HandlePause()
	{
		NeedPause = true;
		AppPause = true;
	}

	void Update()
	{
		// Waits until "loading" is the active scene, then goes on to the target with time running
		// again (a level stops it when it enters Loading).
		if (SceneManager.GetActiveScene().name != "loading")
			return;
		Time.timeScale = 1f;
		if (levelName != null)
			SceneManager.LoadScene(levelName);
		else
			SceneManager.LoadScene(levelIndex);
		Destroy(gameObject);
	}
}
