/*
 * Holds the chosen game difficulty and the volume sliders, and routes to the career, score and
 * social screens and to the screen at index 0. m_Difficulty is saved and loaded through
 * SavedGameSettings and read by other screens through GetDifficulty. A difficulty change quits the
 * current game, asking for confirmation first when a paused game has pinches on its grid. The
 * cheat box hides board parts, and each toggle of the no-save box resets achievements and consumes
 * the ad-removal purchase.
 */
using UnityEngine;

public class CGameScreenSettings : CGameScreen
{
	public CDifficultySetting m_DifficultySetting;
	public CAudioSetting m_AudioSetting;
	
	public CButtonWithDiode m_CareerButton;
	public CButtonWithDiode m_ScoreButton;
	public CGuiButton m_BackButton;
	public CGuiButton m_SocialButton;
	
	public CGuiCheckbox m_CheatButton;
	public CGuiCheckbox m_NoSaveButton;
	
	/// <summary>
	/// Easy until Load or a difficulty button sets another value.
	/// </summary>
	private EGameDifficulty m_Difficulty = EGameDifficulty.Easy;
	
	protected override void StartInternal()
	{
		foreach (CDifficultyButton button in m_DifficultySetting.m_DifficultyButtons)
        {
            button.OnSelect += HandleDifficultyButtonOnSelect;
        }
		
		m_CareerButton.OnClick += HandleCareerButtonClick;
		m_CareerButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_ScoreButton.OnClick += HandleScoreButtonClick;
		m_ScoreButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_BackButton.OnClick += HandleBackButtonClick;
		m_BackButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_SocialButton.OnClick += HandleSocialButtonClick;
		m_SocialButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_CheatButton.OnCheckedChange += HandleCheat;
		
		// Both handlers run on every toggle, whether to checked or to unchecked, since
		// OnCheckedChange fires on each release.
		m_NoSaveButton.OnCheckedChange += m_GameLogic.m_GameCenter.ResetAchievements;
		m_NoSaveButton.OnCheckedChange += () => {
			if (m_GameLogic.m_InAppPurchasing.IsProductPurchased(EProductType.GetRidOfAds))
			{
				m_GameLogic.m_InAppPurchasing.ConsumeProduct(EProductType.GetRidOfAds);
			}
		};
		// Setting IsChecked from code does not raise OnCheckedChange, so this does not trigger the
		// handlers above.
		m_NoSaveButton.IsChecked = false;
	}
	
	/// <summary>
	/// Checked deactivates the ball, both rotors and the hidden pinch sheet; unchecked activates
	/// them again.
	/// </summary>
	private void HandleCheat()
	{
		bool isChecked = m_CheatButton.IsChecked;
		
		CGameBoard board = m_GameLogic.GetGameBoard();
		board.m_Ball.SetActive(!isChecked);
		board.m_RotorLeft.SetActive(!isChecked);
		board.m_RotorRight.SetActive(!isChecked);
		board.m_PinchHidden.m_Sheet.SetActive(!isChecked);
	}
	
	private void HandleCareerButtonClick()
	{
		((CGameScreenCareer)m_GameLogic.m_Screens[3]).m_BackToScreen = this;
		
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[3]);
	}
	
	private void HandleScoreButtonClick()
	{
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[4]);
	}
	
	private void HandleBackButtonClick()
	{
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[0]);
	}
	
	private void HandleSocialButtonClick()
	{
		// Without an initialized game center the tap only authenticates, and the leaderboards need
		// a further tap.
		if (m_GameLogic.m_GameCenter.IsInitialized())
		{
			m_GameLogic.m_GameCenter.ShowLeaderboards();
		}
		else
		{
            m_GameLogic.m_GameCenter.Authenticate();
		}
	}
	
	private void HandleDifficultyButtonOnSelect(EGameDifficulty newDifficulty)
    {
		// Wrapped in a delegate so the change can run now or after the message box OK; once it
		// runs it always quits the current game.
		System.Action onSelect = () => {
			m_DifficultySetting.SetDifficulty(newDifficulty, false);
			m_Difficulty = newDifficulty;
			
			m_GameLogic.GetGameBoard().QuitGame();
		};
		
		// Confirmation is asked only when a paused game has a non-empty pinch grid; otherwise the
		// change applies at once.
		if (m_GameLogic.GetGameBoard().GetGameState() == EGameState.Pause && !(m_GameLogic.GetGameBoard().m_PinchGrid.IsEmpty()))
		{
			m_GameLogic.m_MessageBox.OnOkClick += onSelect;
			m_GameLogic.m_MessageBox.Show(Texts.ERASE_GAME_SETTINGS.Title, Texts.ERASE_GAME_SETTINGS.Text);
		}
		else
		{
			onSelect();
		}
    }
	
	/// <summary>
	/// Sliders are set from the audio manager on each activation, so they match the current
	/// volumes.
	/// </summary>
	protected override void OnActivatingInternal()
	{
		m_DifficultySetting.SetDifficulty(m_Difficulty, true);
		
		m_AudioSetting.m_MusicVolume.SetVolume(CAudioManager.Instance.GetMusicVolume());
		m_AudioSetting.m_SfxVolume.SetVolume(CAudioManager.Instance.GetSfxVolume());
	}
	
	protected override void OnInputMoving(int index, Vector3 position)
	{
		// Every move and every release goes to both sliders; no filtering happens here.
		m_AudioSetting.m_MusicVolume.UpdateInputPosition(position);
		m_AudioSetting.m_SfxVolume.UpdateInputPosition(position);
	}
	
	protected override void OnInputReleased(Vector3 position)
	{
		m_AudioSetting.m_MusicVolume.HandleLeapPinchReleased();
		m_AudioSetting.m_SfxVolume.HandleLeapPinchReleased();
	}
	
	public EGameDifficulty GetDifficulty()
	{
		return m_Difficulty;
	}
	
	public void Load(SavedGame.SavedGameSettings settings)
	{
		m_Difficulty = settings.GameDifficulty;
	}
	
	public void Save(SavedGame.SavedGameSettings settings)
	{
		settings.GameDifficulty = m_Difficulty;
	}
}
