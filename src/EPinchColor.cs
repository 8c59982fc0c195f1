/// <summary>
/// Eight pinch colors; their order indexes CPinch's color table, so the two must match.
/// </summary>
public enum EPinchColor
{
    Red,
    Green,
    Blue,
    Yellow,
    Purple,
    Cyan,
    Orange,
    Pink
}
