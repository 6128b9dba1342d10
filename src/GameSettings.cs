/*
 * Serializable settings record, filled from JSON by field name and copied into GameConst by
 * GameManager.UpdateSettings. The initializers are the values used when nothing parses from the
 * cache or the download.
 */
using UnityEngine;

[System.Serializable]
public class GameSettings 
{
	public float MultiplayerTime_1V1 = 20f;
	public float MultiplayerTime_Knockout = 50f;
	// Do not make it spawn in Multiplayer mode
	public int Multiplayer_LevelEndBeforeChunk =1;

	public int MultiplayerKnockoutMaxOpponent = 3;
	public int Multiplayer1v1MaxOpponent = 1;

	public int TimeBasedLevelCount = 10;
	public int KnowckoutBasedLevelCount = 10;
	public int LevelEndBasedLevelCount = 5;

	public float PowerUpMultiplierTimer = 10.0f;
	public float PowerUpMagnetTimer = 10.0f;
	public float PowerUpInvincibleTimer = 10.0f;

	public int MultiplayerGameWinReward = 200;

	public int UnityVideoAds = 100;
	/// <summary>
	/// The four default probabilities add up to 1.0 (0.2 + 0.1 + 0.1 + 0.6).
	/// </summary>
	public float DoubleCoinPowerUpProbability = 0.2f;
	public float MagnetPowerUpProbability = 0.1f;
	public float InvinciblePowerUpProbability = 0.1f;
	public float BlossomsProbability = 0.6f;	

	public int DoubleCoinPowerUpCnt = 2;
	public int MagnetPowerUpCnt = 2;
	public int InvinciblePowerUpCnt = 2;
	public int BlossomsCnt = 150;
}
