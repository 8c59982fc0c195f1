/// <summary>
/// Two advertising provider kinds; the enum holds only these values.
/// </summary>
public enum EAdvertisingType
{
    Chartboost,
    SponsorPay
}
