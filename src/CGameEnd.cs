/*
 * Plays the end-of-game screen. Play chooses the victory or the game-over timeline of GameEndStep
 * entries, resets each step and turns the object on. After that, Update advances m_TimeFromStart
 * and passes it to every step. A step fires its one-time action once its start time plus m_Delay
 * has passed, and drives its progress callback (screen or text fade) across its window. OnGUI
 * draws whatever text method OnGuiAction currently points to, with a rotation. The end-game button
 * then offers the replay or continue button plus the menu button. Clear undoes all of this and
 * turns the object off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
public class CGameEnd : MonoBehaviour {
    private const string THIS_CODE_WAS_TOUGH = "THIS CODE WAS TOUGH";
    private const string TRY_IT_AGAIN = "TRY IT AGAIN!";
    /// <summary>
    /// {0} is the row, {1} minutes, {2} seconds and {3} one of the three spacer strings below,
    /// chosen by the screen that draws it.
    /// </summary>
    private const string ROW_TIME = "Row:{0}{3}Time: {1}:{2}";
    private const string ROW_TIME_SPACE_VICTORY = "     ";
    private const string ROW_TIME_SPACE_GAMEOVER = "         ";
    private const string ROW_TIME_SPACE_EXCELENT = " ";
    private const string MOVES = "MOVES:";
    private const string TIME_BONUS = "TIME BONUS:";
    private const string WELL_DONE = "WELL  DONE!";
    private const string EXCELENT = "EXCELENT!";
    private const string NEW_HIGH_SCORE = "NEW HIGH SCORE";
    /// <summary>
    /// Right-aligns a value to a width of two characters.
    /// </summary>
    private const string FIXED_POS = "{0,2}";
    public CGameBoard m_GameBoard;
    public CGuiButton m_EndGameButton;
    public CReviewHelper m_Review;
    public CShowHideAnimator m_EndGameButtonAnimator;
    public CShowHideAnimator m_ScorePanelAnimator;
    public CShowHideAnimator m_ScoreTimeAnimator;
    public CShoulder m_ReplayShoulder;
    public CShoulder m_ContinueShoulder;
    public CShoulder m_GameMenuShoulder;
    public CNumberAnimation m_ScorePanel;
    public CScoreTime m_ScoreTime;
    public ParticleSystem m_OvationParticle;
    public GUIStyle m_SmallFont;
    public GUIStyle m_LargeFont;
    private float m_TimeFromStart;
    private bool m_IsVictory;
    private EGameType m_GameType;
    private int m_Time;
    private int m_Score;
    private bool m_NewMaxScore;
    private bool m_IsActive;
    /// <summary>
    /// Shared alpha for all GUI text. The fade callbacks set it and DrawText reads it.
    /// </summary>
    private float m_TextAlpha;
    public float m_RotAngle = 3f;
    public float m_Delay = 1.7f;
    private Vector2 m_TextSize = new Vector2(300f, 600f);
    private List<GameEndStep> m_GameEndStepsVictory;
    private List<GameEndStep> m_GameEndStepsGameOver;
    private List<GameEndStep> m_GameEndStepsCurrent;
    private Action OnGuiAction;
    /// <summary>
    /// Step times are seconds from the start of the sequence and are shifted by m_Delay when
    /// updated. The victory timeline fades the screen, shows the panels, shows MOVES and counts up
    /// the score, swaps to TIME BONUS, then shows the final message. Both game-over steps share one
    /// window, so the screen fade and the text fade run together.
    /// </summary>
    public CGameEnd() {
        m_GameEndStepsVictory = new List<GameEndStep>();
        m_GameEndStepsVictory.Add(new GameEndStep(2.5f, 2.8f, Step1Action, FadeScreen));
        m_GameEndStepsVictory.Add(new GameEndStep(3f, 3.5f, Step2ActionVictory, null));
        m_GameEndStepsVictory.Add(new GameEndStep(3.5f, 3.8f, Step3ActionVictory, TextFadeIn));
        m_GameEndStepsVictory.Add(new GameEndStep(3.8f, 5.5f, Step4ActionVictory, null));
        m_GameEndStepsVictory.Add(new GameEndStep(5.5f, 5.7f, null, TextFadeOut));
        m_GameEndStepsVictory.Add(new GameEndStep(6f, 6.3f, Step6ActionVictory, TextFadeIn));
        m_GameEndStepsVictory.Add(new GameEndStep(6.3f, 7f, Step7ActionVictory, null));
        m_GameEndStepsVictory.Add(new GameEndStep(7f, 7.2f, null, TextFadeOut));
        m_GameEndStepsVictory.Add(new GameEndStep(8f, 8.3f, Step9ActionVictory, TextFadeIn));
        m_GameEndStepsGameOver = new List<GameEndStep>();
        m_GameEndStepsGameOver.Add(new GameEndStep(2.5f, 2.8f, Step1Action, FadeScreen));
        m_GameEndStepsGameOver.Add(new GameEndStep(2.5f, 2.8f, Step2ActionGameOver, TextFadeIn));
    }
    /// <summary>
    /// The time is captured before the timeline runs, because Step7ActionVictory later zeroes the
    /// displayed time while the row and time text still needs it. m_TimeFromStart is reset only in
    /// Clear, so the timeline starts from zero only if Clear ran before this call.
    /// </summary>
    public void Play(bool isVictory, EGameType gameType, int score, bool newMaxScore) {
        m_IsVictory = isVictory;
        m_GameType = gameType;
        m_GameEndStepsCurrent = (isVictory ? m_GameEndStepsVictory : m_GameEndStepsGameOver);
        m_Time = m_GameBoard.m_ScoreTime.GetTime();
        m_Score = score;
        m_NewMaxScore = newMaxScore;
        foreach (GameEndStep step in m_GameEndStepsCurrent) {
            step.Clear();
        }
        gameObject.SetActive(true);
        m_IsActive = true;
    }
    /// <summary>
    /// Awake calls this. It returns every panel, button, sound and particle effect to hidden or
    /// stopped, and turns the object off.
    /// </summary>
    public void Clear() {
        m_TimeFromStart = 0f;
        OnGuiAction = null;
        SetFadeAlpha(0f);
        m_EndGameButtonAnimator.Hide(true);
        HideShoulders();
        m_ScorePanelAnimator.Hide(true);
        m_ScoreTime.SetToOriginalPosition();
        StopCounterSound();
        m_OvationParticle.Stop();
        m_OvationParticle.Clear();
        gameObject.SetActive(false);
    }
    private void Start() {
        m_EndGameButton.OnClick += HandleOnEndGameButtonClick;
        m_ReplayShoulder.m_Button.OnClick += HandleOnReplayButtonClick;
        m_ContinueShoulder.m_Button.OnClick += HandleOnContinueButtonClick;
        m_GameMenuShoulder.m_Button.OnClick += HandleOnGameMenuButtonClick;
        Utils.FixFontSize(ref m_SmallFont, 35f);
        Utils.FixFontSize(ref m_LargeFont, 58f);
    }
    private void Awake() {
        Clear();
    }
    /// <summary>
    /// The counter sound follows the score panel's counting even when the timeline is inactive, so
    /// it stops as soon as the count finishes.
    /// </summary>
    private void Update() {
        if (m_IsActive) {
            m_TimeFromStart += Time.deltaTime;
            foreach (GameEndStep step in m_GameEndStepsCurrent) {
                step.Update(m_TimeFromStart, m_Delay);
            }
        }
        if (m_ScorePanel.IsActive()) {
            PlayCounterSound();
        }
        else {
            StopCounterSound();
        }
    }
    private void OnGUI() {
        if (OnGuiAction != null && m_IsActive) {
            // Applies the rotation to GUI.matrix before any text is drawn, so every label in the
            // current text method is tilted by m_RotAngle degrees.
            GUI.matrix = Utils.GetGuiRotMatrix(m_RotAngle);
            OnGuiAction();
        }
    }
    private void PlayCounterSound() {
        if (!CAudioManager.Instance.m_Career_ScoreCounter.isPlaying) {
            CAudioManager.Instance.m_Career_ScoreCounter.Play();
        }
    }
    private void StopCounterSound() {
        if (CAudioManager.Instance.m_Career_ScoreCounter.isPlaying) {
            CAudioManager.Instance.m_Career_ScoreCounter.Stop();
        }
    }
    private void PlayShoulderSound() {
        CAudioManager.Instance.m_Shared_Paws.PlayOneShot(CAudioManager.Instance.m_Shared_Paws.clip);
    }
    /// <summary>
    /// Normal games get the replay button; other game types get the continue button. Setting
    /// OnGuiAction to null removes the text, and setting m_IsActive to false stops the timeline
    /// from advancing. The ambient music starts only if it is not already playing.
    /// </summary>
    private void HandleOnEndGameButtonClick() {
        if (m_GameType == EGameType.Normal) {
            m_ReplayShoulder.Show();
        }
        else {
            m_ContinueShoulder.Show();
        }
        m_GameMenuShoulder.Show();
        m_EndGameButtonAnimator.Hide(false);
        m_ScorePanelAnimator.Hide(false);
        m_ScoreTimeAnimator.Hide(false);
        OnGuiAction = null;
        if (!CAudioManager.Instance.m_Level_Music_Ambient.isPlaying) {
            CAudioManager.Instance.PlayMusic(CAudioManager.Instance.m_Level_Music_Ambient);
        }
        m_IsActive = false;
        PlayShoulderSound();
    }
    private void HandleOnReplayButtonClick() {
        HideShoulders();
        m_GameBoard.StartNewGame(m_GameBoard.GetDifficulty(), EGameType.Normal);
    }
    /// <summary>
    /// The casts expect the main menu at screen index 0 and the career screen at index 3. The
    /// career screen's back target is set to the main menu before the transition.
    /// </summary>
    private void HandleOnContinueButtonClick() {
        HideShoulders();
        ((CGameScreenMainMenu)m_GameBoard.m_GameLogic.m_Screens[0]).SetDefaultState();
        ((CGameScreenCareer)m_GameBoard.m_GameLogic.m_Screens[3]).m_BackToScreen = m_GameBoard.m_GameLogic.m_Screens[0];
        m_GameBoard.m_GameLogic.m_ScreenTransition.TransiteToScreen(m_GameBoard, m_GameBoard.m_GameLogic.m_Screens[3]);
    }
    private void HandleOnGameMenuButtonClick() {
        HideShoulders();
        m_GameBoard.GoToMainMenu();
    }
    private void HideShoulders() {
        m_ContinueShoulder.Reset();
        m_ReplayShoulder.Reset();
        m_GameMenuShoulder.Reset();
    }
    /// <summary>
    /// Changes only the alpha of this object's material color and keeps its RGB values.
    /// </summary>
    private void SetFadeAlpha(float alpha) {
        Color color = renderer.material.color;
        color.a = alpha;
        renderer.material.color = color;
    }
    private void TextFadeIn(float updateProgress) {
        m_TextAlpha = updateProgress;
    }
    private void TextFadeOut(float updateProgress) {
        m_TextAlpha = 1f - updateProgress;
    }
    private void FadeScreen(float updateProgress) {
        // The alpha is capped at 0.8, so the screen never becomes fully opaque. At progress 0.5
        // the alpha is 0.4.
        SetFadeAlpha(updateProgress * 0.8f);
    }
    private void Step1Action() {
    }
    private void Step2ActionVictory() {
        m_ScoreTimeAnimator.Show(false);
        m_ScorePanelAnimator.Show(false);
        m_ScorePanel.Clear();
        PlayShoulderSound();
    }
    private void Step2ActionGameOver() {
        OnGuiAction = GuiGameOver;
        m_EndGameButtonAnimator.Show(false);
        m_GameBoard.m_GameLogic.m_Advertising.Show(EAdvertisingType.SponsorPay);
    }
    private void Step3ActionVictory() {
        OnGuiAction = GuiMoves;
    }
    /// <summary>
    /// Moves the score from the score-and-time widget into the panel counter: it reads the score,
    /// sets the widget to zero, then gives the number to the panel. While the panel counts, Update
    /// plays the counter sound.
    /// </summary>
    private void Step4ActionVictory() {
        int score = m_ScoreTime.GetScore();
        m_ScoreTime.SetScore(0, false);
        m_ScorePanel.SetNumber(score, false);
        CAudioManager.Instance.PlayMusic(CAudioManager.Instance.m_Level_Music_ScoreTheme);
    }
    private void Step6ActionVictory() {
        OnGuiAction = GuiTimeBonus;
    }
    /// <summary>
    /// After the time display is zeroed, the panel counts on to the final score passed to Play.
    /// </summary>
    private void Step7ActionVictory() {
        m_ScoreTime.SetTimeToZero();
        m_ScorePanel.SetNumber(m_Score, false);
        m_OvationParticle.Play();
    }
    /// <summary>
    /// New high scores show the EXCELENT text and other wins show WELL DONE. Advertising appears
    /// only when ShowOnVictory returns false.
    /// </summary>
    private void Step9ActionVictory() {
        if (m_NewMaxScore) {
            OnGuiAction = GuiExcelent;
        }
        else {
            OnGuiAction = GuiWellDone;
        }
        m_EndGameButtonAnimator.Show(false);
        if (!m_Review.ShowOnVictory()) {
            m_GameBoard.m_GameLogic.m_Advertising.Show(EAdvertisingType.SponsorPay);
        }
    }
    /// <summary>
    /// Writes the alpha back into the style itself, so the change stays on that GUIStyle for later
    /// draws.
    /// </summary>
    private void DrawText(Rect rect, string text, GUIStyle guiStyle) {
        Color textColor = guiStyle.normal.textColor;
        textColor.a = m_TextAlpha;
        guiStyle.normal.textColor = textColor;
        GUI.Label(rect, text, guiStyle);
    }
    private void GuiGameOver() {
        Rect rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 170f, 0f), m_TextSize);
        DrawText(rect, THIS_CODE_WAS_TOUGH, m_SmallFont);
        rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 130f, 0f), m_TextSize);
        DrawText(rect, TRY_IT_AGAIN, m_LargeFont);
        rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 90f, 0f), m_TextSize);
        DrawText(rect, GetRowTimeString(ROW_TIME_SPACE_GAMEOVER), m_SmallFont);
    }
    private void GuiMoves() {
        Rect rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 65f, 0f), m_TextSize);
        DrawText(rect, MOVES, m_LargeFont);
    }
    private void GuiTimeBonus() {
        Rect rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 65f, 0f), m_TextSize);
        DrawText(rect, TIME_BONUS, m_LargeFont);
    }
    private void GuiWellDone() {
        Rect rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 95f, 0f), m_TextSize);
        DrawText(rect, WELL_DONE, m_LargeFont);
        rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 55f, 0f), m_TextSize);
        DrawText(rect, GetRowTimeString(ROW_TIME_SPACE_VICTORY), m_SmallFont);
    }
    private void GuiExcelent() {
        Rect rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 125f, 0f), m_TextSize);
        DrawText(rect, EXCELENT, m_LargeFont);
        rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 85f, 0f), m_TextSize);
        DrawText(rect, NEW_HIGH_SCORE, m_SmallFont);
        rect = Utils.GetRect(gameObject.transform.position + new Vector3(-35f, 55f, 0f), m_TextSize);
        DrawText(rect, GetRowTimeString(ROW_TIME_SPACE_EXCELENT), m_SmallFont);
    }
    /// <summary>
    /// For m_Time 125 and active row 3: minutes 2, seconds 5, and the row is shown as 3 + 1 = 4,
    /// padded to " 4". With the victory spacer the result is "Row: 4     Time: 02:05". The padding
    /// leaves "02" and "05" unchanged because they already have two characters.
    /// </summary>
    private string GetRowTimeString(string space) {
        int minutes = m_Time / 60;
        int seconds = m_Time % 60;
        string row = string.Format(FIXED_POS, m_GameBoard.m_PinchGrid.m_ActiveRow + 1);
        string minutesText = string.Format(FIXED_POS, minutes.ToString("00", CultureInfo.InvariantCulture));
        string secondsText = string.Format(FIXED_POS, seconds.ToString("00", CultureInfo.InvariantCulture));
        return string.Format(ROW_TIME, row, minutesText, secondsText, space);
    }
    /// <summary>
    /// One timed phase of the end sequence. It holds an optional one-time action, an optional
    /// progress callback, and two flags that stop each of them from firing twice until Clear.
    /// </summary>
    private class GameEndStep {
        private float StartTime;
        private float EndTime;
        private bool WasActivated;
        private bool WasDeactivated;
        private Action OnActivatedAction;
        private Action<float> UpdateAction;
        public GameEndStep(float startTime, float endTime, Action onActivatedAction, Action<float> updateAction) {
            StartTime = startTime;
            EndTime = endTime;
            OnActivatedAction = onActivatedAction;
            UpdateAction = updateAction;
            Clear();
        }
        public void Clear() {
            WasActivated = false;
            WasDeactivated = false;
        }
        public void Update(float timeFromStart, float delay) {
            // The !WasActivated term lets a step whose whole window fell inside one long frame
            // still fire once. For example, with delay 1.7 a 2.5 to 2.8 step covers 4.2 to 4.5; a
            // jump from 4.1 to 4.6 still activates it, and the progress clamps to 1.
            if (StartTime + delay <= timeFromStart && (EndTime + delay >= timeFromStart || !WasActivated)) {
                if (!WasActivated) {
                    WasActivated = true;
                    if (OnActivatedAction != null) {
                        OnActivatedAction();
                    }
                }
                if (UpdateAction != null) {
                    // InverseLerp clamps the progress to the range 0 to 1. At 4.35 in the 4.2 to
                    // 4.5 window it passes 0.5.
                    UpdateAction(Mathf.InverseLerp(StartTime + delay, EndTime + delay, timeFromStart));
                }
            }
            else if (UpdateAction != null && !WasDeactivated && timeFromStart >= EndTime + delay) {
                UpdateAction(1f);
                WasDeactivated = true;
            }
        }
    }
}
