/*
 * Holds string constants, each matching its field name except MovingPlatforms; being const, the
 * values are compiled into callers, so edits need those callers rebuilt.
 */
using UnityEngine;

public class Tags 
{
	public const string Player = "Player";

	public const string Enemy = "Enemy";

	public const string Alarm = "Alarm";

    public const string Player_SRK = "Player_SRK";

    public const string Player_Boman = "Player_Boman";

    public const string Player_Vivan = "Player_Vivan";

    public const string Player_Sonu = "Player_Sonu";

    public const string Player_Abishek = "Player_Abishek";

    public const string Player_Deepika = "Player_Deepika";

	public const string HUD = "HUD";

	public const string PlayerSpawnPoint = "PlayerSpawnPoint";

	public const string Players = "Players";

	public const string AICoverPoint = "AICoverPoint";

	/// <summary>
	/// The field name is plural but the value is singular MovingPlatform; string comparisons use
	/// the value.
	/// </summary>
	public const string MovingPlatforms = "MovingPlatform";

	public const string LevelTile = "LevelTile";

	public const string LevelTiler = "LevelTiler";

	public const string LevelHandler = "LevelHandler";
}
