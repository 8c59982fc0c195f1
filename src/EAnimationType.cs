/// <summary>
/// Animation kinds: a move and a zoom, with no further data.
/// </summary>
public enum EAnimationType
{
    Move,
    Zoom
}
