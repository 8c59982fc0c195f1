/*
 * Drives the main menu screen. It picks which shoulder buttons to offer from the game board's
 * state, toggles the help doors and lamp, and hands off to the settings, the career screen or the
 * game board. Activation starts the lamp, music, rain and an ad, then calls ResolveShoulders;
 * StartInternal wires every button and animation event. Starting a game runs this screen's hide
 * animation alongside the board's show animation, and the board is activated only when this
 * screen's animator completes. OpenDoors turns the lamp off and CloseDoors turns it on, and drags
 * reach the doors only while neither corner button is selected.
 */
using UnityEngine;

public class CGameScreenMainMenu : CGameScreen
{
	public CGameMainMenuLamp m_Lamp;
	public CDoors m_Doors;

	public CGuiButton m_SettingsButton;
	public CGuiCheckbox m_InfoButton;
	
	public CShoulder m_ShoulderSinglePlay;
	public CShoulder m_ShoulderCareerPlay;
	
	public CShoulder m_ShoulderContinueSingle;
	public CShoulder m_ShoulderNewGame;
	public CShoulder m_ShoulderGameMenu;
	
	public CShoulder m_ShoulderContinueCareer;
	public CShoulder m_ShoulderQuitCareer;
	
	public CShoulder m_ShoulderGetRidOff;
	
	public CAnimator m_ShowGameBoardAnimator;
	public CAnimator m_ShowMainMenuAnimator;
	public CFadeAnimator m_FadeAnimator;
	
	/// <summary>
	/// Clears menu content for the switch to the game board; the board itself is activated later by
	/// HandleShowGameBoardAnimationCompleted when this animator finishes.
	/// </summary>
	public void StartShowGameBoardAnimation()
	{
		HideShoulders();
		
		m_ShowGameBoardAnimator.StopAnimations();
		m_ShowGameBoardAnimator.StartAnimations(0.4f);
		
		ShowHideButtons(false);
		
		// Alpha is set to 1 first so the fade starts from fully visible whatever the previous
		// alpha was.
		m_FadeAnimator.SetAlpha(1.0f);
		m_FadeAnimator.Fade(0.0f, 0.35f, 0.4f);
	}
	
	/// <summary>
	/// Brings the menu back after play: it is shown at 1.7 scale for the show animator, the doors
	/// are opened with isSet true and then closed with isSet false, and the corner buttons are
	/// shown again.
	/// </summary>
	public void StartShowMainMenuAnimation()
	{
		Show();
		
		gameObject.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
		
		m_ShowMainMenuAnimator.StopAnimations();
		m_ShowMainMenuAnimator.StartAnimations(0f);
		
		OpenDoors(false, true);
		CloseDoors(false);
		
		ShowHideButtons(true);
		
		m_FadeAnimator.SetAlpha(0f);
		m_FadeAnimator.Fade(1f, 0.35f, 0f);
	}
	
	public void OpenHelp()
	{
		// Setting IsChecked from code does not raise OnCheckedChange, because only a release
		// raises it, so the doors are opened here directly.
		m_InfoButton.IsChecked = true;
		
		OpenDoors(true, false);
		// OpenDoors has already called HideShoulders(); this second call with true runs Reset on
		// each shoulder.
		HideShoulders(true);
	}
	
	/// <summary>
	/// Restores the base state: normal scale, full alpha, doors closed with isSet true and corner
	/// buttons shown.
	/// </summary>
	public void SetDefaultState()
	{
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		m_FadeAnimator.SetAlpha(1.0f);
		
		CloseDoors(true);
		ShowHideButtons(true);
	}
	
	private void ShowHideButtons(bool show)
	{
		CShowHideAnimator settingsShowHideAnimator = m_SettingsButton.GetComponent<CShowHideAnimator>();
		CShowHideAnimator infoShowHideAnimator = m_InfoButton.GetComponent<CShowHideAnimator>();
		
		if (show)
		{
			settingsShowHideAnimator.Show();
			infoShowHideAnimator.Show();
		}
		else
		{
			settingsShowHideAnimator.Hide();
			infoShowHideAnimator.Hide();
		}
	}
	
	/// <summary>
	/// Music, rain and shoulders are set on every activation, because the board state may differ
	/// from the last time the screen was shown.
	/// </summary>
	protected override void OnActivatedInternal()
	{
		SetLamp(true);
		SetMusic();
		
		CAudioManager.Instance.m_MainMenu_Rain.Play();
		
		ResolveShoulders();
		
		m_GameLogic.m_Advertising.Show(EAdvertisingType.Chartboost);
	}
	
	protected override void OnDeactivatedInternal()
	{
		CAudioManager.Instance.m_MainMenu_Rain.Stop();
	}
	
	/// <summary>
	/// The lamp goes off while deactivating; the rain stops only once deactivation is done.
	/// </summary>
	protected override void OnDeactivatingInternal()
	{
		SetLamp(false);
	}
	
	protected override void OnInputMoving(int index, Vector3 position)
	{
		// Pressing the settings button or the info box therefore does not also drag the doors.
		if (CanHandleDoors())
		{
			m_Doors.OnInputMoving(position);
		}
	}
	
	protected override void StartInternal()
	{
		m_SettingsButton.OnClick += HandleM_SettingsButtonHandleElementOnSelected;
		m_InfoButton.OnCheckedChange += HandleM_InfoButtonHandleElementOnSelected;
		
		m_ShowGameBoardAnimator.OnAnimationCompleted += HandleShowGameBoardAnimationCompleted;
		m_ShowMainMenuAnimator.OnAnimationCompleted += HandleShowMainMenuAnimationCompleted;
		
		m_SettingsButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_InfoButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		m_ShoulderSinglePlay.m_Button.OnClick += SinglePlay;
		m_ShoulderCareerPlay.m_Button.OnClick += CareerPlay;
		m_ShoulderContinueSingle.m_Button.OnClick += Continue;
		m_ShoulderNewGame.m_Button.OnClick += SinglePlay;
		m_ShoulderGameMenu.m_Button.OnClick += QuitGame;
		m_ShoulderContinueCareer.m_Button.OnClick += Continue;
		m_ShoulderQuitCareer.m_Button.OnClick += QuitGame;
		m_ShoulderGetRidOff.m_Button.OnClick += GetRidOff;
		
		m_ShoulderSinglePlay.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderCareerPlay.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderContinueSingle.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderNewGame.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderGameMenu.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderContinueCareer.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderQuitCareer.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		m_ShoulderGetRidOff.m_Button.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
		
		// Opening the doors for the game is tied to the completion of the info button's hide
		// animator.
		CShowHideAnimator infoShowHideAnimator = m_InfoButton.GetComponent<CShowHideAnimator>();
		infoShowHideAnimator.m_HideAnimator.OnAnimationCompleted += OpenDoorsForGame;
		
		// The ad-removal shoulder is activated and made touchable here; ResolveShoulders and
		// OnPurchasedProductsChanged then only show or hide it.
		m_ShoulderGetRidOff.gameObject.SetActive(true);
		m_ShoulderGetRidOff.m_Button.m_InputHandleElement.m_TouchCollider.m_Touchable = true;
		
		m_GameLogic.m_InAppPurchasing.OnPurchasedProductsChanged += OnPurchasedProductsChanged;
	}
	
	private void OnPurchasedProductsChanged()
	{
		// Purchase changes that arrive while this screen is not ACTIVATED are ignored;
		// ResolveShoulders checks the purchase again on the next activation.
		if (m_GameScreenState == EGameScreenState.ACTIVATED)
		{
			if (m_GameLogic.m_InAppPurchasing.IsProductPurchased(EProductType.GetRidOfAds))
			{
				m_ShoulderGetRidOff.Hide();
			}
			else
			{
				m_ShoulderGetRidOff.Show();
			}
		}
	}
	
	private void OpenDoorsForGame()
	{
		OpenDoors(false, false);
	}
	
	private void SetMusic()
	{
		// A paused game on the board selects the pause theme; any other state selects the normal
		// theme.
		if (m_GameLogic.GetGameBoard().GetGameState() == EGameState.Pause)
		{
			CAudioManager.Instance.PlayMusic(CAudioManager.Instance.m_MainMenu_Music_PauseTheme);
		}
		else
		{
			CAudioManager.Instance.PlayMusic(CAudioManager.Instance.m_MainMenu_Music_Theme);
		}
	}
	
	private void SinglePlay()
	{
		// Starts a fresh Normal game at the difficulty held by the settings screen at index 2,
		// then runs the transition.
		m_GameLogic.GetGameBoard().StartNewGame(((CGameScreenSettings)m_GameLogic.m_Screens[2]).GetDifficulty(), EGameType.Normal);
		StartGame();
	}
	
	/// <summary>
	/// The career screen at index 3 is told to return here before the transition starts.
	/// </summary>
	private void CareerPlay()
	{
		HideShoulders();
		
		((CGameScreenCareer)m_GameLogic.m_Screens[3]).m_BackToScreen = this;
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[3]);
	}
	
	private void QuitGame()
	{
		// The board quits first so that ResolveShoulders and SetMusic read the state after
		// quitting.
		m_GameLogic.GetGameBoard().QuitGame();
		ResolveShoulders();
		SetMusic();
	}
	
	/// <summary>
	/// Resumes the paused game as it is; only the transition runs and no new game is started.
	/// </summary>
	private void Continue()
	{
		StartGame();
	}
	
	private void GetRidOff()
	{
		m_GameLogic.m_InAppPurchasing.PurchaseProduct(EProductType.GetRidOfAds);
	}
	
	private void HandleShowGameBoardAnimationCompleted()
	{
		// Board activation waits for this screen's game board animator to complete, so the board
		// is not live during the transition.
		m_GameLogic.GetGameBoard().Activate();
	}
	
	private void HandleShowMainMenuAnimationCompleted()
	{
	}
	
	private void HandleM_SettingsButtonHandleElementOnSelected()
	{
		HideShoulders();
		
		// Unchecking from code raises no OnCheckedChange, so the help doors are closed explicitly
		// on the next line.
		m_InfoButton.IsChecked = false;
		
		CloseDoors(true);
		m_GameLogic.m_ScreenTransition.TransiteToScreen(this, m_GameLogic.m_Screens[2]);
	}
	
	/// <summary>
	/// Runs after the checkbox has toggled, so IsChecked already holds the new value: checked opens
	/// the doors to help, unchecked closes them and brings the shoulders back.
	/// </summary>
	private void HandleM_InfoButtonHandleElementOnSelected()
	{
		if (m_InfoButton.IsChecked)
		{
			OpenDoors(true, false);
		}
		else
		{
			CloseDoors(false);
			ResolveShoulders();
		}
	}
	
	private void PlayShouldersSound()
	{
		CAudioManager.Instance.m_Shared_Paws.PlayOneShot(CAudioManager.Instance.m_Shared_Paws.clip);
	}
	
	/// <summary>
	/// A paused Normal game gives continue, new game and game menu; a paused game of another type
	/// gives continue and quit career; no paused game gives single and career play. All shoulders
	/// are hidden first so the sets never mix, and the ad-removal shoulder is added unless that
	/// product is purchased.
	/// </summary>
	private void ResolveShoulders()
	{
		HideShoulders();
		
		if (m_GameLogic.GetGameBoard().GetGameState() == EGameState.Pause)
		{
			if (m_GameLogic.GetGameBoard().GetGameType() == EGameType.Normal)
			{
				m_ShoulderContinueSingle.Show();
				m_ShoulderNewGame.Show();
				m_ShoulderGameMenu.Show();
			}
			else
			{
				m_ShoulderContinueCareer.Show();
				m_ShoulderQuitCareer.Show();
			}
		}
		else
		{
			m_ShoulderSinglePlay.Show();
			m_ShoulderCareerPlay.Show();
		}
		
		if (!m_GameLogic.m_InAppPurchasing.IsProductPurchased(EProductType.GetRidOfAds))
		{
			m_ShoulderGetRidOff.Show();
		}
		PlayShouldersSound();
	}
	
	/// <summary>
	/// isSet false calls Hide on each of the eight shoulders; isSet true calls Reset on each
	/// instead.
	/// </summary>
	private void HideShoulders(bool isSet = false)
	{
		if (!isSet)
		{
			m_ShoulderSinglePlay.Hide();
			m_ShoulderCareerPlay.Hide();
			
			m_ShoulderContinueSingle.Hide();
			m_ShoulderNewGame.Hide();
			m_ShoulderGameMenu.Hide();
			
			m_ShoulderContinueCareer.Hide();
			m_ShoulderQuitCareer.Hide();
			
			m_ShoulderGetRidOff.Hide();
		}
		else
		{
			m_ShoulderSinglePlay.Reset();
			m_ShoulderCareerPlay.Reset();
			
			m_ShoulderContinueSingle.Reset();
			m_ShoulderNewGame.Reset();
			m_ShoulderGameMenu.Reset();
			
			m_ShoulderContinueCareer.Reset();
			m_ShoulderQuitCareer.Reset();
			
			m_ShoulderGetRidOff.Reset();
		}
	}
	
	private bool CanHandleDoors()
	{
		if (!m_SettingsButton.IsSelected() && !m_InfoButton.IsSelected())
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Every door opening also hides the shoulders and turns the lamp off.
	/// </summary>
	private void OpenDoors(bool showDoorsBehind, bool isSet)
	{
		HideShoulders();
		
		m_Doors.OpenDoors(showDoorsBehind, isSet);
		m_Lamp.SetStatus(false);
	}

	private void CloseDoors(bool isSet)
	{
		m_Doors.CloseDoors(isSet);
		m_Lamp.SetStatus(true);
	}
	
	/// <summary>
	/// Both animations start together: this screen's hide and the board's show.
	/// </summary>
	private void StartGame()
	{
		StartShowGameBoardAnimation();
		m_GameLogic.GetGameBoard().StartShowGameBoardAnimation();
	}
	
	protected override void UpdateInternal()
	{
		// Restarts the rain whenever it has stopped, so it keeps looping while this screen
		// updates.
		if (!CAudioManager.Instance.m_MainMenu_Rain.isPlaying)
		{
			CAudioManager.Instance.m_MainMenu_Rain.Play();
		}
	}
	
	private void SetLamp(bool isOn)
	{
		m_Lamp.SetStatus(isOn);
	}
}
