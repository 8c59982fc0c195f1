/// <summary>
/// Board state with two values: no game, or a game in progress.
/// </summary>
public enum EGameBoardState
{
    NO_GAME,
    IN_GAME
}
