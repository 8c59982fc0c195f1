/// <summary>
/// Pairs a score with its time and sorts higher scores first.
/// </summary>
public class CGameScore : System.IComparable<CGameScore> {
    public int m_Score;
    public System.DateTime m_DateTime;
    public CGameScore(int score, System.DateTime dateTime) {
        m_Score = score;
        m_DateTime = dateTime;
    }
    public int CompareTo(CGameScore other) {
        // Negating reverses the order, so 90 comes before 50.
        return m_Score.CompareTo(other.m_Score) * -1;
    }
}
