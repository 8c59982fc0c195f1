/// <summary>
/// Two game kinds, a normal game and a career game.
/// </summary>
public enum EGameType
{
    Normal,
    Career
}
