/// <summary>
/// Difficulty levels; rows keep only the slots whose grid column matches the chosen one.
/// </summary>
public enum EGameDifficulty
{
    Easy,
    Medium,
    Hard
}
