/// <summary>
/// Kinds of collectable item, with NONE first and so the enum's default value.
/// </summary>
public enum COLLECTABLE_TYPE
{
    NONE,
    COIN,
    STAR
}
