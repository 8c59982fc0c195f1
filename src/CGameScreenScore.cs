/*
 * Shows the top scores for one difficulty and lets the player drag the score list up and down. On
 * activation it takes the difficulty from the settings screen at index 2; the difficulty buttons
 * here change only which scores are shown. A touch on the score area stores a vertical offset,
 * each move keeps that offset and a release clears it.
 */
using UnityEngine;

public class CGameScreenScore : CGameScreen
{
	public CGuiButton m_BackButton;
	
	public CDifficultySetting m_DifficultySetting;
	public CScore m_Score;
	
	/// <summary>
	/// Gap between the score's y and the touch y when the touch started; null while no drag is in
	/// progress.
	/// </summary>
	private float? m_ScoreTouchedOffsetY;
	
	protected override void StartInternal()
	{
		foreach (CDifficultyButton button in m_DifficultySetting.m_DifficultyButtons)
        {
            button.OnSelect += HandleDifficultyButtonOnSelect;
        }
		
		m_BackButton.OnClick += HandleBackButtonClick;
		m_BackButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_Score.m_TouchedArea.OnTouched += HandleScoreInputHandleElementOnTouched;
	}
	
	private void HandleScoreInputHandleElementOnTouched(GameObject sender, Vector3 position)
	{
		if (!CanHandleInput(position))
        {
            return;
        }
		
		// Example: a score at y 2.0 touched at 1.5 stores 0.5, so a later move to 3.0 puts the
		// score at 3.5.
		m_ScoreTouchedOffsetY = m_Score.transform.position.y - position.y;
	}
	
	private void HandleBackButtonClick()
	{
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[2]);
	}
	
	private void HandleDifficultyButtonOnSelect(EGameDifficulty newDifficulty)
    {
		SetDifficulty(newDifficulty, false);
    }
	
	protected override void OnActivatingInternal()
	{
		CGameScreenSettings settingsScreen = (CGameScreenSettings)m_GameLogic.m_Screens[2];
		SetDifficulty(settingsScreen.GetDifficulty(), true);
	}
	
	private void SetDifficulty(EGameDifficulty gameDifficulty, bool isInit)
	{
		m_DifficultySetting.SetDifficulty(gameDifficulty, isInit);
		m_Score.SetScores(m_GameLogic.GetGameBoard().m_TopScores[gameDifficulty]);
	}
	
	protected override void OnInputMoving(int index, Vector3 position)
	{
		if (!CanHandleInput(position))
        {
            return;
        }
		
		if (m_ScoreTouchedOffsetY != null)
		{
			m_Score.SetPositionY(position.y + m_ScoreTouchedOffsetY.Value);
		}
	}
	
	protected override void OnInputReleased(Vector3 position)
	{
		m_ScoreTouchedOffsetY = null;
	}
	
	/// <summary>
	/// position is not used; input counts only while the back button and the first three difficulty
	/// buttons are all unselected.
	/// </summary>
	private bool CanHandleInput(Vector3 position)
	{
		return !m_BackButton.IsSelected() && !m_DifficultySetting.m_DifficultyButtons[0].IsSelected() && !m_DifficultySetting.m_DifficultyButtons[1].IsSelected() && !m_DifficultySetting.m_DifficultyButtons[2].IsSelected();
	}
}
