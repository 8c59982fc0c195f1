/// <summary>
/// Purchasable products; each value indexes CInAppPurchasing's SKU array, so order matters.
/// </summary>
public enum EProductType
{
    GetRidOfAds
}
