/*
 * A node on a career map, linked to neighbouring nodes through CCareerLevelPath objects, with a
 * bulb sprite that is shown while the level is active and can be set blinking. Activating a level
 * hands it to CPathChecker, which walks the connected levels, lights the paths between active ones
 * and updates which levels stay touchable.
 */
using UnityEngine;


public class CCareerLevel : MonoBehaviour
{
	public CCareerLevelPath[] m_Paths;

	public int m_Level;
	public int m_PercentAddon;
		
	public tk2dSprite m_Bulb;


	private bool m_IsActive;

	private bool m_IsBlinking = false;
	private float m_TimeFromBlink = 0.0f;
	private float m_BlinkTime = 0.25f;


	void Start()
	{
		UpdateBulbState();
	}

	void Update()
	{
		if (m_IsBlinking)
		{
			m_TimeFromBlink += Time.deltaTime;
			if (m_TimeFromBlink >= m_BlinkTime)
			{
				m_TimeFromBlink = 0.0f;
				// Toggles the bulb every m_BlinkTime seconds, so with 0.25 one full on/off cycle
				// takes 0.5 s.
				m_Bulb.renderer.enabled = !m_Bulb.renderer.enabled;
			}
		}
	}

	/// <summary>
	/// Returns the lowest difficulty among paths whose far end is active; with no paths or no
	/// active neighbour the result stays Hard.
	/// </summary>
	public EGameDifficulty GetMinDifficulty()
	{
		EGameDifficulty minD = EGameDifficulty.Hard;
		foreach (CCareerLevelPath path in m_Paths)
		{
			CCareerLevel otherLevel = (path.m_Level1 != this) ? path.m_Level1 : path.m_Level2;
			if (otherLevel.IsActive() && path.m_Difficulty < minD)
			{
				minD = path.m_Difficulty;
			}
		}

		return minD;
	}

	public void SetIsBlinking(bool isBlinking)
	{
		m_IsBlinking = isBlinking;
		if (m_IsBlinking)
		{
			m_TimeFromBlink = 0.0f;
			m_Bulb.renderer.enabled = true;
		}
		else
		{
			UpdateBulbState();
		}
	}

	public bool IsActive()
	{
		return m_IsActive;
	}

	public void Switch()
	{
		SetIsActive(!m_IsActive);
	}

	public void SetIsActive(bool isActive)
	{
		m_IsActive = isActive;
		
		UpdateBulbState();

		if (isActive)
		{
			CPathChecker.CheckPath(this);
		}
	}

	public void SetEnabled(bool isEnabled)
	{
		CTouchCollider collider = GetComponent<CTouchCollider>();
		if (collider != null)
		{
			collider.m_Touchable = isEnabled;
		}
	}

	private void UpdateBulbState()
	{
		m_Bulb.renderer.enabled = m_IsActive;
	}
}
