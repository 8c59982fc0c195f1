/*
 * Top-level game controller and its save format. At Start, CGameLogic wires up the screens, loads
 * saved data, starts analytics, ads and the platform game service, then shows the main menu. After
 * that it routes input to the screens registered for input and to an active tutorial, handles the
 * back key, and saves when the app loses focus, pauses or quits. Screens are addressed by index: 0
 * is the main menu, 1 the game board, 2 settings and 3 career. SavedGame gathers each section's
 * values into one key/value dictionary and stores it as "key:value;" pairs in a single PlayerPrefs
 * string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CGameLogic : MonoBehaviour {

	public List<CGameScreen> m_Screens;
	public CMessageBox m_MessageBox;
	public CScreenTransition m_ScreenTransition;
    public CTutorial m_Tutorial;
    public CGameCenter m_GameCenter;
    public CAdvertising m_Advertising;
    public CInAppPurchasing m_InAppPurchasing;
    /// <summary>
    /// Screens that currently receive input; this set is changed only in Update, from the two
    /// pending lists below.
    /// </summary>
    private HashSet<CGameScreen> m_ScreensToHandle = new HashSet<CGameScreen>();
	/// <summary>
	/// Pending additions and removals, filled by screen events and applied on the next Update.
	/// </summary>
	private List<CGameScreen> m_ScreensAddToHandle = new List<CGameScreen>();
	private List<CGameScreen> m_ScreensRemoveFromHandle = new List<CGameScreen>();
    private Vector3 m_InputPosition = new Vector3();
	private CGameBoard m_GameBoard;
    private bool m_Loaded = false;

    private void Start() {

        Application.targetFrameRate = 60;

        // Index 1 must hold a CGameBoard or this cast throws; other code likewise casts index 0, 2
        // and 3 to specific screen types.
        m_GameBoard = (CGameBoard)m_Screens[1];

		foreach (CGameScreen screen in m_Screens) {

			screen.StartScreen ();

			// Subscribing here, before the main menu is activated at the end of Start, means that
			// activation's events already reach these handlers.
			screen.OnActivating += HandleScreenOnActivating;
			screen.OnDeactivating += HandleScreenOnDeactivating;
            screen.OnActivated += HandleScreenOnActivated;
            screen.OnDeactivated += HandleScreenOnDeactivated;

			screen.Hide();
		}

        // LoadGameData also sets m_Advertising.FirstLaunch and Enabled, and it does so before
        // m_Advertising.Init below.
        LoadGameData();

        InitFlurry();
        m_Advertising.Init();
        m_GameCenter.Init();

        string googlePlayQuestionKey = "GooglePlayQuestion";
        // The sign-in prompt shows until the player cancels it once, which stores 1 under the key,
        // and is skipped when the game service is already initialized. OK starts authentication
        // without storing anything, so the prompt can appear again on a later launch.
        if (PlayerPrefs.GetInt(googlePlayQuestionKey, 0) == 0 && !m_GameCenter.IsInitialized())
        {
            Action okAction = () =>
            {
                m_GameCenter.Authenticate();
            };
            Action cancelAction = () =>
            {
                PlayerPrefs.SetInt(googlePlayQuestionKey, 1);
            };

            m_MessageBox.OnOkClick += okAction;
            m_MessageBox.OnCancelClick += cancelAction;
            m_MessageBox.Show(Texts.GOOGLE_PLAY.Title, Texts.GOOGLE_PLAY.Text);
        }

        // The save callbacks for focus loss and pause check this flag, so nothing is written
        // before the loaded data has been applied.
        m_Loaded = true;

		// Activating the main menu raises its activating event, which deactivates every other
		// screen and queues the menu for input.
		m_Screens [0].Activate ();
    }

    #region Flurry

    private const string FLURRY_KEY = "YOUR_FLURRY_API_KEY";

    /// <summary>
    /// Starts the analytics session and records the launch as an untimed event.
    /// </summary>
    void InitFlurry()
    {
        FlurryAndroid.onStartSession(FLURRY_KEY, false, false, false);
        LogEvent("App started", false);
    }

    public void LogEvent(string eventName, bool isTimed)
    {
        FlurryAndroid.logEvent(eventName, isTimed);
    }

    #endregion

    private void HandleScreenOnDeactivated(object sender, EventArgs e)
    {
        CGameScreen screen = (CGameScreen)sender;
        // Removal is only queued here; Update drops the screen from the input set on the next
        // frame.
        m_ScreensRemoveFromHandle.Add(screen);
    }

    private void HandleScreenOnActivated(object sender, EventArgs e)
    {
    }

    private void HandleScreenOnDeactivating(object sender, EventArgs e)
	{
        CGameScreen screen = (CGameScreen)sender;
        // A deactivating screen is queued for input too; it leaves the set only after its
        // deactivated event has fired.
        m_ScreensAddToHandle.Add(screen);
    }

    private void HandleScreenOnActivating(object sender, EventArgs e)
	{
        CGameScreen screenActivated = (CGameScreen)sender;

		// Only one screen is active at a time, because activating one calls Deactivate on all the
		// others.
		foreach (CGameScreen screen in m_Screens)
        {
			if (screen != screenActivated)
            {
				screen.Deactivate();
            }
		}
		m_ScreensAddToHandle.Add (screenActivated);
	}

    private void Update()
    {
		// Pending changes are applied here, outside the input loops, because changing a HashSet
		// while a foreach walks it throws. Additions run before removals, so a screen queued for
		// both in the same frame ends up removed.
		foreach(CGameScreen screen in m_ScreensAddToHandle) {
			if(!m_ScreensToHandle.Contains(screen)) {
				m_ScreensToHandle.Add(screen);
			}
		}
		foreach(CGameScreen screen in m_ScreensRemoveFromHandle) {
			if(m_ScreensToHandle.Contains(screen)) {
				m_ScreensToHandle.Remove(screen);
			}
		}
		m_ScreensAddToHandle.Clear ();
		m_ScreensRemoveFromHandle.Clear ();

        HandleBackButton();
    }

    private void HandleBackButton()
    {
        // The back key does nothing while any of the four menu/board transition animators is
        // running.
        if (Input.GetKeyDown(KeyCode.Escape) && !IsGameBoardMainMenuAnimationRunning())
        {
            if (m_Screens[0].GetState() == CGameScreen.EGameScreenState.ACTIVATED)
            {
                // On the main menu, back asks for confirmation, and OK quits the application.
                m_MessageBox.OnOkClick += Application.Quit;
                m_MessageBox.Show(Texts.EXIT_GAME.Title, Texts.EXIT_GAME.Text);
            }
            else
            {
                if (m_GameBoard.GetState() == CGameScreen.EGameScreenState.ACTIVATED)
                {
                    // On the game board, back skips a running tutorial step if there is one, and
                    // otherwise returns to the main menu.
                    if (m_Tutorial.IsActive())
                    {
                        m_Tutorial.SkipCurrentStep();
                    }
                    else
                    {
                        m_GameBoard.GoToMainMenu();
                    }
                }
                else
                {
                    // From any other screen, such as settings or career, back goes straight to the
                    // main menu.
                    m_Screens[0].Activate();
                }
            }
        }
    }

    private bool IsGameBoardMainMenuAnimationRunning()
    {
        // Index 0 must be a CGameScreenMainMenu; both it and the game board own a pair of
        // animators, one for showing the board and one for showing the menu.
        CGameScreenMainMenu screen = (CGameScreenMainMenu)m_Screens[0];

        return 
            screen.m_ShowGameBoardAnimator.IsRunning() || 
            screen.m_ShowMainMenuAnimator.IsRunning() || 
            m_GameBoard.m_ShowMainMenuAnimator.IsRunning() || 
            m_GameBoard.m_ShowGameBoardAnimator.IsRunning();
    }

    #region Input handling

    public void OnInputMoving(int index, Vector3 position)
    {
        // Kept for GetInputPosition; only move events update it.
        m_InputPosition = position;
        // Each input method forwards first to every screen in the input set, then to the tutorial
        // only while it is active.
        foreach(CGameScreen screen in m_ScreensToHandle) {
			screen.HandleInputMoving(index, position);
		}
        if (m_Tutorial.IsActive())
        {
            m_Tutorial.HandleInputMoving(index, position);
        }
    }

    public void OnInputShortSelect(Vector3 position) {
        foreach(CGameScreen screen in m_ScreensToHandle) {
			screen.HandleInputShortSelect(position);
		}
        if (m_Tutorial.IsActive())
        {
            m_Tutorial.HandleInputShortSelect(position);
        }
    }

    public void OnInputLongSelect(Vector3 position) {
        foreach(CGameScreen screen in m_ScreensToHandle) {
			screen.HandleInputLongSelect(position);
		}
        if (m_Tutorial.IsActive())
        {
            m_Tutorial.HandleInputLongSelect(position);
        }
    }

    public void OnInputReleased(Vector3 position)
    {
        foreach (CGameScreen screen in m_ScreensToHandle)
        {
            screen.HandleInputReleased(position);
        }
        if (m_Tutorial.IsActive())
        {
            m_Tutorial.HandleInputReleased(position);
        }
    }

    /// <summary>
    /// Swipes go to screens only; the tutorial never receives them.
    /// </summary>
    public void OnInputSwipe(Vector3 position, Vector3 direction)
    {
        foreach (CGameScreen screen in m_ScreensToHandle)
        {
            screen.HandleInputSwipe(position, direction);
        }
    }

    public Vector3 GetInputPosition()
    {
        return m_InputPosition;
    }

    #endregion

    public CGameBoard GetGameBoard()
    {
        return m_GameBoard;
    }

    #region Save / load game

    void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus or pausing saves only after Start has finished loading; quitting saves
        // unconditionally.
        if (!focusStatus && m_Loaded)
        {
            SaveGameData();
        }
    }

    void OnApplicationQuit()
    {
        SaveGameData();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && m_Loaded)
        {
            SaveGameData();
        }
    }

    private void LoadGameData()
    {
        SavedGame savedGame = new SavedGame();
        bool isLoaded = false;

        // init first DateTime
        DateTime firstLaunch;
        // The first-launch time is stored as DateTime ticks in a string. It is written once, on
        // the first run, and later runs read it back.
        if (PlayerPrefs.HasKey("FirstLaunch"))
        {
            firstLaunch = new DateTime(Int64.Parse(PlayerPrefs.GetString("FirstLaunch")));
        }
        else
        {
            firstLaunch = DateTime.Now;
            PlayerPrefs.SetString("FirstLaunch", firstLaunch.Ticks.ToString());
        }
        m_Advertising.FirstLaunch = firstLaunch;
        m_Advertising.Enabled = true;

        // load save game
        if (!isLoaded && PlayerPrefs.HasKey("SaveGame"))
        {
            // Parsing throws if the stored string is malformed or lacks any key a section reads.
            // Without a save, none of the screen, audio, tutorial or board loads runs.
            savedGame.Load(PlayerPrefs.GetString("SaveGame"));
            isLoaded = true;
        }

        // update game
        if (isLoaded)
        {
            LoadGameData(savedGame);
        }
    }

    private void LoadGameData(SavedGame savedGame)
    {
        ((CGameScreenSettings)m_Screens[2]).Load(savedGame.Settings);
        ((CGameScreenCareer)m_Screens[3]).Load(savedGame.Career);
        // Audio, tutorial and board settings all read from the same settings section as the
        // settings screen.
        CAudioManager.Instance.Load(savedGame.Settings);
        m_Tutorial.Load(savedGame.Settings);

        // game data
        if (savedGame.GameData.GameBoardState == EGameBoardState.IN_GAME)
        {
            // game board load from from savedGame
            m_GameBoard.Load(savedGame.GameData);
        }

        // The board reads settings on every load, while its game state is restored only when the
        // save was taken mid-game.
        m_GameBoard.Load(savedGame.Settings);
    }

    private void SaveGameData()
    {
        CGameScreenSettings settingsScreen = (CGameScreenSettings)m_Screens[2];
        // With the no-save box checked, the stored save is deleted and nothing is written, so the
        // next launch finds no save.
        if (settingsScreen.m_NoSaveButton.IsChecked)
        {
            PlayerPrefs.DeleteKey("SaveGame");
            return;
        }

        SavedGame savedGame = new SavedGame();

        // The settings screen fills the settings section first; the board, audio and tutorial add
        // their values to the same section afterwards.
        settingsScreen.Save(savedGame.Settings);

        // career
        ((CGameScreenCareer)m_Screens[3]).Save(savedGame.Career);

        // game board save to savedGame
        m_GameBoard.Save(savedGame.GameData);

        // The board writes into both the game-data section and the settings section.
        m_GameBoard.Save(savedGame.Settings);

        CAudioManager.Instance.Save(savedGame.Settings);

        // tutorial
        m_Tutorial.Save(savedGame.Settings);

        // save saved game
        PlayerPrefs.SetString("SaveGame", savedGame.Save());
    }

    #endregion
} // class CGameLogic

/// <summary>
/// Holds the three saved sections and converts them to and from text. All sections share one
/// dictionary, so their keys must not collide. That is why game data's difficulty
/// ("GameDifficultyPlay") and career's score ("CareerScore") use keys different from settings'
/// "GameDifficulty" and game data's "Score".
/// </summary>
public class SavedGame
{
    private const string KVP_SEPARATOR = ":";
    private const string DATA_SEPARATOR = ";";

    public SavedGame()
    {
        GameData = new SavedGameData();
        Career = new SavedCareer();
        Settings = new SavedGameSettings();
    }

    public void Load(string savedGameString)
    {
        Dictionary<string, string> savedDict = new Dictionary<string, string>();
        // Entries are split on ';' with empties dropped, so the trailing ';' that Save writes adds
        // nothing. Each entry is then split on ':' into key and value.
        string[] keyValuePairsStrings = savedGameString.Split(new string[] { DATA_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string kvpString in keyValuePairsStrings)
        {
            string[] keyValuePairs = kvpString.Split(new string[] { KVP_SEPARATOR }, StringSplitOptions.None);
            // An entry without ':' throws an index error, a repeated key throws from Add, and any
            // text after a second ':' is dropped.
            savedDict.Add(keyValuePairs[0], keyValuePairs[1]);
        }

        // Each section then looks up its own keys; a missing key throws KeyNotFoundException.
        GameData.Load(savedDict);
        Career.Load(savedDict);
        Settings.Load(savedDict);
    }

    public string Save()
    {
        Dictionary<string, string> savedDict = new Dictionary<string, string>();
        GameData.Save(savedDict);
        Career.Save(savedDict);
        Settings.Save(savedDict);

        string savedGameString = string.Empty;
        // Every pair ends with ';'. For example, Score 120 and ActiveRow 3 give
        // "Score:120;ActiveRow:3;", in the dictionary's enumeration order.
        foreach (KeyValuePair<string, string> kvp in savedDict)
        {
            savedGameString += kvp.Key + KVP_SEPARATOR + kvp.Value + DATA_SEPARATOR;
        }
        return savedGameString;
    }

    public SavedGameData GameData { get; private set; }
    public SavedCareer Career { get; private set; }
    public SavedGameSettings Settings { get; private set; }

    /// <summary>
    /// Each section writes its values into the shared dictionary and reads them back from it.
    /// </summary>
    public interface ISavedData
    {
        void Load(Dictionary<string, string> savedDict);
        void Save(Dictionary<string, string> savedDict);
    }

    public class SavedGameData : ISavedData
    {
        private const string HIDDEN_KEY = "Hidden";
        /// <summary>
        /// Row keys take the row index as a suffix, PinchRow0 to PinchRow9.
        /// </summary>
        private const string PINCH_ROW_KEY = "PinchRow";
        private const string GAME_TYPE_KEY = "GameType";
        private const string GAME_DIFFICULTY_KEY = "GameDifficultyPlay";
        private const string GAME_TIME_KEY = "GameTime";
        private const string ROUND_TIME_KEY = "RoundTime";
        private const string SCORE_KEY = "Score";
        private const string ACTIVE_ROW_KEY = "ActiveRow";
        private const string GAME_BOARD_STATE_KEY = "GameBoardState";

        public EPinchColor?[] Hidden;
        public EPinchColor?[][] PinchGrid;
        public EGameType GameType;
        public EGameDifficulty GameDifficulty;
        public int GameTime;
        public int RoundTime;
        public int Score;
        public int ActiveRow;
        public EGameBoardState GameBoardState;

        public SavedGameData()
        {
            // Ten rows; Load reads exactly PinchRow0 to PinchRow9, and Save writes one key per row
            // of this array.
            PinchGrid = new EPinchColor?[10][];
        }

        public void Load(Dictionary<string, string> savedDict)
        {
            string hiddenValues = savedDict[HIDDEN_KEY];
            Hidden = GetPinchColors(hiddenValues);

            for (int r = 0; r < 10; r++)
            {
                string pinchValues = savedDict[PINCH_ROW_KEY + r];
                PinchGrid[r] = GetPinchColors(pinchValues);
            }

            // Enums are stored as their integer values.
            GameType = (EGameType)Int32.Parse(savedDict[GAME_TYPE_KEY]);
            GameDifficulty = (EGameDifficulty)Int32.Parse(savedDict[GAME_DIFFICULTY_KEY]);
            GameTime = Int32.Parse(savedDict[GAME_TIME_KEY]);
            RoundTime = Int32.Parse(savedDict[ROUND_TIME_KEY]);
            Score = Int32.Parse(savedDict[SCORE_KEY]);
            ActiveRow = Int32.Parse(savedDict[ACTIVE_ROW_KEY]);
            GameBoardState = (EGameBoardState)Int32.Parse(savedDict[GAME_BOARD_STATE_KEY]);
        }

        public void Save(Dictionary<string, string> savedDict)
        {
            string hiddenValues = GetPinchColorValues(Hidden);
            savedDict[HIDDEN_KEY] = hiddenValues;

            for (int r = 0; r < PinchGrid.Length; r++)
            {
                string pinchValues = GetPinchColorValues(PinchGrid[r]);
                savedDict[PINCH_ROW_KEY + r] = pinchValues;
            }

            savedDict[GAME_TYPE_KEY] = ((int)GameType).ToString();
            savedDict[GAME_DIFFICULTY_KEY] = ((int)GameDifficulty).ToString();
            savedDict[GAME_TIME_KEY] = GameTime.ToString();
            savedDict[ROUND_TIME_KEY] = RoundTime.ToString();
            savedDict[SCORE_KEY] = Score.ToString();
            savedDict[ACTIVE_ROW_KEY] = ActiveRow.ToString();
            savedDict[GAME_BOARD_STATE_KEY] = ((int)GameBoardState).ToString();
        }

        /// <summary>
        /// Joins the colors as integers separated by commas and leaves an empty slot for each null,
        /// so positions survive: [2, null, 0] gives "2,,0". A null array gives an empty string.
        /// </summary>
        private static string GetPinchColorValues(EPinchColor?[] pinchColorArray)
        {
            string pinchColorValues = string.Empty;
            if (pinchColorArray != null)
            {
                for (int p = 0; p < pinchColorArray.Length; p++)
                {
                    EPinchColor? pinchColor = pinchColorArray[p];
                    pinchColorValues += pinchColor.HasValue ? ((int)pinchColor.Value).ToString() : string.Empty;
                    if (p < pinchColorArray.Length - 1)
                    {
                        pinchColorValues += ",";
                    }
                }
            }
            return pinchColorValues;
        }
        private static EPinchColor?[] GetPinchColors(string pinchColorValues)
        {
            // Splitting without removing empties keeps each null slot, so "2,,0" reads back as [2,
            // null, 0], and an empty string becomes a single null slot.
            string[] pinchColorValuesArray = pinchColorValues.Split(new string[] { "," }, StringSplitOptions.None);
            EPinchColor?[] pinchArray = new EPinchColor?[pinchColorValuesArray.Length];
            for (int p = 0; p < pinchArray.Length; p++)
            {
                string pinchColor = pinchColorValuesArray[p];
                pinchArray[p] = string.IsNullOrEmpty(pinchColor) ? null : (EPinchColor?)Int32.Parse(pinchColor);
            }
            return pinchArray;
        }
    } // class SavedGameData

    public class SavedCareer : ISavedData
    {
        private const string CURRENT_PLAYING_LEVEL_KEY = "CurrentPlayingLevel";
        private const string COMPLETED_LEVELS_KEY = "CompleteLevels";
        private const string SCORE_KEY = "CareerScore";

        public int? CurrentPlayingLevel;
        public int[] CompletedLevels;
        public int Score;

        public SavedCareer()
        {

        }
        public void Load(Dictionary<string, string> savedDict)
        {
            string levelIndexValue = savedDict[CURRENT_PLAYING_LEVEL_KEY];
            // An empty value means no level is in progress; Save writes an empty string when the
            // level is null.
            CurrentPlayingLevel = levelIndexValue.Length > 0 ? (int?)Int32.Parse(levelIndexValue) : null;

            string completedValues = savedDict[COMPLETED_LEVELS_KEY];
            // Empty entries are dropped, so an empty string yields an empty array of completed
            // levels.
            string[] completedValuesArray = completedValues.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
            CompletedLevels = new int[completedValuesArray.Length];
            for (int l = 0; l < CompletedLevels.Length; l++)
            {
                CompletedLevels[l] = Int32.Parse(completedValuesArray[l]);
            }
            
            Score = Int32.Parse(savedDict[SCORE_KEY]);
        }

        public void Save(Dictionary<string, string> savedDict)
        {
            savedDict[CURRENT_PLAYING_LEVEL_KEY] = CurrentPlayingLevel.HasValue ? CurrentPlayingLevel.ToString() : string.Empty;

            string completedValues = string.Empty;
            // Level indices are joined with commas and no trailing comma, e.g. [0, 2, 5] gives
            // "0,2,5".
            foreach (int levelIndex in CompletedLevels)
            {
                if (completedValues.Length > 0)
                {
                    completedValues += ",";
                }
                completedValues += levelIndex.ToString();
            }
            savedDict[COMPLETED_LEVELS_KEY] = completedValues;

            savedDict[SCORE_KEY] = Score.ToString();
        }
    }

    public class SavedGameSettings : ISavedData
    {
        private const string MUSIC_VOLUME_KEY = "MusicVolume";
        private const string SFX_VOLUME_KEY = "SfxVolume";
        private const string GAME_DIFFICULTY_KEY = "GameDifficulty";
        private const string TOP_SCORES_KEY = "TopScores";
        private const string TUTORIAL_GAME_ENABLED = "TutorialGameEnabled";
        private const string TUTORIAL_CAREER_ENABLED = "TutorialCareerEnabled";
        private const string WIN_GAMES = "WinGames";
        private const string WIN_GAMES_IN_A_ROW = "WinGamesInARow";

        public float MusicVolume;
        public float SfxVolume;
        public EGameDifficulty GameDifficulty;
        public Dictionary<EGameDifficulty, List<CGameScore>> TopScores;
        public bool TutorialGameEnabled;
        public bool TutorialCareerEnabled;
        public int WinGames;
        public int WinGamesInARow;

        public SavedGameSettings()
        {
        }

        public void Load(Dictionary<string, string> savedDict)
        {
            string musicVolumeValue = savedDict[MUSIC_VOLUME_KEY];
            int musicVolume = Int32.Parse(musicVolumeValue);
            // Volumes are stored as whole percentages: Save rounds 0.756 to 76, which loads back
            // as 0.76.
            MusicVolume = (float)musicVolume / 100;

            string sfxVolumeValue = savedDict[SFX_VOLUME_KEY];
            int sfxVolume = Int32.Parse(sfxVolumeValue);
            SfxVolume = (float)sfxVolume / 100;

            GameDifficulty = (EGameDifficulty)Int32.Parse(savedDict[GAME_DIFFICULTY_KEY]);

            TopScores = GetScores(savedDict[TOP_SCORES_KEY]);

            // Boolean.Parse accepts the "True"/"False" text that bool.ToString writes in Save.
            TutorialGameEnabled = Boolean.Parse(savedDict[TUTORIAL_GAME_ENABLED]);
            TutorialCareerEnabled = Boolean.Parse(savedDict[TUTORIAL_CAREER_ENABLED]);

            WinGames = Int32.Parse(savedDict[WIN_GAMES]);
            WinGamesInARow = Int32.Parse(savedDict[WIN_GAMES_IN_A_ROW]);
        }

        public void Save(Dictionary<string, string> savedDict)
        {
            {
                int musicVolume = Mathf.RoundToInt(MusicVolume * 100);
                savedDict[MUSIC_VOLUME_KEY] = musicVolume.ToString();
            }
            {
                int sfxVolume = Mathf.RoundToInt(SfxVolume * 100);
                savedDict[SFX_VOLUME_KEY] = sfxVolume.ToString();
            }
            savedDict[GAME_DIFFICULTY_KEY] = ((int)GameDifficulty).ToString();

            savedDict[TOP_SCORES_KEY] = GetScoresString(TopScores);

            savedDict[TUTORIAL_GAME_ENABLED] = TutorialGameEnabled.ToString();
            savedDict[TUTORIAL_CAREER_ENABLED] = TutorialCareerEnabled.ToString();

            savedDict[WIN_GAMES] = WinGames.ToString();
            savedDict[WIN_GAMES_IN_A_ROW] = WinGamesInARow.ToString();
        }

        /// <summary>
        /// Flattens every list into comma-separated triples of difficulty as an integer, score, and
        /// date ticks. Two saved scores therefore produce six values, with no trailing comma.
        /// </summary>
        private string GetScoresString(Dictionary<EGameDifficulty, List<CGameScore>> topScores)
        {
            string scores = string.Empty;
            foreach (KeyValuePair<EGameDifficulty, List<CGameScore>> kvp in topScores)
            {
                foreach (CGameScore topScore in kvp.Value)
                {
                    if (scores.Length > 0)
                    {
                        scores += ",";
                    }
                    scores += ((int)kvp.Key).ToString() + "," + topScore.m_Score.ToString() + "," + topScore.m_DateTime.Ticks.ToString();
                }
            }
            return scores;
        }

        private Dictionary<EGameDifficulty, List<CGameScore>> GetScores(string stringValue)
        {
            // Easy, Medium and Hard start with empty lists, so lookups for them succeed even when
            // no scores are saved. A stored difficulty outside these three throws at the indexer
            // below.
            Dictionary<EGameDifficulty, List<CGameScore>> scores = new Dictionary<EGameDifficulty, List<CGameScore>>()
            {
                { EGameDifficulty.Easy, new List<CGameScore>() },
                { EGameDifficulty.Medium, new List<CGameScore>() },
                { EGameDifficulty.Hard, new List<CGameScore>() },
            };

            string[] stringArray = stringValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Reads the values three at a time, in the order GetScoresString wrote them, and
            // appends each score to its difficulty's list.
            for (int s = 0; s < stringArray.Length; s += 3)
            {
                EGameDifficulty gameDifficulty = (EGameDifficulty)Int32.Parse(stringArray[s]);
                int score = Int32.Parse(stringArray[s + 1]);
                DateTime dateTime = new DateTime(Int64.Parse(stringArray[s + 2]));

                scores[gameDifficulty].Add(new CGameScore(score, dateTime));
            }

            return scores;
        }
    } // class SavedGameSettings
} // class SavedGame
