/// <summary>
/// Five purchasable coin items, Coins_Level1 through Coins_Level5.
/// </summary>
public enum IAPItems
{
    Coins_Level1,
    Coins_Level2,
    Coins_Level3,
    Coins_Level4,
    Coins_Level5
}
