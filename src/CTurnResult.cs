/// <summary>
/// Counts of orange and white results; the constructor takes orange first.
/// </summary>
public class CTurnResult
{
    public int m_OrangeCount;
    public int m_WhiteCount;

    public CTurnResult(int orangeCount, int whiteCount)
    {
        m_OrangeCount = orangeCount;
        m_WhiteCount = whiteCount;
    }
}
