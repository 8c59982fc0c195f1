/// <summary>
/// Game lifecycle values, from no game through play and pause to the end.
/// </summary>
public enum EGameState
{
    None,
    Play,
    Pause,
    End
}
