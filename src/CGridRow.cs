/*
 * A guessed row of pinches that can check itself for repeated colors and score itself against the
 * correct row.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGridRow : CPinchRow
{
	public CRowScore m_RowScore;

    /// <summary>
    /// Shared by all rows and cleared at the start of each Compare call.
    /// </summary>
    private static readonly List<EPinchColor> m_Calculated = new List<EPinchColor>();
    private static readonly List<int> m_Positions = new List<int>();

    public override void Init(EGameDifficulty gameDifficulty)
    {
        base.Init(gameDifficulty);

        m_RowScore.Clear();
    }

	/// <summary>
	/// Pairwise check that returns true as soon as any two slots hold the same color, and false for
	/// fewer than two slots.
	/// </summary>
	public bool HasDoubles()
	{
		for (int i = 0; i < m_PinchSlots.Length - 1; i++)
		{
			EPinchColor color = m_PinchSlots[i].GetPinch().m_PinchColor;
			
			for (int j = i + 1; j < m_PinchSlots.Length; j++)
			{
				if (color == m_PinchSlots[j].GetPinch().m_PinchColor)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// White counts the same color in the same slot; the second pass counts color matches, and
	/// subtracting white leaves orange as right colors in wrong slots. Example: correct R G B Y
	/// against guess G R B W gives white 1, three matches and orange 2.
	/// </summary>
	public CTurnResult Compare(CPinchRow correctRow)
	{
		int orangeCount = 0;
		int whiteCount = 0;

        m_Calculated.Clear();
        m_Positions.Clear();
		
        // This row is indexed by the correct row's positions, so it needs at least as many slots.
        for (int i = 0; i < correctRow.m_PinchSlots.Length; i++)
        {
			EPinchColor pinchColor = correctRow.m_PinchSlots[i].GetPinch().m_PinchColor;
			
            if (pinchColor == m_PinchSlots[i].GetPinch().m_PinchColor)
            {
				whiteCount++;
            }
        }

        for (int i = 0; i < correctRow.m_PinchSlots.Length; i++)
        {
			EPinchColor pinchColor = correctRow.m_PinchSlots[i].GetPinch().m_PinchColor;

			for (int j = 0; j < m_PinchSlots.Length; j++)
			{
				EPinchColor color = m_PinchSlots[j].GetPinch().m_PinchColor;
				
				if (pinchColor == color)
				{
					if (!m_Calculated.Contains(pinchColor) || !m_Positions.Contains(j))
					{
						orangeCount++;
						m_Calculated.Add(pinchColor);
						m_Positions.Add(j);
						break;
					}
				}
			}
        }
		
		orangeCount -= whiteCount;

		return new CTurnResult(orangeCount, whiteCount);
	}
}
