/*
 * Holds the board's rows, prepares them all for a difficulty and tracks which row is active.
 */
using UnityEngine;

public class CPinchGrid : MonoBehaviour
{
    public CGridRow[] m_Rows;

    public int m_ActiveRow;

    public void Init(EGameDifficulty gameDifficulty)
    {
        foreach (CGridRow row in m_Rows)
        {
            row.Init(gameDifficulty);
        }
        // Init restarts play at the first row.
        m_ActiveRow = 0;
    }

    public CGridRow GetActiveRow()
    {
        return m_Rows[m_ActiveRow];
    }

    public bool IsEmpty()
    {
        // With no rows, or with every row empty, the grid counts as empty.
        foreach (CGridRow row in m_Rows)
        {
            if (!row.IsEmpty())
            {
                return false;
            }
        }
        return true;
    }
}
