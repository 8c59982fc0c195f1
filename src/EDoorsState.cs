/// <summary>
/// Four door states, two in motion and two at rest.
/// </summary>
public enum EDoorsState
{
    Opening,
    Opened,
    Closing,
    Closed
}
