/*
 * Wraps Unity PlayerPrefs in a SingleTon subclass with typed get, set, key check and delete calls,
 * and seeds a played flag and a zero diamond count on first run.
 */
using UnityEngine;

public class SaveManager : SingleTon<SaveManager> {

	public int m_Played;

	public int[] m_LevelUnLocked;

	public int m_Diamonds;

	private void OnAwake ()
	{

		DebugUtils.Log ("save manager OnAwake", 14, DebugCategory.ALL);
		m_Played = PlayerPrefs.GetInt (Prefs.m_PlayedBefore);

		// PlayerPrefs.GetInt returns 0 for a missing key, so only a fresh save enters here, after
		// which the flag reads 1.
		if (m_Played == 0) {

			m_Played++;

			SetInt (Prefs.m_PlayedBefore, m_Played);

			m_Diamonds = 0;

			SetInt (Prefs.m_DiamondScore, m_Diamonds);

		}
	}

	/// <summary>
	/// Erases every PlayerPrefs key, including the played flag.
	/// </summary>
	public void ClearSaveData ()
	{
		PlayerPrefs.DeleteAll ();
	}

	public void DeleteKey (string key) {
		PlayerPrefs.DeleteKey (key);
	}

	public void SetInt (string key, int val) {
		PlayerPrefs.SetInt (key, val);
	}

	public void SetFloat (string key, float val) {
		PlayerPrefs.SetFloat (key, val);
	}

	public void SetString (string key, string val) {
		PlayerPrefs.SetString (key, val);
	}

	public int GetInt (string key) {
		return PlayerPrefs.GetInt (key);
	}

	public float GetFloat (string key) {
		return PlayerPrefs.GetFloat (key);
	}

	public string GetString (string key) {
		return PlayerPrefs.GetString (key);
	}

	public bool HasKey (string key) {
		return PlayerPrefs.HasKey (key);
	}

}
