/*
 * Turns each game event into one log line: every public method forwards a fixed event name and its
 * own arguments, in parameter order, to Send, which writes them through Debug.Log. The names are
 * string literals, so the log shows exactly the spelling used in each method.
 */
using UnityEngine;

/// <summary>
/// Analytics events of the game. No analytics service is linked in, so each event is written to
/// the log with its parameters.
/// </summary>
public static class CustomeAnality
{
	/// <summary>
	/// params lets callers pass any number of values; a method that passes no values gives an empty
	/// array, not null.
	/// </summary>
	static void Send(string eventName, params object[] args)
	{
		// inapp_success(3) logs "Analytics: inapp_success (3)", and freerun_win() logs "Analytics:
		// freerun_win" with no brackets. string.Join prints each value with ToString in the
		// current culture, so a score of 12.5 may appear as 12,5, and a null mode string leaves an
		// empty slot: "Analytics: Freerun_Death_Reward ()".
		Debug.Log("Analytics: " + eventName + (args.Length > 0 ? " (" + string.Join(", ", args) + ")" : ""));
	}

	/// <summary>
	/// Events with no values log the name alone.
	/// </summary>
	public static void Freerun_Start() { Send("Freerun_Start"); }
	public static void Freerun_checkpoints_for_combo_Start() { Send("Freerun_checkpoints_for_combo_Start"); }
	public static void Freerun_checkpoints_for_one_combo_Start() { Send("Freerun_checkpoints_for_one_combo_Start"); }
	public static void Freerun_game_of_glasses_Start() { Send("Freerun_game_of_glasses_Start"); }
	public static void Freerun_run_with_bot_Start() { Send("Freerun_run_with_bot_Start"); }
	public static void Freerun_Round2Complete() { Send("Freerun_Round2Complete"); }
	public static void Freerun_Death_Reward(string mode) { Send("Freerun_Death_Reward", mode); }
	public static void Freerun_Death_RewardFinish(string mode) { Send("Freerun_Death_RewardFinish", mode); }
	public static void Freerun_EndedResource_Reward(string mode) { Send("Freerun_EndedResource_Reward", mode); }
	public static void Freerun_EndedResource_RewardFinish(string mode) { Send("Freerun_EndedResource_RewardFinish", mode); }
	public static void Freerun_TryCharacter_Reward() { Send("Freerun_TryCharacter_Reward"); }
	public static void Freerun_TryCharacter_RewardFinish() { Send("Freerun_TryCharacter_RewardFinish"); }

	public static void freerun_end() { Send("freerun_end"); }
	public static void freerun_win() { Send("freerun_win"); }
	/// <summary>
	/// Values appear in parameter order: freerun_game_of_glasses_win(2, 40) logs "(2, 40)", round
	/// before time.
	/// </summary>
	public static void freerun_game_of_glasses_end(int time) { Send("freerun_game_of_glasses_end", time); }
	public static void freerun_game_of_glasses_win(int round, int time) { Send("freerun_game_of_glasses_win", round, time); }
	public static void freerun_checkpoint_for_combo_end(int checkpoints) { Send("freerun_checkpoint_for_combo_end", checkpoints); }
	public static void freerun_checkpoints_for_combo_win(int time) { Send("freerun_checkpoints_for_combo_win", time); }
	public static void freerun_checkpoint_for_one_combo_end(int round) { Send("freerun_checkpoint_for_one_combo_end", round); }
	public static void freerun_checkpoints_for_one_combo_win() { Send("freerun_checkpoints_for_one_combo_win"); }
	public static void run_with_bot_lose() { Send("run_with_bot_lose"); }
	public static void run_with_bot_win() { Send("run_with_bot_win"); }

	/// <summary>
	/// The float score comes first and the checkpoint count second, for example "(350, 2)".
	/// </summary>
	public static void OnExitFreerun_Scores_Time_and_Checkpoints(float score, int checkpoints) { Send("OnExitFreerun_Scores_Time_and_Checkpoints", score, checkpoints); }
	public static void OnFreerunRestart(float score, int checkpoints) { Send("OnFreerunRestart", score, checkpoints); }
	public static void OnFreerunChecpointsForComboExit(int checkpoints, int maxCheckpoints) { Send("OnFreerunChecpointsForComboExit", checkpoints, maxCheckpoints); }
	public static void OnFreerunCheckpointsForComboRestart() { Send("OnFreerunCheckpointsForComboRestart"); }
	public static void OnFreerunChecpointsForOneComboExit(int checkpoints) { Send("OnFreerunChecpointsForOneComboExit", checkpoints); }
	public static void OnFreerunCheckpointsForOneComboRestart() { Send("OnFreerunCheckpointsForOneComboRestart"); }
	public static void OnFreerunGameOfGlassesExit(int round) { Send("OnFreerunGameOfGlassesExit", round); }
	public static void OnFreerunGameOfGlassesRestart() { Send("OnFreerunGameOfGlassesRestart"); }
	public static void OnFreerunRunWithBotExit() { Send("OnFreerunRunWithBotExit"); }
	public static void OnFreerunRunWithBotRestart() { Send("OnFreerunRunWithBotRestart"); }
	public static void OnFreeRemoveADSButtonClick() { Send("OnFreeRemoveADSButtonClick"); }

	public static void Reward2x_Start() { Send("Reward2x_Start"); }
	public static void Reward2x_Success() { Send("Reward2x_Success"); }
	public static void RewardForNoADS() { Send("RewardForNoADS"); }
	public static void RewardVideoRequest() { Send("RewardVideoRequest"); }
	public static void button_ads_remove() { Send("button_ads_remove"); }
	public static void button_settings() { Send("button_settings"); }
	public static void inapp_start(int id) { Send("inapp_start", id); }
	public static void inapp_success(int id) { Send("inapp_success", id); }
	public static void inapp_fail(int id) { Send("inapp_fail", id); }
	public static void item_buy(string item) { Send("item_buy", item); }
	public static void settings_change(string setting, string value) { Send("settings_change", setting, value); }
	public static void FR_Change_Control(int control) { Send("FR_Change_Control", control); }
	/// <summary>
	/// A bool logs as True or False.
	/// </summary>
	public static void FR_Change_LeftHander_Control(bool leftHanded) { Send("FR_Change_LeftHander_Control", leftHanded); }
}
