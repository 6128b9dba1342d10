using UnityEngine;
using System.Collections.Generic;

public class ExperiencePointsScriptableObject : ScriptableObject {

	public List<ExperiencePoints> xpDataContainer = new List<ExperiencePoints> ();

	/// <summary>
	/// Works out the level reached for the specified curLevel and xpPoints.
	/// </summary>
	/// <returns>The new level, or curLevel if no new level is reached.</returns>
	/// <param name="curLevel">Current level.</param>
	/// <param name="xpPoints">Xp points.</param>
	public int IsNewLevelAchieved(int curLevel, int xpPoints)
	{
		// Every entry with Level above curLevel is tested, and xpPoints must be strictly greater
		// than its points; the last passed one in list order wins. For example, with curLevel 1
		// and an entry at Level 2 needing 250 points, 251 gives 2 and 250 gives 1.
		int newLevel = curLevel;
		for(int i= 0; i < xpDataContainer.Count; ++i)
		{
			ExperiencePoints experiencePoints = xpDataContainer [i];
			if (curLevel >= experiencePoints.Level) 
			{
				continue;
			}

			if (xpPoints > experiencePoints.points)
			{
				newLevel = experiencePoints.Level;
			}
		}

		return newLevel;
	}

	/// <summary>
	/// Gets the reward based on the level.
	/// </summary>
	/// <returns>The reward.</returns>
	/// <param name="level">Level.</param>
	public List<XPReward> GetReward(int level)
	{
		List<XPReward> rewards = new List<XPReward>();

		for(int i= 0; i < xpDataContainer.Count; ++i)
		{
			ExperiencePoints experiencePoints = xpDataContainer [i];
			if (level == experiencePoints.Level) 
			{
				// The caller gets the entry's own list, so changes to it alter the asset data. No
				// match gives a new empty list.
				rewards = experiencePoints.Rewards;
				break;;
			}
		}

		return rewards;
	}

}
