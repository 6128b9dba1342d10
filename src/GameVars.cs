/// <summary>
/// Static state shared between scenes: the selected level, coin and distance totals for the current
/// run, and the count of available levels.
/// </summary>
public class GameVars
{
    public static int LevelNo = 1;
    public static int SelectedCharacter;

    //total coins in profiler
    public static int TotalCoins;
    public static bool TestingLevel;
    public static int CoinsCollected;
    public static int RunDistance;
    public static int MaxLevels = 1;
    public static string RunDuration = "0";
}
