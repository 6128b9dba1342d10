/// <summary>
/// Collects the string keys under which values are stored, so callers share one spelling;
/// SaveManager passes m_PlayedBefore and m_DiamondScore to PlayerPrefs. Being const fields, the
/// values are compiled into callers, and changing a value points later reads at a new key, leaving
/// data saved under the old one unread.
/// </summary>
public class Prefs
{
	/// <summary>
	/// Separate keys for the sound-effect and music settings.
	/// </summary>
	public const string m_SFX = "SFX";

	public const string m_Music = "MUSIC";

	/// <summary>
	/// SaveManager writes 0 under this key on a first run.
	/// </summary>
	public const string m_DiamondScore = "TotalDiamonds";
	/// <summary>
	/// A missing key reads as 0 in SaveManager, which treats that as a first run and stores 1.
	/// </summary>
	public const string m_PlayedBefore = "PlayedBefore";
	public const string m_TotalStars = "TotalStars";

	/// <summary>
	/// Eight level keys, each with a matching Complete key below, numbered from 1.
	/// </summary>
	public const string m_Level1 = "Level1";
	public const string m_Level2 = "Level2";
	public const string m_Level3 = "Level3";
	public const string m_Level4 = "Level4";
	public const string m_Level5 = "Level5";
	public const string m_Level6 = "Level6";
	public const string m_Level7 = "Level7";
    public const string m_Level8 = "Level8";

    public const string m_Level1Complete = "Level1Complete";
	public const string m_Level2Complete = "Level2Complete";
	public const string m_Level3Complete = "Level3Complete";
	public const string m_Level4Complete = "Level4Complete";
	public const string m_Level5Complete = "Level5Complete";
	public const string m_Level6Complete = "Level6Complete";
	public const string m_Level7Complete = "Level7Complete";
    public const string m_Level8Complete = "Level8Complete";

    /// <summary>
    /// Six keys numbered from 0, unlike the level keys, which start at 1.
    /// </summary>
    public const string m_Char0 = "Char0";
	public const string m_Char1 = "Char1";
	public const string m_Char2 = "Char2";
	public const string m_Char3 = "Char3";
	public const string m_Char4 = "Char4";
	public const string m_Char5 = "Char5";

	public const string m_HealthPack = "HealthPack";
	public const string m_TaserGun = "TaserGun";
	public const string m_Shield = "Shield";

	public const string m_CharlieChampion = "CharlieChampion";
	public const string m_RowdyRohan = "RowdyRohan";
	public const string m_TerrificTammy = "TerrificTammy";
	public const string m_JaggernautJag = "JaggernautJag";
	public const string m_MarvellousMohini = "MarvellousMohini";
	public const string m_NanduNotorious = "NanduNotorious";

	/// <summary>
	/// Three objective keys per level for levels 1 to 8; values spell LevelNObjectiveM while field
	/// names shorten it to Obj.
	/// </summary>
	public const string m_Level1Obj1 = "Level1Objective1";
	public const string m_Level1Obj2 = "Level1Objective2";
	public const string m_Level1Obj3 = "Level1Objective3";

	public const string m_Level2Obj1 = "Level2Objective1";
	public const string m_Level2Obj2 = "Level2Objective2";
	public const string m_Level2Obj3 = "Level2Objective3";

	public const string m_Level3Obj1 = "Level3Objective1";
	public const string m_Level3Obj2 = "Level3Objective2";
	public const string m_Level3Obj3 = "Level3Objective3";

	public const string m_Level4Obj1 = "Level4Objective1";
	public const string m_Level4Obj2 = "Level4Objective2";
	public const string m_Level4Obj3 = "Level4Objective3";

	public const string m_Level5Obj1 = "Level5Objective1";
	public const string m_Level5Obj2 = "Level5Objective2";
	public const string m_Level5Obj3 = "Level5Objective3";

	public const string m_Level6Obj1 = "Level6Objective1";
	public const string m_Level6Obj2 = "Level6Objective2";
	public const string m_Level6Obj3 = "Level6Objective3";

    public const string m_Level7Obj1 = "Level7Objective1";
    public const string m_Level7Obj2 = "Level7Objective2";
    public const string m_Level7Obj3 = "Level7Objective3";

    public const string m_Level8Obj1 = "Level8Objective1";
    public const string m_Level8Obj2 = "Level8Objective2";
    public const string m_Level8Obj3 = "Level8Objective3";

    public const string m_Bank1Tutorial = "Bank1Tutorial";
    public const string m_Bank2Tutorial = "Bank2Tutorial";

    /// <summary>
    /// The stored key is AwardedBonusCoins, not the field name, so look up saved data by this
    /// value.
    /// </summary>
    public const string m_AwardedPoints = "AwardedBonusCoins";
}
