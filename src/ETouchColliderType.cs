/// <summary>
/// Three shape kinds for touch colliders, in a fixed order.
/// </summary>
public enum ETouchColliderType
{
    AABB,
    OBB,
    CIRCLE
}
