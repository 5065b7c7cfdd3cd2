/*
 * Tracks gameplay and menu events and unlocks achievements through the SteamAchievement component
 * on the same object. Start subscribes to active-scene changes only; each switch into the game or
 * hangar scene hooks gameplay events and finds the player animator, a switch into the menu hooks
 * menu events, and a switch into the loading scene unhooks whichever set the previous scene had.
 * Counters for jumps, slides, deaths and repeated character picks are compared with targets
 * reduced by totals stored in PlayerPrefsHelper, and session counts are added to those totals on
 * quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomeSteamAchievement : MonoBehaviour {

    private SteamAchievement MySteamAchievement;

    [Header("Achievement values:")]
    public int Achievement_JumpCount; 
    public int Achievement_SlideCount;
    public int Achievement_DeathCount;
    public int Achievement_UsableCharacterCount;

    [Header("ID")]
    public string[] AchieveID;

    private Animator m_Animator;
    private float deathVelocity;
    private int LastSceneIndex;
    /// <summary>
    /// Counts for this session only, starting at zero; SavePreferences adds them to the stored
    /// totals.
    /// </summary>
    private int JumpCount; 
    private int SlideCount;
    private int DeathCount;
    private int UsableCharacterCount;
    private int UsableCharacterIndex;

    /// <summary>
    /// Remaining amount needed this session, e.g. target 1000 with 700 stored leaves 300; a stored
    /// total at or past the target gives zero or less, so the first event unlocks.
    /// </summary>
    private int JumpCountLast; 
    private int SlideCountLast;
    private int DeathCountLast;
    private int UsableCharacterCountLast;
    private int WinModesCount = 0;
    private int WinModesCountMax = 3;

    /// <summary>
    /// Reset on every scene change, so "street_gang" needs four character unlocks within one scene
    /// visit.
    /// </summary>
    private int unlockedCharactersCount;

    /// <summary>
    /// A session jump count that is a multiple of this also unlocks "kangaroo", e.g. jump 300 or
    /// 600.
    /// </summary>
    private int jumpStep = 300;
    private int slideStep = 100;

    private int CharacterCountMax = 5;
    private int ModesCountMax = 4;

    #region Subscribes

    private void Subscribe() {
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        Debug.Log("SteamAchievement: Subscribe");
    }

    private void SubscribeGame() {
        FREERUN_GAME.FinishTutor += FREERUN_GAME_FinishTutor;
        ThirdPersonCharacter.DeadOrAlive += Dead;
        ThirdPersonCharacter.LeapOfFaith += ThirdPersonCharacter_LeapOfFaith;
        ActionEvents.PlayerAction += ActionsChecker;
        FREERUN_GAME.WinModes += CheckWinModes;
        Debug.Log("SteamAchievement: SubscribeGame");
    }

    private void SubscribeMenu() {
        ChooseFRMode.PurchaseModeCheck += ChooseFRMode_PurchaseModeCheck;
        CharacterChoose.OpenCharacter += CharacterChoose_OpenCharacter;
        MenuModeElement.UnlockMode += UnlockPioneer;
        MenuModeElement.UnlockCharacter += UnlockBestFriend;
        MenuModeElement.ChosenCharacter += FREERUN_GAME_ChosenCharacter;
        Debug.Log("SteamAchievement: SubscribeMenu");
    }

    private void UnSubscribe() {
        SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        Debug.Log("SteamAchievement: UnSubscribeGame");
    }

    private void UnSubscribeGame() {
        FREERUN_GAME.FinishTutor -= FREERUN_GAME_FinishTutor;
        ThirdPersonCharacter.DeadOrAlive -= Dead;
        ThirdPersonCharacter.LeapOfFaith -= ThirdPersonCharacter_LeapOfFaith;
        ActionEvents.PlayerAction -= ActionsChecker;
        FREERUN_GAME.WinModes -= CheckWinModes;
        Debug.Log("SteamAchievement: UnSubscribeGame");
    }

    private void UnSubscribeMenu() {
        ChooseFRMode.PurchaseModeCheck -= ChooseFRMode_PurchaseModeCheck;
        CharacterChoose.OpenCharacter -= CharacterChoose_OpenCharacter;
        MenuModeElement.UnlockMode -= UnlockPioneer;
        MenuModeElement.UnlockCharacter -= UnlockBestFriend;
        MenuModeElement.ChosenCharacter -= FREERUN_GAME_ChosenCharacter;
        Debug.Log("SteamAchievement: UnSubscribeMenu");
    }

    #endregion

    private void Awake() {

    }

    private void OnEnable() {
        

    }

    private void OnDisable() {

    }

    /// <summary>
    /// Only the scene-change hook is set here; gameplay and menu hooks wait for a scene change, so
    /// events in the scene active at Start are not tracked.
    /// </summary>
    private void Start() {
        Subscribe();
        GetSteamAchievement();
        LoadPreferences();
    }

    private void OnDestroy() {
        UnSubscribe();
    }

    /// <summary>
    /// Session counts reach the stored totals only here, when the application quits.
    /// </summary>
    private void OnApplicationQuit() {
        SavePreferences();
    }

    #region INIT

    private void GetSteamAchievement() {
        MySteamAchievement = GetComponent<SteamAchievement>();
    }

    private void InitPlayerAnimator() {
        // Uses the first entry of Bank.instance.Players when a Bank exists, else the object tagged
        // "Player"; ActionsChecker ignores any other animator and uses the DeathVelocity read
        // here.
        if (Bank.instance) {
            m_Animator = Bank.instance.PlayerAnimator;
            deathVelocity = Bank.instance.Players[0].GetComponent<ThirdPersonCharacter>().DeathVelocity;
        } else {
            m_Animator = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
            deathVelocity = m_Animator.GetComponent<ThirdPersonCharacter>().DeathVelocity;
        }
    }

    #endregion

    /// <summary>
    /// Adds this session's counts to the stored totals rather than overwriting them, so totals grow
    /// across sessions; WinModesCount is stored as is.
    /// </summary>
    private void SavePreferences() {
        PlayerPrefsHelper.SetInt("Achievement_JumpCount", PlayerPrefsHelper.GetInt("Achievement_JumpCount", 0) + JumpCount); // Сбрасывает окончательный результат
        PlayerPrefsHelper.SetInt("Achievement_SlideCount", PlayerPrefsHelper.GetInt("Achievement_SlideCount", 0) + SlideCount); // Сбрасывает окончательный результат
        PlayerPrefsHelper.SetInt("Achievement_DeathCount", PlayerPrefsHelper.GetInt("Achievement_DeathCount", 0) + DeathCount); // Сбрасывает окончательный результат

        PlayerPrefsHelper.SetInt("Achievement_UsableCharacterCount", PlayerPrefsHelper.GetInt("Achievement_UsableCharacterCount", 0) + UsableCharacterCount);
        PlayerPrefsHelper.SetInt("WinModesCount", WinModesCount);

        Debug.Log("SteamAchievement: SavePreferences");
    }

    /// <summary>
    /// Turns each target into a per-session remainder by subtracting the stored total, and restores
    /// which character index the loyalty streak follows.
    /// </summary>
    private void LoadPreferences() {
        JumpCountLast = Achievement_JumpCount - PlayerPrefsHelper.GetInt("Achievement_JumpCount", 0);
        SlideCountLast = Achievement_SlideCount - PlayerPrefsHelper.GetInt("Achievement_SlideCount", 0);
        DeathCountLast = Achievement_DeathCount - PlayerPrefsHelper.GetInt("Achievement_DeathCount", 0);

        UsableCharacterCountLast = Achievement_UsableCharacterCount - PlayerPrefsHelper.GetInt("Achievement_UsableCharacterCount", 0);
        UsableCharacterIndex = PlayerPrefsHelper.GetInt("UsableCharacterIndex", 0);

        WinModesCount = PlayerPrefsHelper.GetInt("WinModesCount", 0);
        Debug.Log("SteamAchievement: LoadPreferences");
    }

    #region Events
    
    private void SceneManager_activeSceneChanged(Scene oldScene, Scene newScene) {
        unlockedCharactersCount = 0;
        Debug.Log("SteamAchievement: SceneManager_activeSceneChanged: " + oldScene.buildIndex + " -> " + newScene.buildIndex);

        // Build indices from the build settings: the scene left behind is already unloaded.
        int sceneLoading = SceneUtility.GetBuildIndexByScenePath("loading");
        int sceneGame = SceneUtility.GetBuildIndexByScenePath("FREERUN_GAME");
        int sceneHangar = SceneUtility.GetBuildIndexByScenePath("hangar_location");
        int sceneMenu = SceneUtility.GetBuildIndexByScenePath("menu_desktop");

        // Entering any scene other than loading adds hooks for game, hangar or menu; entering
        // loading removes the hooks of the scene recorded in LastSceneIndex.
        if (newScene.buildIndex != sceneLoading) {
            if (newScene.buildIndex == sceneGame || newScene.buildIndex == sceneHangar) {
                SubscribeGame();
                InitPlayerAnimator();
            }
            else if (newScene.buildIndex == sceneMenu) {
                SubscribeMenu();
                CheckMillion();
            }
        }
        else {
            Debug.Log("SteamAchievement: Scene Loading");
            if (LastSceneIndex == sceneGame || LastSceneIndex == sceneHangar) { // Если мы грузим из игры или хангара
                UnSubscribeGame();
            }
            if (LastSceneIndex == sceneMenu) // Если мы грузим из меню
            {
                UnSubscribeMenu();
            }
        }

        // Remembered so the next switch into loading knows which event set to unhook.
        LastSceneIndex = newScene.buildIndex;
    }

    private void FREERUN_GAME_FinishTutor() {
        MySteamAchievement.UnlockAchievement("rookie");
    }

    private void UnlockPioneer() {
        MySteamAchievement.UnlockAchievement("pioneer");
    }

    private void UnlockBestFriend() {
        MySteamAchievement.UnlockAchievement("best_friend");
        unlockedCharactersCount++;
        // E.g. the fourth unlock in one scene visit brings the tally to 4 and also unlocks
        // "street_gang".
        if (unlockedCharactersCount >= 4) {
            MySteamAchievement.UnlockAchievement("street_gang");
        }
    }

    private void CheckMillion() {
        // Checked once per switch into the menu, against the PayScores balance.
        if (PlayerPrefsHelper.GetInt("PayScores", 0) >= 1000000) {
            MySteamAchievement.UnlockAchievement("millionaire");
        }
    }

    /// <summary>
    /// The gameMode argument is not read; the four stored win flags are counted, and three or more,
    /// per WinModesCountMax, unlock "champion", e.g. Win_ForScores plus two others set to 1.
    /// </summary>
    private void CheckWinModes(FREERUN_GAME.FRGameMode gameMode) {
        int winsInGames = 0;

        if(PlayerPrefsHelper.GetInt("Win_FindCheckPoints", 0) == 1) {
            winsInGames++;
        }
        if (PlayerPrefsHelper.GetInt("Win_ForScores", 0) == 1) {
            winsInGames++;
        }
        if (PlayerPrefsHelper.GetInt("Win_CheckpointsForCombos", 0) == 1) {
            winsInGames++;
        }
        if (PlayerPrefsHelper.GetInt("Win_CheckpointsForOneCombo", 0) == 1) {
            winsInGames++;
        }

        if (winsInGames >= WinModesCountMax) {
            MySteamAchievement.UnlockAchievement("champion");
        }
    }

    private void ChooseFRMode_PurchaseModeCheck() {
    }

    /// <summary>
    /// Only player deaths count, and a false dead flag is ignored; each death unlocks the first
    /// death achievement again and adds to the session count toward "cemetery_ticket".
    /// </summary>
    private void Dead(Character.Identification ident, bool dead, Transform hips) {
        if (ident != Character.Identification.Player)
            return;

        if (dead) {
            MySteamAchievement.UnlockAchievement("until_you_are_blue_in_the_face");

            DeathCount++;
            Debug.Log("DeathCount = " + DeathCount + " / DeathCountLast = " + DeathCountLast);
            if (DeathCount >= DeathCountLast) {
                MySteamAchievement.UnlockAchievement("cemetery_ticket");
            }
        }
    }

    private void ThirdPersonCharacter_LeapOfFaith() {
       MySteamAchievement.UnlockAchievement("leap_of_faith");
    }

    private void ActionsChecker(Animator animator, ActionEvents.Actions action) {
        // Actions of any animator other than the cached player one are skipped.
        if (animator.GetInstanceID() != m_Animator.GetInstanceID()) {
            return;
        }

        if (action == ActionEvents.Actions.JumpDown) {
            Debug.Log("SteamAchievement: SpeedY = " + animator.GetFloat("SpeedY"));
            // Unlocks when the landing speed is past 80% of the death threshold, e.g. death
            // velocity 20 means SpeedY below -16.
            if (animator.GetFloat("SpeedY") < -(deathVelocity - deathVelocity * 0.2f)) {
                MySteamAchievement.UnlockAchievement("almost_died");
            }
        }

        // Four jump actions count as jumps. "kangaroo" unlocks on every multiple of jumpStep in
        // the session and whenever the session count reaches the remainder; e.g. remainder 300,
        // jump 300 unlocks.
        if (action == ActionEvents.Actions.JumpOnTheSpot || action == ActionEvents.Actions.Dive
            || action == ActionEvents.Actions.JumpTrick0 || action == ActionEvents.Actions.JumpTrick1) {
            JumpCount++;
            if (JumpCount % jumpStep == 0) {
                MySteamAchievement.UnlockAchievement("kangaroo");
            }

            if (JumpCount >= JumpCountLast) {
                MySteamAchievement.UnlockAchievement("kangaroo");
            }
            Debug.Log("JumpCount: " + JumpCount + " / JumpCountLast: " + JumpCountLast);
            Debug.Log("SteamAchievement: + Jump");
        }
        // Slides follow the same two rules with slideStep 100 and the slide remainder.
        if (action == ActionEvents.Actions.Slide) {
            SlideCount++;
            if (SlideCount % slideStep == 0) {
                MySteamAchievement.UnlockAchievement("torn_pants");
            }

            if (SlideCount >= SlideCountLast) {
                MySteamAchievement.UnlockAchievement("torn_pants");
            }
            Debug.Log("SlideCount: " + SlideCount + " / SlideCountLast: " + SlideCountLast);
            Debug.Log("SteamAchievement: + Slide");
        }
    }

    /// <summary>
    /// Picking the same character index as last time extends the loyalty streak; e.g. remainder 5
    /// means the fifth repeat pick this session unlocks "loyalty". A different index starts a new
    /// streak.
    /// </summary>
    private void FREERUN_GAME_ChosenCharacter(int characterIndex) {
        if (characterIndex == UsableCharacterIndex) {
            UsableCharacterCount++;
            if (UsableCharacterCount >= UsableCharacterCountLast) {
                MySteamAchievement.UnlockAchievement("loyalty");
            }
        } else {
            ResetAchieve(characterIndex);
        }
        Debug.Log("UsableCharacterCount: " + UsableCharacterCount + " / UsableCharacterCountLast: " + UsableCharacterCountLast);
    }

    /// <summary>
    /// Restarts the streak for newIndex: the full target becomes the remainder, the index is
    /// stored, and this pick counts as the first.
    /// </summary>
    private void ResetAchieve(int newIndex) {
        UsableCharacterCountLast = Achievement_UsableCharacterCount;
        UsableCharacterIndex = newIndex;
        PlayerPrefsHelper.SetInt("UsableCharacterIndex", newIndex);

        UsableCharacterCount = 1;//save default
        // Stored total starts at 0 for the new pick, and SavePreferences later adds the session
        // count, this pick included, on top of it.
        PlayerPrefsHelper.SetInt("Achievement_UsableCharacterCount", 0);
    }

    private void CharacterChoose_OpenCharacter() {
    }

    #endregion
}
