/*
 * Serializable level records, each with a number, name, points and a list of rewards holding type,
 * value and text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ExperiencePoints
{
	public int Level;
	public string LevelName;
	public int points;
	public List<XPReward> Rewards;
}

[Serializable]
public class XPReward 
{
	public int rewardType;
	public int rewardValue;
	public string Text;
}
