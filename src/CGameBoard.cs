/*
 * Runs one code-guessing game on the board screen. The player drags coloured pinches from a
 * supply, or between slots, into the active row of the grid; the evaluate button compares that row
 * with the hidden row, lights its score bulbs and then ends the game or moves on to the next row.
 * m_GameState carries the game through None, Play, Pause and End, and the evaluate button, the
 * drag handlers and the timer all check it. The score counts the rows still unused plus, on a win,
 * a bonus for each second under TIME_BONUS_SECONDS; top scores, win counts and the game in
 * progress pass through the Save and Load pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CGameBoard : CGameScreen
{
    private const int MAX_TOP_SCORES = 10;
    private const int TIME_BONUS_SECONDS = 300;

    /// <summary>
    /// Each per-difficulty table has three entries indexed by the difficulty's integer value, so
    /// that value must be 0, 1 or 2; only index 2 allows a colour to repeat.
    /// </summary>
    private static readonly int[] m_ColorCounts = new int[] { 6, 7, 8 };
    private static readonly bool[] m_AllowDoubles = new bool[] { false, false, true };
    private static readonly int[] m_RowScores = new int[] { 20000, 25000, 30000 };
    private static readonly int[] m_SecondScores = new int[] { 200, 250, 300 };

    public CPinchGrid m_PinchGrid;
    public CPinchHidden m_PinchHidden;
    public CPinch[] m_SupplyPinches;
    public CPinch m_DragPinch;
    public CGuiButton m_EvaluateButton;
    public CScoreTime m_ScoreTime;
    public CGameEnd m_GameEnd;

    public CAnimator m_ShowMainMenuAnimator;
    public CAnimator m_ShowGameBoardAnimator;

    public GameObject m_Ball;
    public GameObject m_RotorLeft;
    public GameObject m_RotorRight;

    /// <summary>
    /// Each difficulty keeps its own best-score list, which AddTopScore holds to at most
    /// MAX_TOP_SCORES entries.
    /// </summary>
    public Dictionary<EGameDifficulty, List<CGameScore>> m_TopScores = new Dictionary<EGameDifficulty, List<CGameScore>>()
    {
        { EGameDifficulty.Easy, new List<CGameScore>() },
        { EGameDifficulty.Medium, new List<CGameScore>() },
        { EGameDifficulty.Hard, new List<CGameScore>() },
    };

    public event Action<EGameType> OnGameStarted;
    public event Action<bool, int, int> OnGameFinished;

    private EGameState m_GameState = EGameState.None;
    private EGameType m_GameType = EGameType.Normal;
    private EGameDifficulty m_Difficulty = EGameDifficulty.Easy;
    private float m_GameTime;
    private float m_RoundTime;
    private int m_WinGames;
    private int m_WinGamesInARow;
    /// <summary>
    /// Set to true by StartDrag and not reset by any method here; read through WasPinchTouched.
    /// </summary>
    private bool m_WasPinchTouched;
    /// <summary>
    /// The slot a drag began from, or null when the pinch came from the supply.
    /// </summary>
    private CPinchSlot m_DragSlot;

    protected override void StartInternal()
    {
        for (int i = 0; i < m_SupplyPinches.Length; i++)
        {
            // Supply pinch i gets colour value i, so the supply order follows the colour
            // enumeration.
            m_SupplyPinches[i].SetColor((EPinchColor)i);
            m_SupplyPinches[i].GetComponent<CInputHandleElement>().OnSelected += HandleSupplyPinchSelected;
        }

        foreach (CGridRow row in m_PinchGrid.m_Rows)
        {
            foreach (CPinchSlot slot in row.m_AllSlots)
            {
                slot.GetComponent<CInputHandleElement>().OnSelected += HandleSlotSelected;
            }
        }

        m_EvaluateButton.OnClick += HandleEvaluateButtonClick;
        m_EvaluateButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;

        m_ShowMainMenuAnimator.OnAnimationCompleted += HandleShowMainMenuAnimationCompleted;
        m_GameLogic.m_Tutorial.OnTutorialFinished += HandleTutorialFinished;

        // Rows and supply are set up for the starting difficulty before any game exists.
        InitRows(m_Difficulty);
    }

    #region Game

    public void StartNewGame(EGameDifficulty gameDifficulty, EGameType gameType)
    {
        // Starting over while a game is in Play or Pause breaks the winning streak, just as
        // quitting does.
        if (m_GameState == EGameState.Play || m_GameState == EGameState.Pause)
        {
            m_WinGamesInARow = 0;
        }

        PrepareGame(gameDifficulty, gameType);

        // Generate runs after PrepareGame, whose InitRows re-initialises the hidden row; the
        // difficulty index picks the colour count and whether doubles are allowed.
        m_PinchHidden.Generate(m_ColorCounts[(int)gameDifficulty], m_AllowDoubles[(int)gameDifficulty]);
        m_GameTime = 0f;
        m_RoundTime = 0f;
        m_ScoreTime.SetTime(0);
        // The opening score is GetMovesScore for whatever active row the grid holds after Init.
        m_ScoreTime.SetScore(GetMovesScore(), true);

        m_GameState = EGameState.Play;
        UpdateEvaluateButton();

        if (OnGameStarted != null)
        {
            OnGameStarted(gameType);
        }
    }

    public void QuitGame()
    {
        // Only a game in progress can be quit; quitting reports a loss with the elapsed seconds
        // and a score of 0.
        if (m_GameState != EGameState.Play && m_GameState != EGameState.Pause)
        {
            return;
        }

        m_GameState = EGameState.None;
        m_WinGamesInARow = 0;
        UpdateEvaluateButton();

        if (OnGameFinished != null)
        {
            OnGameFinished(false, GetGameTime(), 0);
        }
    }

    public EGameType GetGameType()
    {
        return m_GameType;
    }

    public EGameState GetGameState()
    {
        return m_GameState;
    }

    public EGameDifficulty GetDifficulty()
    {
        return m_Difficulty;
    }

    public int GetWinGames()
    {
        return m_WinGames;
    }

    public bool WasPinchTouched()
    {
        return m_WasPinchTouched;
    }

    private void PrepareGame(EGameDifficulty gameDifficulty, EGameType gameType)
    {
        m_Difficulty = gameDifficulty;
        m_GameType = gameType;

        m_GameEnd.Clear();
        InitRows(gameDifficulty);

        // The settings screen is taken from index 2 of m_Screens; when its cheat checkbox is
        // checked the sheet over the hidden row is switched off, leaving the code visible.
        CGameScreenSettings settings = (CGameScreenSettings)m_GameLogic.m_Screens[2];
        m_PinchHidden.m_Sheet.SetActive(!settings.m_CheatButton.IsChecked);
    }

    private void InitRows(EGameDifficulty gameDifficulty)
    {
        m_PinchGrid.Init(gameDifficulty);
        m_PinchHidden.Init(gameDifficulty);

        for (int i = 0; i < m_SupplyPinches.Length; i++)
        {
            // Supplies beyond the difficulty's colour count are hidden: with 7 colours, supplies 0
            // to 6 show and the rest are inactive.
            m_SupplyPinches[i].gameObject.SetActive(i < m_ColorCounts[(int)gameDifficulty]);
        }

        // Any drag in flight is dropped because the rows it pointed into have just been reset.
        CancelDrag();
    }

    private int GetGameTime()
    {
        return (int)m_GameTime;
    }

    private int GetMovesScore()
    {
        // Scores the rows not yet used, the active one included: with 8 rows, active row 3 and a
        // row score of 25000 it is (8 − 3) × 25000 = 125000, so each evaluated row costs one row
        // score.
        return (m_PinchGrid.m_Rows.Length - m_PinchGrid.m_ActiveRow) * m_RowScores[(int)m_Difficulty];
    }

    private bool CanEvaluate()
    {
        CGridRow row = m_PinchGrid.GetActiveRow();
        // Evaluation needs a running game and a full active row; a row with a repeated colour is
        // refused unless the difficulty allows doubles.
        return m_GameState == EGameState.Play && row.IsFull() && (m_AllowDoubles[(int)m_Difficulty] || !row.HasDoubles());
    }

    private void UpdateEvaluateButton()
    {
        m_EvaluateButton.SetEnabled(CanEvaluate());
    }

    private void HandleEvaluateButtonClick()
    {
        // The button is only refreshed by UpdateEvaluateButton, so the rule is checked again when
        // a click arrives.
        if (!CanEvaluate())
        {
            return;
        }

        CGridRow row = m_PinchGrid.GetActiveRow();
        CTurnResult turnResult = row.Compare(m_PinchHidden);
        row.m_RowScore.Show(turnResult, false);
        CAudioManager.Instance.m_Level_RowEvaluation.Play();

        if (m_PinchGrid.m_ActiveRow == 0)
        {
            // First-row achievements read m_RoundTime before it is reset for the next row.
            m_GameLogic.m_GameCenter.CheckFirstRowAchievements((int)m_RoundTime, m_Difficulty);
        }
        m_RoundTime = 0f;

        // A white count equal to the number of slots wins; failing that, the last row loses, and
        // otherwise play moves to the next row with the score lowered by one row score.
        if (turnResult.m_WhiteCount == row.m_PinchSlots.Length)
        {
            FinishGame(true);
        }
        else if (m_PinchGrid.m_ActiveRow == m_PinchGrid.m_Rows.Length - 1)
        {
            FinishGame(false);
        }
        else
        {
            m_PinchGrid.m_ActiveRow++;
            m_ScoreTime.SetScore(GetMovesScore(), false);
        }

        UpdateEvaluateButton();
    }

    private void FinishGame(bool isVictory)
    {
        m_GameState = EGameState.End;
        // The sheet comes off at every end, won or lost, so the hidden row is shown.
        m_PinchHidden.m_Sheet.SetActive(false);

        int gameTime = GetGameTime();
        int score = 0;
        bool newMaxScore = false;

        if (isVictory)
        {
            int movesScore = GetMovesScore();
            m_ScoreTime.SetScore(movesScore, true);
            // At index 1, after 100 s with a moves score of 125000, this gives 125000 + (300 −
            // 100) × 250 = 175000; from 300 s on the time bonus is 0.
            score = movesScore + Math.Max(0, TIME_BONUS_SECONDS - gameTime) * m_SecondScores[(int)m_Difficulty];

            m_WinGames++;
            m_WinGamesInARow++;

            if (m_GameType == EGameType.Normal)
            {
                // Only Normal games enter the top-score list, while every win is passed to
                // SaveScore.
                newMaxScore = AddTopScore(score);
            }

            // ActiveRow + 1 is the number of rows used, since the winning row is not advanced
            // past.
            m_GameLogic.m_GameCenter.CheckGameEndAchievements(score, gameTime, m_WinGames, m_WinGamesInARow, m_PinchGrid.m_ActiveRow + 1, m_Difficulty);
            m_GameLogic.m_GameCenter.SaveScore(m_GameType, score);
            CAudioManager.Instance.m_Level_Lightning1.Play();
        }
        else
        {
            m_WinGamesInARow = 0;
            m_ScoreTime.SetScore(0, true);
            CAudioManager.Instance.m_Level_Gong.Play();
        }

        m_GameEnd.Play(isVictory, m_GameType, score, newMaxScore);

        if (OnGameFinished != null)
        {
            OnGameFinished(isVictory, gameTime, score);
        }
    }

    private bool AddTopScore(int score)
    {
        List<CGameScore> scores = m_TopScores[m_Difficulty];
        // Best is judged before inserting, against the first entry as Sort leaves the list; an
        // equal score is not a new best, and any score is best on an empty list.
        bool isBest = scores.Count == 0 || score > scores[0].m_Score;

        scores.Add(new CGameScore(score, DateTime.Now));
        scores.Sort();
        if (scores.Count > MAX_TOP_SCORES)
        {
            // After sorting, everything past the tenth entry is dropped.
            scores.RemoveRange(MAX_TOP_SCORES, scores.Count - MAX_TOP_SCORES);
        }
        return isBest;
    }

    protected override void UpdateInternal()
    {
        // The clocks only run during Play while this screen is activated, so pausing or switching
        // screens stops them.
        if (m_GameState == EGameState.Play && m_GameScreenState == EGameScreenState.ACTIVATED)
        {
            m_GameTime += Time.deltaTime;
            m_RoundTime += Time.deltaTime;

            // The display is only updated when the whole-second value changes.
            if (GetGameTime() != m_ScoreTime.GetTime())
            {
                m_ScoreTime.SetTime(GetGameTime());
            }
        }
    }

    #endregion

    #region Dragging pinches

    private void HandleSupplyPinchSelected(GameObject sender, Vector3 position)
    {
        StartDrag(sender.GetComponent<CPinch>().m_PinchColor, null, position);
    }

    private void HandleSlotSelected(GameObject sender, Vector3 position)
    {
        CPinchSlot slot = sender.GetComponent<CPinchSlot>();
        // A slot starts a drag only if it holds a pinch and belongs to the active row, so earlier
        // rows cannot be changed.
        if (slot.GetPinch() != null && Array.IndexOf(m_PinchGrid.GetActiveRow().m_PinchSlots, slot) >= 0)
        {
            StartDrag(slot.GetPinch().m_PinchColor, slot, position);
        }
    }

    private void StartDrag(EPinchColor pinchColor, CPinchSlot slot, Vector3 position)
    {
        // Drags are ignored outside Play, such as in Pause or after the end.
        if (m_GameState != EGameState.Play)
        {
            return;
        }

        m_WasPinchTouched = true;
        m_DragSlot = slot;
        m_DragPinch.SetColor(pinchColor);
        m_DragPinch.gameObject.SetActive(true);
        MoveDragPinch(position);
    }

    private void MoveDragPinch(Vector3 position)
    {
        // The pinch follows x and y and keeps its own depth.
        m_DragPinch.transform.position = new Vector3(position.x, position.y, m_DragPinch.transform.position.z);
    }

    private void CancelDrag()
    {
        m_DragPinch.gameObject.SetActive(false);
        m_DragSlot = null;
    }

    protected override void OnInputMoving(int index, Vector3 position)
    {
        if (m_DragPinch.gameObject.activeSelf)
        {
            MoveDragPinch(position);
        }
    }

    protected override void OnInputReleased(Vector3 position)
    {
        if (!m_DragPinch.gameObject.activeSelf)
        {
            return;
        }

        CPinchSlot target = null;
        foreach (CPinchSlot slot in m_PinchGrid.GetActiveRow().m_PinchSlots)
        {
            // If several slots report the point, the last one in the row wins.
            if (slot.GetComponent<CTouchCollider>().IsTouched(position, true))
            {
                target = slot;
            }
        }

        if (target != null)
        {
            if (m_DragSlot != null)
            {
                // Dragged from a slot, the source takes whatever colour the target held, so the
                // two swap.
                m_DragSlot.SetPinch(target.GetPinchColor());
            }
            target.SetPinch(m_DragPinch.m_PinchColor);
            CAudioManager.Instance.m_Level_PinchMove.Play();
        }
        else if (m_DragSlot != null)
        {
            // A pinch dragged from a slot and dropped off the row is removed; a supply pinch
            // dropped there is simply discarded.
            m_DragSlot.SetPinch(null);
        }

        CancelDrag();
        // Any placement can complete or break the row, so the button is refreshed.
        UpdateEvaluateButton();
    }

    #endregion

    #region Screens

    public void GoToMainMenu()
    {
        if (m_GameState == EGameState.Play)
        {
            // Leaving for the menu pauses a running game, which OnActivatedInternal turns back
            // into Play; an ended game stays ended.
            m_GameState = EGameState.Pause;
        }
        CancelDrag();

        m_ShowMainMenuAnimator.StopAnimations();
        // The animator is restarted from the beginning; when it completes,
        // HandleShowMainMenuAnimationCompleted activates m_Screens[0].
        m_ShowMainMenuAnimator.StartAnimations();
        ((CGameScreenMainMenu)m_GameLogic.m_Screens[0]).StartShowMainMenuAnimation();
    }

    public void StartShowGameBoardAnimation()
    {
        // The board is made visible before its show animation restarts.
        Show();

        m_ShowGameBoardAnimator.StopAnimations();
        m_ShowGameBoardAnimator.StartAnimations();
    }

    private void HandleShowMainMenuAnimationCompleted()
    {
        m_GameLogic.m_Screens[0].Activate();
    }

    private void HandleTutorialFinished()
    {
        // The board tutorial is switched off only when it ends while this screen is activated, so
        // it is not started again on the next activation.
        if (m_GameScreenState == EGameScreenState.ACTIVATED)
        {
            m_GameLogic.m_Tutorial.m_GameBoardTutorialEnabled = false;
        }
    }

    protected override void OnActivatingInternal()
    {
        m_ShowGameBoardAnimator.StopAnimations();
        // Activation skips the show animation straight to its end state.
        m_ShowGameBoardAnimator.SetToFinishState();
    }

    protected override void OnActivatedInternal()
    {
        if (m_GameState == EGameState.Pause)
        {
            m_GameState = EGameState.Play;
        }
        UpdateEvaluateButton();

        CAudioManager.Instance.PlayMusic(CAudioManager.Instance.m_Level_Music_Ambient);

        if (m_GameLogic.m_Tutorial.m_GameBoardTutorialEnabled)
        {
            m_GameLogic.m_Tutorial.Activate(ETutorialType.Game, false);
        }
    }

    protected override void OnDeactivatingInternal()
    {
        CancelDrag();
        m_GameLogic.m_Tutorial.Deactivate();
    }

    protected override bool CanHandleInput()
    {
        // Input is refused while the menu animation runs, so no drag can start during the
        // transition out.
        return base.CanHandleInput() && !m_ShowMainMenuAnimator.IsRunning();
    }

    #endregion

    #region Save / load

    public void Save(SavedGame.SavedGameData gameData)
    {
        gameData.Hidden = m_PinchHidden.GetColors();
        // The caller supplies PinchGrid already sized, and one row is written per entry there.
        for (int r = 0; r < gameData.PinchGrid.Length; r++)
        {
            gameData.PinchGrid[r] = m_PinchGrid.m_Rows[r].GetColors();
        }

        gameData.GameType = m_GameType;
        gameData.GameDifficulty = m_Difficulty;
        gameData.GameTime = GetGameTime();
        // Times are stored as whole seconds, so any fraction is lost.
        gameData.RoundTime = (int)m_RoundTime;
        gameData.Score = GetMovesScore();
        gameData.ActiveRow = m_PinchGrid.m_ActiveRow;
        // An ended game saves as NO_GAME, the same as no game at all.
        gameData.GameBoardState = (m_GameState == EGameState.Play || m_GameState == EGameState.Pause) ? EGameBoardState.IN_GAME : EGameBoardState.NO_GAME;
    }

    public void Load(SavedGame.SavedGameData gameData)
    {
        // PrepareGame resets the rows and the sheet before the saved colours are written.
        PrepareGame(gameData.GameDifficulty, gameData.GameType);

        m_PinchHidden.SetColors(gameData.Hidden);
        for (int r = 0; r < m_PinchGrid.m_Rows.Length; r++)
        {
            m_PinchGrid.m_Rows[r].SetColors(gameData.PinchGrid[r]);
        }

        m_PinchGrid.m_ActiveRow = gameData.ActiveRow;
        // Rows before the saved active row are compared again with the hidden row to restore their
        // bulbs, with true as the second argument, and without the evaluation sound.
        for (int r = 0; r < gameData.ActiveRow; r++)
        {
            CGridRow row = m_PinchGrid.m_Rows[r];
            row.m_RowScore.Show(row.Compare(m_PinchHidden), true);
        }

        m_GameTime = gameData.GameTime;
        m_RoundTime = gameData.RoundTime;
        m_ScoreTime.SetTime(gameData.GameTime);
        m_ScoreTime.SetScore(gameData.Score, true);

        // A loaded game starts paused and resumes only when the board is activated.
        m_GameState = EGameState.Pause;
        UpdateEvaluateButton();
    }

    public void Save(SavedGame.SavedGameSettings settings)
    {
        // The board and the settings object hold the same dictionary, not a copy, and Load adopts
        // the saved one in the same way.
        settings.TopScores = m_TopScores;
        settings.WinGames = m_WinGames;
        settings.WinGamesInARow = m_WinGamesInARow;
    }

    public void Load(SavedGame.SavedGameSettings settings)
    {
        m_TopScores = settings.TopScores;
        m_WinGames = settings.WinGames;
        m_WinGamesInARow = settings.WinGamesInARow;
    }

    #endregion
}
