/*
 * Stores the current difficulty and turns on only the button that matches it; the sound plays on a
 * change but not when isInit is true.
 */
using UnityEngine;


public class CDifficultySetting : MonoBehaviour
{
	public CDifficultyButton[] m_DifficultyButtons;

	private EGameDifficulty m_GameDifficulty;

	
	public void SetDifficulty(EGameDifficulty gameDifficulty, bool isInit)
	{
		m_GameDifficulty = gameDifficulty;
		foreach (CDifficultyButton button in m_DifficultyButtons)
		{
			button.Set(button.m_GameDifficulty == m_GameDifficulty, !isInit);
		}
	}

	public EGameDifficulty GetDifficulty()
	{
		return m_GameDifficulty;
	}
}
