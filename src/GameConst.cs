/*
 * Gathers the game's fixed strings and tuning numbers in one place: resource paths, tag and scene
 * names, preference keys, timers and limits, reward odds, plugin identifiers, share text,
 * messages, and analytics page and event names. Other code reads these members by name. Const
 * members are fixed at build time, while static fields are shared values that any code can
 * reassign, with the change seen everywhere for the rest of the session.
 */
using UnityEngine;

public class GameConst
{
	/// <summary>
	/// Each JSON path begins with a slash, so it is appended to a base directory string; as the
	/// second argument to Path.Combine it would drop the base, because the path is rooted.
	/// </summary>
	public const string enemyDataJson = "/Resources/Enemy/EnemyDataJson.json";
	public const string bossDataJson = "/Resources/Enemy/Boss/BossDataJson.json";
	public const string playerDataJson = "/Resources/Player/PlayerDataJson.json";
	public const string levelDataJson = "/Resources/Level/LevelDataJson.json";
	/// <summary>
	/// Ends with a slash so a file name can be concatenated directly: enemyPrefabsPath + "X.prefab"
	/// gives Assets/Prefabs/Enemies/X.prefab.
	/// </summary>
	public const string enemyPrefabsPath = "Assets/Prefabs/Enemies/";
	public const int AdDisplayPossibility = 3;
	public const float PlayerDifficultyIncreaseGap = 30f;

	public static class Tag
	{
		/// <summary>
		/// Values must match tags defined in the Unity tag list exactly, because tag comparison is
		/// case-sensitive.
		/// </summary>
		public const string GameController = "GameController";
		public const string HUD = "HUD";
		public const string Player = "Player";
		public const string MainCamera = "MainCamera";
		public const string LevelEndTrigger = "LevelEndTrigger";
		public const string MultiplayerManager = "MultiplayerManager";
		public const string NetworkPlayer = "NetworkPlayer";
		public const string LevelHandler = "LevelHandler";
		public const string MultiplayerHUD = "MultiplayerHUD";
		public const string DeadEndCollider = "DeadEndCollider";
		public const string Obstacles = "Obstacles";

		/// <summary>
		/// These two are static rather than const, so they can be reassigned but cannot be switch
		/// case labels; the value here is spelled differently from the field name, and only the
		/// value is matched.
		/// </summary>
		public static string CollectibleHandler = "CollectableHandler";
		public static string Coin= "Coin";
	}
	
	public static class Levels
	{
		public const string SinglePlayerLevel = "SinglePlayerGame";
		public const string MultiPlayerLevel = "Multiplayer";
		public const string MainMenu = "MainMenu";	
		/// <summary>
		/// A prefix only, not a full scene name.
		/// </summary>
		public const string Level_Prefix = "level_";
		public const string TutorialLevel = "Tutorial";
	}
	
	public static class Prefs
	{
		public const string PlayerData = "Pref_PlayerData";	
		/// <summary>
		/// Unlike its neighbours, this is a constant flag rather than a storage key, so it stays
		/// true in every build.
		/// </summary>
		public const bool isTutorial = true;
		
		public const string SoundIsMute	= "Pref_Sound_IsMute";
		public const string MusicIsMute = "Pref_Music_IsMute";

		public const string MultiplayerGamewonCount = "Pref_MultiplayerGameWonCount";
	}

	/// <summary>
	/// Settings and Reward are ordinary classes with only static members, so they are used through
	/// the type name without an instance.
	/// </summary>
	public class Settings{
		public const string TutorialCompleteKey = "TutorialPlayed";
		public static float MultiplayerTime_1V1 = 20f; // In seconds
		public static float MultiplayerTime_Knockout = 50f; // In seconds
		/// <summary>
		/// Internal, so visible only inside the same assembly.
		/// </summary>
		internal static int Multiplayer_LevelEndBeforeChunk = 1;
		public static int MultiplayerKnockoutMaxOpponent = 3;
		public static int Multiplayer1v1MaxOpponent = 1;

		public static int TimeBasedLevelCount = 10;
		public static int KnowckoutBasedLevelCount = 10;
		public static int LevelEndBasedLevelCount = 5;

		public static float PowerUpMultiplierTimer = 10f; // In seconds
		public static float PowerUpMagnetTimer = 10f; // In seconds
		public static float PowerUpInvincibleTimer = 10f; // In seconds
		public static int MultiplayerGameWinReward = 200; 
	}

	public class Reward{
		public static int UnityVideoAds = 100;

		/// <summary>
		/// Probabilities are fractions from 0 to 1; the four shown add up to 0.8.
		/// </summary>
		public static float DoubleCoinPowerUpProbability = 0.2f;
		public static float MagnetPowerUpProbability = 0.2f;
		public static float InvinciblePowerUpProbability = 0.2f;
		public static float BlossomsProbability = 0.2f;

		public static int DoubleCoinPowerUpCnt = 1;
		public static int MagnetPowerUpCnt = 1;
		public static int InvinciblePowerUpCnt = 1;
		public static int BlossomsCnt = 1;
	}
	 
	
	/// <summary>
	/// Identifiers for the push notification and analytics plugins, plus the link, title,
	/// description and image used when sharing.
	/// </summary>
	public class PluginID
	{
		public class PushNotification{
			public const string AppId = "YOUR_PUSH_APP_ID";
			public const string ProjectNumber = "YOUR_PUSH_PROJECT_NUMBER";
		}

		public class FlurryAnalytics{			
			public const string iOSKey = "YOUR_FLURRY_IOS_KEY";
			public const string AndroidApiKey = "YOUR_FLURRY_ANDROID_KEY";
		}		
		public class FB{
		public const string link = "https://play.google.com/store/apps/details?id=com.example.fightgame";
		public const string title = "Brother: The Game";
		public const string description = "I'm playing #BrothersMovieGame. Join me and fight against top MMA fighters from around the world! Download from: links.example/fightgame";
		public const string imageUrl = "https://images.example/fightgame_share.jpg";
		}
	}
	
	public static class Message
	{
        /// <summary>
        /// The invitation texts end with a space so a player name can be appended, as in
        /// InvitationRecivedMessage + name.
        /// </summary>
        public const string InvitationRecivedMessage= "You recieved game joining invitation from ";
		public const string InvitationRejectedMessage = "You invitation of game joining got rejected by ";
		public const string GameJoiningErrorMessage = "Error connecting game. Try again..";
        public const string ConnectingGameMessage = "Waiting for players to connect...";
    }
	internal static string  Encryt="YOUR_ENCRYPTION_KEY";
}
public class Analytic{
	public class Page{
		public const string MainMenu = "main_menu";
		public const string Setting = "settings";
		public const string Leaderboard = "leaderboard";
		public const string Achievement = "achievement";
		public const string Upgrade = "upgrade";
		public const string Store = "store";
		public const string credits = "credits";
		public const string Pause = "pause";
		public const string Exitpopup = "exit_popup";
		public const string GameFinish ="game_finish"; 
		public const string GameOver ="game_over";	
		public const string LevelSelection ="level_selection";	
		public const string GoogleLogIn ="google_login";
		public const string GoogleLogOut ="google_logout";

		public const string Gameplay ="gameplay";
		public const string MultiplayerLobby ="multiplayer_lobby";

		public static string EveryplayRecord = "everyplay_record";
		public static string EveryplayStopRecord = "everyplay_stop_record";
		public const string EveryplayShare ="everyplay_share";
	}
	public class Event{
		/// <summary>
		/// Event strings differ in casing from entry to entry, so any code or report that matches
		/// them must use each exact string.
		/// </summary>
		public const string SinglePlayerQuit = "singlepalyer_level_quit";
		public const string MultiplayerPlayerQuit = "multiplayer_level_quit";
		
		public const string StartSinglePlayer = "SinglePlayer_level_start";
		public const string EndSinglePlayer = "SinglePlayer_level_end";
		public static string SinglePlayerReplay = "SinglePlayer_level_replay";
		public const string StartMultiplayer = "Multiplayer_level_start";
		public const string EndMultiplayer = "Multiplayer_level_end";
		
		public const string QuickMatch = "quick_match";
		public const string CreateMatchWithInvitation = "creatematchwithinvitation";
	}
}
