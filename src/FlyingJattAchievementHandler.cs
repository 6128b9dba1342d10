/*
 * Forwards each AchievementTracker unlock to GPGMultiplayerHandler.UnlockAchievement by unique id,
 * subscribing to the static event only while this component is enabled.
 */
using UnityEngine;
using Privador;

public class FlyingJattAchievementHandler : MonoBehaviour {


	// Use this for initialization
	void OnEnable () {
		AchievementTracker.OnAchievementUnlockedEvent += OnAchievementUnlockedEvent;
	}

	void OnDisable()
	{
		AchievementTracker.OnAchievementUnlockedEvent -= OnAchievementUnlockedEvent;
	}
	
	#region DataOfAchievementByUsingUniqueId
	void OnAchievementUnlockedEvent (string achievementName, string uniqueId, string description, int reward) {
		GPGMultiplayerHandler.GetInstance.UnlockAchievement (uniqueId);
	}
	#endregion
}
