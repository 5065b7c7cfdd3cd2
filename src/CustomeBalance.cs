using UnityEngine;

/// <summary>
/// Game balance: prices in coins, times in seconds, mode targets. Scripts take these values only
/// while the balance object exists (instance), otherwise they keep their own inspector values.
/// </summary>
public class CustomeBalance : MonoBehaviour
{
	public static CustomeBalance instance;

	public static string ConfigVersion = "1.0";

	// Режим ForScores, локация 0 и 1
	public static int ScoresForWin = 1000;
	public static int TimeLevel_ForScores = 120;
	public static int ScoresForWinUp = 500;
	public static int TimeLevelUp_ForScores = 30;
	public static int TimeUpForReward_ForScores = 15;
	public static int ScoresForWin1 = 1500;
	public static int TimeLevel_ForScores1 = 120;
	public static int ScoresForWinUp1 = 750;
	public static int TimeLevelUp_ForScores1 = 30;
	public static int TimeUpForReward_ForScores1 = 15;

	// Режим CheckpointsForCombos, локация 0 и 1
	public static int ComboToActiveCheckpoint = 3;
	public static int TimeLevel_CheckpointsForCombos = 60;
	public static int IncrementCombo = 3;
	public static int TimeUp = 10;
	public static int TimeDown = 5;
	public static int TimeUpForReward_CheckpointsForCombos = 15;
	public static int ComboToActiveCheckpoint1 = 4;
	public static int TimeLevel_CheckpointsForCombos1 = 60;
	public static int IncrementCombo1 = 3;
	public static int TimeUp1 = 10;
	public static int TimeDown1 = 5;
	public static int TimeUpForReward_CheckpointsForCombos1 = 15;

	// Стоимость режимов
	public static int CostMode_FindCheckPoints = 0;
	public static int CostMode_ForScores = 500;
	public static int CostMode_CheckpointsForCombos = 1000;
	public static int CostMode_CheckpointsForOneCombo = 1500;
	public static int CostMode_FindCheckPoints2 = 2000;
	public static int CostMode_ForScores2 = 2500;
	public static int CostMode_CheckpointsForCombos2 = 3000;
	public static int CostMode_CheckpointsForOneCombo2 = 3500;

	// Магазин: трюки 1-2 прыжок, 3-4 слайд; ботинки и одежда 1-3
	public static int[] ShopTricksJump = { 300, 600 };
	public static int[] ShopTricksSlide = { 300, 600 };
	public static int[] ShopBoots = { 500, 1000, 2000 };
	public static int[] ShopClothes = { 500, 1000, 2000 };

	// Комбо
	public static float ComboXStart = 1f;
	public static float ComboSpeedDownCoef = 0.1f;
	public static float ComboStep = 0.2f;
	public static bool ComboForCoins = true;
	public static bool ComboForScore = true;

	// Реклама и награды: NoADSTime в секундах (24 часа)
	public static int NoADSTime = 86400;
	public static int RewardMaxCountForNoADS = 10;
	public static int RewardMaxCountForCharacter = 3;

	// Дистанции уровней (уровень n - LevelDistance[n - 1])
	public static float[] LevelDistance = { 300, 350, 400, 450, 500, 550, 600, 650, 700, 750 };

	public static bool FreerunTimeMode = false;

	void Awake()
	{
		instance = this;
	}
}
