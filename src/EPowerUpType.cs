/// <summary>
/// Store items bought with coins; the int values are the item ids of purchase callbacks.
/// </summary>
public enum EPowerUpType
{
    MULTIPLIER,
    MAGNET,
    INVINCIBLE,
    Coins
}
