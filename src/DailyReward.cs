using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the daily-login rules and the inspector-configured rewards, and fires reward callbacks by
/// number of consecutive days played.
/// </summary>
public class DailyReward : MonoBehaviour {

	public static class InitType
	{
		public const int ON_REWARD = 0;
	}

	List<IDailyRewardRules> m_Rules = new List<IDailyRewardRules>();

	[SerializeField] List<DRReward> m_Rewards = new List<DRReward>();



	void Start()
	{
		// The rule list stays empty until Start runs, so CheckReward returns false and
		// GetDaysInRow returns 0 if called earlier.
		m_Rules.Add(new DailyLogin_RuleDailyReward());
	}

	/// <summary>
	/// Method which return continuous login state.
	/// Ruturn true if user qualifies for this continous login reward.
	/// </summary>
	/// <returns><c>true</c>, if reward was checked, <c>false</c> otherwise.</returns>
	public bool CheckReward()
	{
		bool userQualifies = false;
		
		for (int iRule = 0; iRule < m_Rules.Count; iRule++)
		{
			var rule = m_Rules[iRule];
			if (rule != null)
			{
				// OR across rules: the user qualifies if any single rule grants a reward.
				userQualifies |= rule.DoesUserGetReward();
			}
		}		
		
		return userQualifies;
	}

	/// <summary>
	/// Calculate & provide reward
	/// </summary>
	public void Reward()
	{
		Reward(GetDaysInRow());
	}

	/// <summary>
	/// Fires every reward whose DayReward equals daysInRow. If daysInRow exceeds the last entry's
	/// day, that last entry also fires. With days 1,2,3 and daysInRow 5, only the day-3 reward
	/// fires.
	/// </summary>
	public void Reward(int daysInRow)
	{
		for(int i = 0; i < m_Rewards.Count; ++i)
		{
			var reward = m_Rewards[i];
			if(reward.DayReward == daysInRow)
				reward.Reward();

			// In case continueous logins are more than, then last rewards option is good enough?
			if(i == m_Rewards.Count - 1 && daysInRow > reward.DayReward)
				reward.Reward();
		}
	}

	/// <summary>
	/// Takes the largest streak reported by any rule, and returns 0 when there are no rules.
	/// </summary>
	public int GetDaysInRow()
	{
		int daysInRow = 0;
		
		for (int iRule = 0; iRule < m_Rules.Count; iRule++)
		{
			var rule = m_Rules[iRule];
			// Unlike CheckReward, this loop does not skip null rules.
			daysInRow = Mathf.Max(daysInRow, rule.GetDaysInRow());
		}		
		
		return daysInRow;
	}

	/// <summary>
	/// Adds the callback to every reward of the given type, so one registration can receive several
	/// days' rewards.
	/// </summary>
	public void RegisterCallback(int type, UnityEngine.Events.UnityAction<int, int, int> a_callback)
	{
		for (int i = 0; i < m_Rewards.Count; i++) {
			var reward = m_Rewards[i];
			if(reward.TypeReward == type)
				reward.RegisterCallback(a_callback);
		}
	}


	public void DeRegisterCallback(int type, UnityEngine.Events.UnityAction<int, int, int> a_callback)
	{
		for (int i = 0; i < m_Rewards.Count; i++) {
			var reward = m_Rewards[i];
			if(reward.TypeReward == type)
				reward.DeRegisterCallback(a_callback);
		}
	}

}

/// <summary>
/// One reward entry, configured in the inspector: a type, an amount, and the streak day it applies
/// to.
/// </summary>
[System.Serializable]
public class DRReward
{
	// Type of reward 
	[SerializeField] int type;
	// Amount of reward
	[SerializeField] int m_quantity;
	// Which day, this reward can be providedfrom continuous login reward popup screen
	[SerializeField] int dayReward;

	/// <summary>
	/// This field is not serialized, so registrations must be made again at runtime after load.
	/// </summary>
	UnityEngine.Events.UnityAction<int, int, int> callback;

	/// <summary>
	/// Parameterless constructor for serialization; dayReward keeps its default of 0.
	/// </summary>
	private DRReward()
	{
		TypeReward = 0 ;
		Quantity = 0;
	}

	public DRReward(int a_type, int a_qunat)
	{
		TypeReward = a_type;
		Quantity = a_qunat;
	}

	public int TypeReward {
		get {
			return type;
		}
		set {
			type = value;
		}
	}

	public int Quantity {
		get {
			return m_quantity;
		}
		set {
			m_quantity = value;
		}
	}

	public int DayReward {
		get {
			return dayReward;
		}
		set {
			dayReward = value;
		}
	}

	public void RegisterCallback(UnityEngine.Events.UnityAction<int, int, int> a_callback)
	{
		// Registering the same delegate twice makes it fire twice per Reward call.
		callback += a_callback;
	}


	public void DeRegisterCallback(UnityEngine.Events.UnityAction<int, int, int> a_callback)
	{
		callback -= a_callback;
	}

	/// <summary>
	/// Passes type, quantity and day of this reward to the callbacks registered for its type, if any.
	/// </summary>
	public void Reward()
	{
		if (callback != null) {
			callback(TypeReward, Quantity, DayReward);
		}
	}


}
