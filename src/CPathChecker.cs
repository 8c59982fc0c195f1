/*
 * Breadth-first walk over career levels from one starting level. Each active level it reaches
 * becomes untouchable, its paths are lit when the other end is active, and its neighbours are
 * queued; each inactive level it reaches becomes touchable.
 */
using System.Collections.Generic;


public static class CPathChecker
{
	private static HashSet<CCareerLevel> m_CheckedLevels = new HashSet<CCareerLevel>();
	private static Queue<CCareerLevel> m_LevelsToCheck = new Queue<CCareerLevel>();

	public static void CheckPath(CCareerLevel level)
	{
		m_LevelsToCheck.Clear();
		m_CheckedLevels.Clear();

		m_LevelsToCheck.Enqueue(level);
		while (m_LevelsToCheck.Count > 0)
		{
			CCareerLevel checkedLevel = m_LevelsToCheck.Dequeue();
			// The checked set prevents revisits, so the walk still ends when the map contains
			// cycles.
			if (!m_CheckedLevels.Contains(checkedLevel))
			{
				if (checkedLevel.IsActive())
				{
					checkedLevel.SetEnabled(false);

					foreach (CCareerLevelPath path in checkedLevel.m_Paths)
					{
						CCareerLevel otherLevel = (path.m_Level1 != checkedLevel) ? path.m_Level1 : path.m_Level2;

						path.SetIsActive(otherLevel.IsActive());

						m_LevelsToCheck.Enqueue(otherLevel);
					}
				}
				else
				{
					checkedLevel.SetEnabled(true);
				}

				m_CheckedLevels.Add(checkedLevel);
			}
		}
	}
}
