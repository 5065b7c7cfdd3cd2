using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part. It registers the scenes, creates the services, loads the menu, and plays
/// as a player would through the stand-in's input and the game's buttons: the first launch (which the
/// game sends to its tutorial track), then back to the menu, location 0, mode 0, character 0, and that
/// round. Everything printed comes from the game: its log, and per round the game's own state.
/// </summary>
static class Program
{
	const int MaxFrames = 3000;	// one minute of game time per round

	static void Main()
	{
		Scenes.Register();
		Scenes.Persistent();
		Host.LoadScene(Scenes.Menu);
		PlayRound(1);

		Click("Level/UI/" + GlobalControllerFR.Instance.State + "/Menu");
		Host.Frames(3);
		Click("Canvas/PanelMain/Locations/Location0");
		Click("Canvas/PanelMain/Modes/0");
		Click("Canvas/PanelMain/Characters/0");
		PlayRound(2);
	}

	// Waits for the level, closes its start window, then runs forward with a trick each second until the
	// round is won or lost. A continue offer is declined, which loses.
	static void PlayRound(int round)
	{
		Host.Frames(3);
		StartWindow window = UnityEngine.Object.FindObjectOfType<StartWindow>();
		if (window) window.GetComponent<Button>().onClick.Invoke();
		Host.SetAxis("Vertical", 1);
		for (int frame = 0; frame < MaxFrames && !Over(); frame++)
		{
			Host.SetKey(KeyCode.Space, frame % 50 == 0);
			if (GlobalControllerFR.Instance.State == GlobalControllerFR.GlobalControllerFRState.Reward)
				Click("Level/UI/Reward/Close");
			Host.Frames(1);
		}
		Host.SetAxis("Vertical", 0);
		Host.SetKey(KeyCode.Space, false);

		int mode = PlayerPrefs.GetInt("ChosenMode");
		string checkpoints = mode % 4 == 3
			? PlayerPrefs.GetInt("FR_ModeCheckpointForOneCombo_CheckpointCurrent") + "/" + PlayerPrefs.GetInt("FR_ModeCheckpointForOneCombo_CheckpointMax")
			: PlayerPrefs.GetInt("FR_CheckpointCurrent") + "/" + PlayerPrefs.GetInt("FR_CheckpointMax");
		Console.WriteLine("ROUND " + round + ": mode " + mode + " (" + FREERUN_GAME.instance.gameMode + "), score "
			+ PlayerPrefs.GetFloat("FR_ScoreGlobal") + ", checkpoints " + checkpoints + ", state " + GlobalControllerFR.Instance.State);
	}

	static bool Over()
	{
		var state = GlobalControllerFR.Instance.State;
		return state == GlobalControllerFR.GlobalControllerFRState.Win || state == GlobalControllerFR.GlobalControllerFRState.Loss;
	}

	// A click on the button at this path of the active scene.
	static void Click(string path)
	{
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}
}
