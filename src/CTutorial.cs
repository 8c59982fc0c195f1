/*
 * Drives two step-by-step tutorials, one for the game board and one for career, each a list of
 * CTutorialStep objects. Activate picks a list and a starting index. Update polls the pending
 * step's skip and play conditions each frame and starts it, and the step's OnFinished callback
 * advances the index. When the index passes the end, the component disables itself and raises
 * OnTutorialFinished. Deactivate pauses the running step and stores the index per tutorial type,
 * so a later Activate without reset resumes where it left off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CTutorial : MonoBehaviour
{
    private const string SKIP_BUTTON = "skip";
    private const string NEVER_SHOW_BUTTON = "never show";

    public CGameLogic m_GameLogic;
    public CTouchManager m_TouchManager;

    public List<CTutorialStep> m_GameBoardSteps;
    public List<CTutorialStep> m_CareerSteps;

    public Mesh m_GameBoardTutorialMesh;
    public Mesh m_CareerTutorialMesh;
    public CShowHideAnimator m_ShowHideAnimator;

    public event Action OnTutorialFinished;

    public CGuiButton m_SkipTutorialButton;
    public CGuiButton m_DisableTutorialButton;
    public GUIStyle m_TextGuiStyle;
    public GUIStyle m_ButtonsDescriptionGuiStyle;

    public CGuiButton m_MainMenuHelpButton;

    public bool m_GameBoardTutorialEnabled = true;
    public bool m_CareerTutorialEnabled = true;

    /// <summary>
    /// Null when no tutorial is running; Update does nothing until StartTutorials sets it.
    /// </summary>
    private List<CTutorialStep> m_CurrentSteps;
    private int m_CurrentStepIndex;
    /// <summary>
    /// The step that has been prepared and is awaiting its OnFinished; null while the next step's
    /// conditions are being polled.
    /// </summary>
    private CTutorialStep m_CurrentStep;
    /// <summary>
    /// Null until the first Activate, so that first call always takes the reset branch.
    /// </summary>
    private ETutorialType? m_TutorialType = null;

    /// <summary>
    /// Resume positions per tutorial type, written by Deactivate and read by Activate when reset is
    /// false.
    /// </summary>
    private int m_GameBoardStepIndex = 0;
    private int m_CareerStepIndex = 0;

    /// <summary>
    /// Vertical shift applied to the buttons and their labels: -36 for career, 0 for the game
    /// board.
    /// </summary>
    private float m_OffsetY = 0f;

    private void Start()
    {
        // Step conditions and sounds must be wired before Update can poll them.
        InitTutorials();

        // Buttons start untouchable; callers turn them on through SetButtonsEnabled.
        SetButtonsEnabled(false);

        m_SkipTutorialButton.OnClick += OnSkipTutorialButtonClick;
        m_SkipTutorialButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
        m_DisableTutorialButton.OnClick += OnDisableTutorialButtonClick;
        m_DisableTutorialButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;

        m_MainMenuHelpButton.OnClick += OnMainMenuHelpButtonClick;
        m_MainMenuHelpButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
        
        Utils.FixFontSize(ref m_TextGuiStyle, 80);
        Utils.FixFontSize(ref m_ButtonsDescriptionGuiStyle, 50);
    }

    /// <summary>
    /// Returns to the main menu, then opens help once that screen reports activation. The handler
    /// removes itself in HandleMainMenuOnActivated, so later activations do not reopen help.
    /// Expects m_Screens[0] to be the main menu screen.
    /// </summary>
    private void OnMainMenuHelpButtonClick()
    {
        m_GameLogic.GetGameBoard().GoToMainMenu();

        CGameScreenMainMenu mainMenu = m_GameLogic.m_Screens[0] as CGameScreenMainMenu;
        mainMenu.OnActivated += HandleMainMenuOnActivated;

        StopCurrentStep(false);
    }

    private void HandleMainMenuOnActivated(object sender, EventArgs e)
    {
        var mainMenu = sender as CGameScreenMainMenu;
        mainMenu.OpenHelp();
        mainMenu.OnActivated -= HandleMainMenuOnActivated;
    }

    private void OnSkipTutorialButtonClick()
    {
        SkipCurrentStep();
    }

    private void OnDisableTutorialButtonClick()
    {
        StopCurrentStep(false);
        // Disabling the component stops Update, so no further steps are polled; the cleared flags
        // are what Save writes out.
        this.enabled = false;
        m_CareerTutorialEnabled = false;
        m_GameBoardTutorialEnabled = false;

        if (OnTutorialFinished != null)
            OnTutorialFinished();
    }

    private void StopCurrentStep(bool isSet)
    {
        if (m_CurrentStep != null)
        {
            m_CurrentStep.Stop(isSet);
        }
    }

    public void SkipCurrentStep()
    {
        if (m_CurrentStep != null)
        {
            m_CurrentStep.Skip();
        }
    }

    private void Update()
    {
        if (m_CurrentSteps != null)
        {
            if (m_CurrentStepIndex < m_CurrentSteps.Count)
            {
                // A step is chosen only when none is running. A true skip condition advances the
                // index by one per frame without playing. Otherwise the step waits, frame after
                // frame, until its play condition holds. m_ConditionToPlay is called without a
                // null check, so every step needs one.
                if (m_CurrentStep == null)
                {
                    CTutorialStep step = m_CurrentSteps[m_CurrentStepIndex];
                    if (step.m_ConditionToSkip != null && step.m_ConditionToSkip() == true)
                    {
                        m_CurrentStepIndex++;
                    }
                    else
                    {
                        if (step.m_ConditionToPlay())
                        {
                            m_CurrentStep = step;
                            m_CurrentStep.OnFinished += OnCurrentStepFinished;

                            m_CurrentStep.Prepare();
                        }
                    }
                }
            }
            else
            {
                // Reached once the index runs past the last step, and at once for an empty list.
                StopTutorials();
            }
        }
    }

    private void OnGUI()
    {
        if (m_CurrentStep != null)
        {
            // Labels sit just above the button positions set in Activate: label y 195 and button y
            // 199, both shifted by m_OffsetY.
            GUI.Label(Utils.GetRect(
                gameObject.transform.position + new Vector3(-90f, 195f + m_OffsetY, 0f),
                new Vector2(50f, 100f)),
                NEVER_SHOW_BUTTON,
                m_ButtonsDescriptionGuiStyle);

            GUI.Label(Utils.GetRect(
                gameObject.transform.position + new Vector3(135f, 195f + m_OffsetY, 0f),
                new Vector2(50f, 100f)),
                SKIP_BUTTON,
                m_ButtonsDescriptionGuiStyle);
        }
    }

    /// <summary>
    /// Forwards the position to every collider that carries a CInputHandleElement, whatever its
    /// location; each element decides whether the input concerns it. The three handlers below
    /// follow the same pattern.
    /// </summary>
    public void HandleInputMoving(int index, Vector3 position)
    {
        foreach (CTouchCollider collider in m_TouchManager.m_Colliders)
        {
            CInputHandleElement inputHandleElement = collider.GetComponent<CInputHandleElement>();

            if (inputHandleElement != null)
            {
                inputHandleElement.HandleInputMoving(position);
            }
        }
    }

    public void HandleInputShortSelect(Vector3 position)
    {
        foreach (CTouchCollider collider in m_TouchManager.m_Colliders)
        {
            CInputHandleElement inputHandleElement = collider.GetComponent<CInputHandleElement>();

            if (inputHandleElement != null)
            {
                inputHandleElement.HandleInputShortSelect(position);
            }
        }
    }

    public void HandleInputLongSelect(Vector3 position)
    {
        foreach (CTouchCollider collider in m_TouchManager.m_Colliders)
        {
            CInputHandleElement inputHandleElement = collider.GetComponent<CInputHandleElement>();

            if (inputHandleElement != null)
            {
                inputHandleElement.HandleInputLongSelect(position);
            }
        }
    }

    public void HandleInputReleased(Vector3 position)
    {
        foreach (CTouchCollider collider in m_TouchManager.m_Colliders)
        {
            CInputHandleElement inputHandleElement = collider.GetComponent<CInputHandleElement>();

            if (inputHandleElement != null)
            {
                inputHandleElement.HandleInputReleased(position);
            }
        }
    }

    /// <summary>
    /// False while the show/hide animator is in its Hide state or this object is inactive.
    /// </summary>
    public bool IsActive()
    {
        bool isHidden = m_ShowHideAnimator.GetState() == CShowHideAnimator.EState.Hide;
        return !isHidden && this.gameObject.activeSelf;
    }

    /// <summary>
    /// Detaching and clearing m_CurrentStep lets Update start polling the next index on the
    /// following frame.
    /// </summary>
    private void OnCurrentStepFinished()
    {
        m_CurrentStep.OnFinished -= OnCurrentStepFinished;
        m_CurrentStep = null;
        ++m_CurrentStepIndex;
    }

    private void StopTutorials()
    {
        this.enabled = false;
        // Clearing the list keeps Update idle even if the component is re-enabled without
        // StartTutorials.
        m_CurrentSteps = null;

        if (OnTutorialFinished != null)
            OnTutorialFinished();
    }

    public void Activate(ETutorialType tutorialType, bool reset)
    {
        // Set correct tutorial
        if (m_TutorialType != tutorialType || m_TutorialType == null || reset)
        {
            // Runs when the type changes, on the first call, or when reset is requested. The old
            // step is stopped and detached so its OnFinished cannot advance the new list's index.
            StopCurrentStep(true);

            if (m_CurrentStep != null)
            {
                m_CurrentStep.OnFinished -= OnCurrentStepFinished;
                m_CurrentStep = null;
            }

            m_TutorialType = tutorialType;

            Mesh tutorialMesh = null;
            float size = 0f;
            switch (m_TutorialType.Value)
            {
                case ETutorialType.Career:
                    // Without reset, resumes from the index Deactivate stored for this type.
                    StartTutorials(m_CareerSteps, reset ? 0 : m_CareerStepIndex);
                    
                    tutorialMesh = m_CareerTutorialMesh;
                    size = 220f;

                    m_OffsetY = -36f;

                    break;

                case ETutorialType.Game:
                    StartTutorials(m_GameBoardSteps, reset ? 0 : m_GameBoardStepIndex);

                    tutorialMesh = m_GameBoardTutorialMesh;
                    size = 256f;

                    m_OffsetY = 0f;
                    
                    break;
            }

            gameObject.GetComponent<MeshFilter>().mesh = tutorialMesh;

            // Show slides the panel to y = 512 − size and hide to 512 + size: 256 and 768 for the
            // game board, 292 and 732 for career.
            m_ShowHideAnimator.m_ShowAnimator.m_Animations[0].m_ValueToAnimate =
                    new Vector3(0f, 512f - size, gameObject.transform.position.z);
            m_ShowHideAnimator.m_HideAnimator.m_Animations[0].m_ValueToAnimate =
                    new Vector3(0f, 512f + size, gameObject.transform.position.z);

            // Buttons go to y 199 for the game board and 163 for career.
            FixButtonPosition(m_DisableTutorialButton, 199f + m_OffsetY);
            FixButtonPosition(m_SkipTutorialButton, 199f + m_OffsetY);

            // After a switch the panel starts from its hidden state.
            m_ShowHideAnimator.Hide(true);
        }
        else // Replugged into same tutorial
        {
            // Same type without reset: the running step is resumed, not restarted.
            if (m_CurrentStep != null)
            {
                m_CurrentStep.UnPause();
            }
        }

        gameObject.SetActive(true);
    }
    
    public void Deactivate()
    {
        // An inactive object gets no Update or OnGUI calls, so the paused step is not polled
        // meanwhile.
        gameObject.SetActive(false);

        if (m_CurrentStep != null)
        {
            m_CurrentStep.Pause();
        }

        if (m_TutorialType != null)
        {
            switch (m_TutorialType.Value)
            {
                case ETutorialType.Career:
                    // Stored so a later Activate without reset resumes at this step.
                    m_CareerStepIndex = m_CurrentStepIndex;
                    break;

                case ETutorialType.Game:
                    m_GameBoardStepIndex = m_CurrentStepIndex;
                    break;
            }
        }
    }

    public void SetButtonsEnabled(bool isEnable)
    {
        // Only the buttons' touch colliders change, so IsTouched reports false for them while
        // disabled.
        m_SkipTutorialButton.m_InputHandleElement.m_TouchCollider.m_Touchable = isEnable;
        m_DisableTutorialButton.m_InputHandleElement.m_TouchCollider.m_Touchable = isEnable;
    }

    private void StartTutorials(List<CTutorialStep> steps, int stepIndex)
    {
        // Turns Update back on after StopTutorials or the disable button switched the component
        // off.
        this.enabled = true;

        m_CurrentStepIndex = stepIndex;
        m_CurrentSteps = steps;
    }

    private void FixButtonPosition(CGuiButton button, float positionY)
    {
        Vector3 localPosition = button.gameObject.transform.localPosition;
        localPosition.y = positionY;
        button.gameObject.transform.localPosition = localPosition;
    }

    /// <summary>
    /// Indices assume at least four game board steps and one career step, with the listed parts
    /// present. Game board steps follow the pinch grid's active row: step 0 plays until a pinch
    /// touch happens, step 1 when row 0 is full, step 2 on row 1, step 3 on row 2. Steps 0 to 2 are
    /// skipped once play has moved past them; step 3 never is.
    /// </summary>
    private void InitTutorials()
    {
        m_GameBoardSteps[0].m_ConditionToSkip = () => { return m_GameLogic.GetGameBoard().WasPinchTouched(); };
        m_GameBoardSteps[0].m_ConditionToPlay = () => { return !m_GameLogic.GetGameBoard().WasPinchTouched(); };
        m_GameBoardSteps[0].m_Parts[0].m_Sound = CAudioManager.Instance.m_Tutorial_1;

        m_GameBoardSteps[1].m_ConditionToSkip = () => { return m_GameLogic.GetGameBoard().m_PinchGrid.m_ActiveRow > 0; };
        m_GameBoardSteps[1].m_ConditionToPlay = () => { return m_GameLogic.GetGameBoard().m_PinchGrid.m_ActiveRow == 0
            && m_GameLogic.GetGameBoard().m_PinchGrid.GetActiveRow().IsFull(); };
        m_GameBoardSteps[1].m_Parts[0].m_Sound = CAudioManager.Instance.m_Tutorial_2;

        m_GameBoardSteps[2].m_ConditionToSkip = () => { return m_GameLogic.GetGameBoard().m_PinchGrid.m_ActiveRow > 1; };
        m_GameBoardSteps[2].m_ConditionToPlay = () => { return m_GameLogic.GetGameBoard().m_PinchGrid.m_ActiveRow == 1; };
        m_GameBoardSteps[2].m_Parts[0].m_Sound = CAudioManager.Instance.m_Tutorial_3;
        m_GameBoardSteps[2].m_Parts[1].m_Sound = CAudioManager.Instance.m_Tutorial_4;

        m_GameBoardSteps[3].m_ConditionToSkip = () => { return false; };
        m_GameBoardSteps[3].m_ConditionToPlay = () => { return m_GameLogic.GetGameBoard().m_PinchGrid.m_ActiveRow == 2; };
        m_GameBoardSteps[3].m_Parts[0].m_Sound = CAudioManager.Instance.m_Tutorial_5;

        // The career step has no real condition and plays as soon as the career tutorial starts.
        m_CareerSteps[0].m_ConditionToSkip = () => { return false; };
        m_CareerSteps[0].m_ConditionToPlay = () => { return true; };
        m_CareerSteps[0].m_Parts[0].m_Sound = CAudioManager.Instance.m_Tutorial_7;
    }

    /// <summary>
    /// Only the two enabled flags are restored; step progress is not part of the settings.
    /// </summary>
    public void Load(SavedGame.SavedGameSettings settings)
    {
        m_GameBoardTutorialEnabled = settings.TutorialGameEnabled;
        m_CareerTutorialEnabled = settings.TutorialCareerEnabled;
    }

    public void Save(SavedGame.SavedGameSettings settings)
    {
        settings.TutorialGameEnabled = m_GameBoardTutorialEnabled;
        settings.TutorialCareerEnabled = m_CareerTutorialEnabled;
    }

    private void OnDestroy()
    {
        // Drops all subscribers so the event holds no references after destruction.
        OnTutorialFinished = null;
    }
}
