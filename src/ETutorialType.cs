/// <summary>
/// Tutorial kinds, one for the game and one for the career.
/// </summary>
public enum ETutorialType
{
    Game,
    Career
}
