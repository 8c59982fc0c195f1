/// <summary>
/// Runs the career screen: a horizontally dragged board of level bulbs, where picking a bulb starts
/// a career game on the shared game board and finished games light bulbs, add score and can trigger
/// a career-end celebration. StartInternal computes the board's drag bounds and subscribes to bulb,
/// button, panel, game-board and tutorial events. A bulb selection goes through
/// HandleElementOnSelected and PlayPreparedLevel, which mark the level as current and arm a
/// one-second countdown that UpdateInternal turns into a screen transition. HandleOnGameFinished
/// clears the current level and lights it on success, and Save/Load persist the current level
/// number, the completed level numbers and the score.
/// </summary>
public class CGameScreenCareer : CGameScreen
{
    public CCareerLevel m_CareerStart;
    public System.Collections.Generic.List<CCareerLevel> m_CareerLevels;
    public CCareerInfoPanel m_InfoPanel;
    public CGuiCheckbox m_InfoButton;
    public CGuiButton m_BackButton;
    public CInputHandleElement m_CareerEndFake;
    public CCareerEndCongratulation m_CareerEndCongratulation;
    public CShowHideAnimator m_BackButtonShowHideAnimator;
    public CShowHideAnimator m_InfoButtonShowHideAnimator;
    public CGameScreen m_BackToScreen;
    public CMoveArea m_CareerBoard;

    /// <summary>
    /// Seconds the non-current bulbs keep blinking after the career end starts, counted in
    /// UpdateInternal.
    /// </summary>
    public float m_CareerEndBulbsBlinkingTime = 15.0f;

    /// <summary>
    /// False while the career tutorial runs; set back to true on activation and when the tutorial
    /// finishes.
    /// </summary>
    private bool m_CanHandleInput = true;

    /// <summary>
    /// Board x bounds, symmetric around zero, computed once in StartInternal and used by
    /// SetBoardPositionX to clamp.
    /// </summary>
    private float m_CareerBoardXMin;
    private float m_CareerBoardXMax;

    /// <summary>
    /// Level whose career game is running or about to start; while set, it blinks and is disabled
    /// so it can't be picked again.
    /// </summary>
    private CCareerLevel m_CurrentPlayingLevel;
    /// <summary>
    /// Holds the bulb chosen in the selection callback until PlayPreparedLevel moves it into
    /// m_CurrentPlayingLevel.
    /// </summary>
    private CCareerLevel m_PreparedLevelToPlay;

    /// <summary>
    /// Seconds left before switching to the game board; null when no countdown runs, and non-null
    /// blocks input in CanHandleInput().
    /// </summary>
    private float? m_TimeToPlayCurrentLevel;

    private int m_CareerScore = 0;

    private bool m_IsCareerEndPlaying = false;
    private float m_TimeFromCareerEndPlaying = 0.0f;


    #region Init
    protected override void StartInternal()
    {
        // Half the board's width is 740 units times its x scale, minus half the camera width; e.g.
        // scale 1 and width 480 give max 740 - 240 = 500 and min -500.
        float cumulativeDistance = 740.0f * m_CareerBoard.gameObject.transform.localScale.x;
        float offset = CGameCamera.Instance.GetRealculatedWidth() * 0.5f;
        m_CareerBoardXMax = cumulativeDistance - offset;
        m_CareerBoardXMin = -m_CareerBoardXMax;

        // The same bounds go into the move area so dragging and SetBoardPositionX clamp to the
        // same range.
        m_CareerBoard.m_PositionMax.x = cumulativeDistance - offset;
        m_CareerBoard.m_PositionMin.x = -m_CareerBoardXMax;

        // Prepare start
        m_CareerStart.SetIsActive(true);

        // Subscribe to events
        foreach (CTouchCollider item in m_TouchManager.m_Colliders)
        {
            // Only colliders whose object also carries a CCareerLevel are subscribed as selectable
            // bulbs.
            CInputHandleElement inputHandleElement = item.GetComponent<CInputHandleElement>();
            CCareerLevel careerLevel = inputHandleElement.GetComponent<CCareerLevel>();

            if (careerLevel != null)
            {
                inputHandleElement.OnSelected += HandleElementOnSelected;
            }
        }

        // Game board initialization
        m_GameLogic.GetGameBoard().OnGameFinished += HandleOnGameFinished;
        m_GameLogic.GetGameBoard().OnGameStarted += HandleOnGameStarted;

        // Info panel initialization
        m_InfoButton.OnCheckedChange += HandleInfoButtonCheckedChanged;
        m_InfoButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;

        m_BackButton.OnClick += HandleBackButtonClick;
        m_BackButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;

        m_InfoPanel.gameObject.SetActive(false);
        m_InfoPanel.m_EraseButton.OnClick += OnEraseButtonClick;

        // Career end congratulation
        m_CareerEndCongratulation.gameObject.SetActive(false);
        // Selecting this element replays the whole career-end sequence.
        m_CareerEndFake.OnSelected += HandleM_CareerEndFakeOnSelected;
        // Chained steps: when the congratulation finishes showing, the info panel opens; when the
        // info panel finishes showing, bulbs blink if the career end is still playing.
        m_CareerEndCongratulation.m_ShowAnimator.OnAnimationCompleted += HandleCareerEndCongratulationAnimationCompleted;
        m_InfoPanel.m_ShowAnimator.OnAnimationCompleted += HandleInfoPanelShowAnimationCompleted;

        // Tutorial
        m_GameLogic.m_Tutorial.OnTutorialFinished += HandleTutorialFinished;
    }

    /// <summary>
    /// Undoes what OnActivatedInternal did when it started the tutorial: input is allowed again and
    /// both buttons reappear.
    /// </summary>
    private void HandleTutorialFinished()
    {
        m_CanHandleInput = true;
        m_BackButtonShowHideAnimator.Show(false);
        m_InfoButtonShowHideAnimator.Show(false);
    }

    private void OnEraseButtonClick()
    {
        // Erasing is offered only when some progress exists; confirming in the message box calls
        // EraseCareer.
        if (GetTotalCareerPercent() > 0)
        {
            m_GameLogic.m_MessageBox.OnOkClick += EraseCareer;
            m_GameLogic.m_MessageBox.Show(Texts.ERASE_CAREER.Title, Texts.ERASE_CAREER.Text);
        }
    }

    #endregion

    #region Subscribed events
    private void HandleBackButtonClick()
    {
        m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_BackToScreen);
    }

    private void HandleInfoPanelShowAnimationCompleted()
    {
        if (m_IsCareerEndPlaying)
        {
            SetBulbsIsBlinking(true);
        }
    }

    private void HandleCareerEndCongratulationAnimationCompleted()
    {
        SetInfoPanel(true);
        m_InfoButton.IsChecked = true;
    }

    private void SetInfoPanel(bool show)
    {
        if (show)
        {
            m_InfoPanel.ShowPanel(m_CareerScore, GetTotalCareerPercent());
        }
        else
        {
            m_InfoPanel.HidePanel();
        }

        // The sound plays on both showing and hiding.
        CAudioManager.Instance.m_Shared_Paws.Play();
    }


    private void HandleM_CareerEndFakeOnSelected(UnityEngine.GameObject sender, UnityEngine.Vector3 position)
    {
        PlayCareerEnd();
    }

    /// <summary>
    /// Subscription: m_InfoButton.OnCheckedChange
    /// </summary>
    private void HandleInfoButtonCheckedChanged()
    {
        // Unchecking closes the panel and also ends any career-end celebration, stopping the
        // fanfare and bulb blinking.
        if (m_InfoButton.IsChecked)
        {
            SetInfoPanel(true);
        }
        else
        {
            SetInfoPanel(false);
            HideCareerEnd();
        }
    }

    /// <summary>
    /// Subscription: m_GameLogic.GetGameBoard().OnGameStarted()
    /// </summary>
    private void HandleOnGameStarted(EGameType gameType)
    {
        // Starting a non-career game drops the current career level, so it stops blinking and can
        // be picked again.
        if (gameType != EGameType.Career)
        {
            SetCurrentPlayingLevel(null);
        }
    }

    /// <summary>
    /// Subscription: m_GameLogic.GetGameBoard().OnGameFinished()
    /// </summary>
    private void HandleOnGameFinished(bool isSuccess, int gameTime, int score)
    {
        // The event carries no game type, so it is read from the board.
        EGameType finishedGameType = m_GameLogic.GetGameBoard().GetGameType();
        if (finishedGameType == EGameType.Career)
        {
            // Captured before clearing because SetCurrentPlayingLevel(null) restores the level's
            // blinking and enabled state; a failed game then deactivates it.
            CCareerLevel finishedLevel = m_CurrentPlayingLevel;
            SetCurrentPlayingLevel(null);
            finishedLevel.SetIsActive(isSuccess);

            if (isSuccess)
            {
                m_CareerScore += score;

                // The career end plays only when the sum is exactly 100; achievements are checked
                // after every successful level with the current percent.
                int percent = GetTotalCareerPercent();
                if (percent == 100)
                {
                    PlayCareerEnd();
                }

                m_GameLogic.m_GameCenter.CheckGameEndCareerAchievements(percent);
            }
        }
    }

    /// <summary>
    /// Subscription: InputHandleElement.OnSelected
    /// </summary>
    private void HandleElementOnSelected(UnityEngine.GameObject sender, UnityEngine.Vector3 position)
    {
        // Touches on the erase button's area are ignored, so pressing it doesn't also select a
        // bulb.
        if (!CanHandleInput(position))
        {
            return;
        }

        // Game finish messageBox ok click callback
        System.Action okCallback = () =>
        {
            m_PreparedLevelToPlay = sender.GetComponent<CCareerLevel>();
            PlayPreparedLevel();
        };

        if (m_CurrentPlayingLevel != null)
        {
            m_GameLogic.m_MessageBox.OnOkClick += okCallback;
            m_GameLogic.m_MessageBox.Show(Texts.ERASE_GAME_CAREER.Title, Texts.ERASE_GAME_CAREER.Text);
        }
        else
        {
            okCallback();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Sums m_PercentAddon over active levels; e.g. active levels with addons 10, 20 and 30 give
    /// 60.
    /// </summary>
    private int GetTotalCareerPercent()
    {
        int percent = 0;
        foreach (var careerLevel in m_CareerLevels) 
        {
            if (careerLevel.IsActive())
            {
                percent += careerLevel.m_PercentAddon;
            }
        }

        return percent;
    }

    private void PlayPreparedLevel()
    {
        // The level must be current before StartNewGame, which reads its minimum difficulty.
        SetCurrentPlayingLevel(m_PreparedLevelToPlay);
        m_PreparedLevelToPlay = null;

        m_GameLogic.GetGameBoard().StartNewGame(m_CurrentPlayingLevel.GetMinDifficulty(), EGameType.Career);

        CAudioManager.Instance.m_Career_BulbClick.Play();
        // The one-second delay lets the bulb click play while the chosen bulb blinks, before
        // UpdateInternal switches screens.
        m_TimeToPlayCurrentLevel = 1.0f;
    }
    #endregion

    /// <summary>
    /// Restores the previous level to non-blinking and enabled, then marks the new one as blinking
    /// and disabled; null only clears.
    /// </summary>
    private void SetCurrentPlayingLevel(CCareerLevel careerLevel)
    {
        if (m_CurrentPlayingLevel != null)
        {
            m_CurrentPlayingLevel.SetIsBlinking(false);
            m_CurrentPlayingLevel.SetEnabled(true);
        }

        m_CurrentPlayingLevel = careerLevel;

        if (m_CurrentPlayingLevel != null)
        {
            m_CurrentPlayingLevel.SetIsBlinking(true);
            m_CurrentPlayingLevel.SetEnabled(false);
        }
    }

    private void PlayCareerEnd()
    {
        m_CareerEndCongratulation.ShowPanel();
        SetCareerEndIsPlaying(true);
        CAudioManager.Instance.m_Career_Fanfare.Play();
    }

    private void HideCareerEnd()
    {
        m_CareerEndCongratulation.HidePanel();
        SetCareerEndIsPlaying(false);
        CAudioManager.Instance.m_Career_Fanfare.Stop();
    }

    private void SetCareerEndIsPlaying(bool isPlaying)
    {
        m_IsCareerEndPlaying = isPlaying;
        if (isPlaying)
        {
            // The timer restarts so each replay gets the full blinking time; the blinking itself
            // starts when the info panel finishes showing.
            m_TimeFromCareerEndPlaying = 0.0f;
        }
        else
        {
            SetBulbsIsBlinking(false);
        }
    }

    private void SetBulbsIsBlinking(bool isBlinking)
    {
        foreach (var level in m_CareerLevels)
        {
            // Don't blink start bulb
            if (level != m_CareerStart && level != m_CurrentPlayingLevel)
            {
                level.SetIsBlinking(isBlinking);
            }
        }
    }

    /// <summary>
    /// Quits a running career game first, then deactivates and disables every non-start level and
    /// its paths and re-activates the start bulb, returning the board to its initial state.
    /// </summary>
    private void EraseCareer()
    {
        if (m_CurrentPlayingLevel != null)
        {
            m_GameLogic.GetGameBoard().QuitGame();
        }

        m_CareerScore = 0;
        foreach (var level in m_CareerLevels)
        {
            if (level != m_CareerStart)
            {
                level.SetIsActive(false);
                level.SetEnabled(false);
                foreach (var path in level.m_Paths)
                {
                    path.SetIsActive(false);
                }
            }
        }

        m_CareerStart.SetIsActive(true);

        // Update info panel
        m_InfoPanel.Set(0, 0);
    }

    #region Update

    protected override void UpdateInternal()
    {
        if (m_IsCareerEndPlaying)
        {
            // Once the time is reached, the timer stops growing and blinking is switched off again
            // on every frame while the career end is still playing.
            if (m_TimeFromCareerEndPlaying >= m_CareerEndBulbsBlinkingTime)
            {
                SetBulbsIsBlinking(false);
            }
            else
            {
                m_TimeFromCareerEndPlaying += UnityEngine.Time.deltaTime;
            }
        }

        if (m_TimeToPlayCurrentLevel != null)
        {
            // When the countdown reaches zero or below, the screen switches to the game board and
            // the career tutorial flag is cleared so the tutorial isn't shown again.
            m_TimeToPlayCurrentLevel -= UnityEngine.Time.deltaTime;

            if (m_TimeToPlayCurrentLevel.Value <= 0.0f)
            {
                m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.GetGameBoard());
                m_GameLogic.m_Tutorial.m_CareerTutorialEnabled = false;
                m_TimeToPlayCurrentLevel = null;
            }
        }
    }

    #endregion

    #region Overriden virtual methods

    protected override void OnActivatedInternal()
    {
        m_CanHandleInput = true;

        // These panels are deactivated again in OnDeactivatingInternal.
        m_InfoPanel.gameObject.SetActive(true);
        m_CareerEndCongratulation.gameObject.SetActive(true);

        if (m_GameLogic.m_Tutorial.m_CareerTutorialEnabled)
        {
            // While the tutorial runs, input is blocked and both buttons are hidden until
            // HandleTutorialFinished.
            m_GameLogic.m_Tutorial.Activate(ETutorialType.Career, true);
            m_CanHandleInput = false;
            m_BackButtonShowHideAnimator.Hide(false);
            m_InfoButtonShowHideAnimator.Hide(false);
        }
    }

    protected override void OnDeactivatedInternal()
    {
        // Recenters the board on the current level so the next visit shows it.
        FixBoardPosition();
    }

    protected override void OnDeactivatingInternal()
    {
        // Resets the info panel and congratulation animations, unchecks the info button and ends
        // the career-end state so the next visit starts clean.
        m_InfoPanel.gameObject.SetActive(false);
        m_InfoPanel.StopAnimations();
        m_InfoPanel.m_ShowAnimator.ResetToOriginalValues();
        m_InfoButton.IsChecked = false;

        m_CareerEndCongratulation.m_ShowAnimator.ResetToOriginalValues();
        m_CareerEndCongratulation.gameObject.SetActive(false);
        SetCareerEndIsPlaying(false);

        m_GameLogic.m_Tutorial.Deactivate();
    }

    protected override bool CanHandleInput()
    {
        // Input needs the base check to pass, no level-start countdown to be running and the
        // tutorial to be finished.
        return base.CanHandleInput() && m_TimeToPlayCurrentLevel == null && m_CanHandleInput;
    }

    #endregion

    #region Save/Load

    public void Save(SavedGame.SavedCareer savedCareer)
    {
        // Stores the level's m_Level number, not its list index, or null when no level is current.
        savedCareer.CurrentPlayingLevel = (m_CurrentPlayingLevel != null) ? (int?)m_CurrentPlayingLevel.m_Level : null;

        System.Collections.Generic.List<int> completedLevels = new System.Collections.Generic.List<int>();
        // Every active level is saved, the start bulb included if it is in the list.
        foreach (var level in m_CareerLevels)
        {
            if (level.IsActive())
            {
                completedLevels.Add(level.m_Level);
            }
        }

        savedCareer.CompletedLevels = completedLevels.ToArray();

        savedCareer.Score = m_CareerScore;
    }

    public void Load(SavedGame.SavedCareer savedCareer)
    {
        if (savedCareer.CompletedLevels != null)
        {
            foreach (int level in savedCareer.CompletedLevels)
            {
                // Levels are matched by m_Level; List.Find returns null when no level has that
                // number.
                var careerLevel = GetCareerLevel(level);
                careerLevel.SetIsActive(true);
            }
        }

        if (savedCareer.CurrentPlayingLevel != null)
        {
            SetCurrentPlayingLevel(GetCareerLevel(savedCareer.CurrentPlayingLevel.Value));
        }
        else
        {
            SetCurrentPlayingLevel(null);
        }

        // The score is taken as saved, then the board is recentered on the restored current level.
        m_CareerScore = savedCareer.Score;

        FixBoardPosition();
    }

    private void FixBoardPosition()
    {
        if (m_CurrentPlayingLevel != null)
        {
            // Negating the level's local x puts it at the board's origin, e.g. a level at x 300
            // gives board x -300, clamped to the bounds.
            SetBoardPositionX(-m_CurrentPlayingLevel.transform.localPosition.x);
        }
        else
        {
            SetBoardPositionX(-100.0f);  // Set exactly to start bulb, not min position
        }
    }

    private CCareerLevel GetCareerLevel(int level)
    {
        return m_CareerLevels.Find(x => x.m_Level == level);
    }

    #endregion

    #region Inputs
    protected override void OnInputMoving(int index, UnityEngine.Vector3 position)
    {
        if (!CanHandleInput(position))
        {
            return;
        }

        m_CareerBoard.OnInputMoving(position);
    }

    private bool CanHandleInput(UnityEngine.Vector3 position)
    {
        // Returns true unless the position lies on the erase button's collider.
        return !m_InfoPanel.m_EraseButton.m_InputHandleElement.m_TouchCollider.IsTouched(position, false);
    }

    private void SetBoardPositionX(float positionX)
    {
        var boardPosition = m_CareerBoard.gameObject.transform.position;
        // Clamped to the bounds from StartInternal; e.g. -600 with bounds ±500 becomes -500.
        boardPosition.x = UnityEngine.Mathf.Clamp(positionX, m_CareerBoardXMin, m_CareerBoardXMax);

        m_CareerBoard.gameObject.transform.position = boardPosition;
    }

    #endregion
}
