/*
 * A wire between two career levels whose renderer is shown only while the path is active;
 * CPathChecker sets that state when both of its ends are active.
 */
using UnityEngine;


public class CCareerLevelPath : MonoBehaviour
{
	public CCareerLevel m_Level1;
	public CCareerLevel m_Level2;

	public EGameDifficulty m_Difficulty;

	private tk2dSprite m_Wire;

	private bool m_IsActive;


	void Start()
	{
		UpdateWireState();
	}
	
	public bool IsActive()
	{
		return m_IsActive;
	}

	public void Switch()
	{
		m_IsActive = !m_IsActive;

		UpdateWireState();
	}

	public void SetIsActive(bool isActive)
	{
		m_IsActive  = isActive;
		
		UpdateWireState();
	}

	private void UpdateWireState()
	{
        gameObject.renderer.enabled = m_IsActive;
	}
}
