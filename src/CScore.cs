/*
 * Scrollable high score list drawn with OnGUI. Rows sit below the object's position, one
 * m_RowHeight apart. Scrolling moves the object up, between its starting height and the point
 * where the last row fills the window.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CScore : MonoBehaviour
{
    /// <summary>
    /// The rank is right-aligned in 2 characters and the score in 7, followed by the date.
    /// </summary>
    private const string SCORE_ROW = "{0,2}. {1,7}   {2}";
    private const string DATE_FORMAT = "d.M.yyyy";

    public CInputHandleElement m_TouchedArea;
    public GUIStyle m_GuiStyle;
    public float m_FontSize = 40f;
    public float m_RowHeight = 50f;
    public int m_VisibleRows = 8;
    public Vector2 m_RowSize = new Vector2(500f, 50f);

    private List<CGameScore> m_Scores = new List<CGameScore>();
    private float m_TopY;

    private void Awake()
    {
        m_TopY = transform.position.y;
    }

    private void Start()
    {
        Utils.FixFontSize(ref m_GuiStyle, m_FontSize);
    }

    private void OnGUI()
    {
        Vector3 position = transform.position;
        for (int i = 0; i < m_Scores.Count; i++)
        {
            Vector3 rowPosition = position + new Vector3(0f, -i * m_RowHeight, 0f);
            // Rows are drawn only inside the window: with a top of 0, a row height of 50 and 8
            // visible rows, y runs from -375 to 25.
            if (rowPosition.y > m_TopY + 0.5f * m_RowHeight || rowPosition.y < m_TopY - (m_VisibleRows - 0.5f) * m_RowHeight)
                continue;

            string date = m_Scores[i].m_DateTime.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
            GUI.Label(Utils.GetRect(rowPosition, m_RowSize), string.Format(SCORE_ROW, i + 1, m_Scores[i].m_Score, date), m_GuiStyle);
        }
    }

    public void SetScores(List<CGameScore> scores)
    {
        // Keeps the caller's list and scrolls back to the top.
        m_Scores = scores;
        SetPositionY(m_TopY);
    }

    public void SetPositionY(float positionY)
    {
        // With 12 scores and 8 visible, the list can scroll up by 4 rows, or 200 units.
        float maxY = m_TopY + (m_Scores.Count > m_VisibleRows ? m_Scores.Count - m_VisibleRows : 0) * m_RowHeight;

        Vector3 position = transform.position;
        position.y = Mathf.Clamp(positionY, m_TopY, maxY);
        transform.position = position;
    }
}
