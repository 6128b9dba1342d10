/*
 * Rules for daily rewards: whether the user gets a reward, and the current count of days in a row.
 */
using UnityEngine;

public interface IDailyRewardRules {
	bool DoesUserGetReward();
	int GetDaysInRow();
}
