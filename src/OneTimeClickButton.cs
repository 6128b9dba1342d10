/*
 * Pays out once per ID: ClickedItem checks a PlayerPrefs key built from PrefixKey and ID. While
 * the key reads UNCLICKED, it stores 1, shows the reward object and returns true; every later call
 * returns false.
 */
using UnityEngine;

public class OneTimeClickButton : MonoBehaviour
{
    public static class ButtonStatus
    {
        public const int UNCLICKED = 0;
    }

    /// <summary>
    /// Part of the saved key; with ID 7 the key is OTC_7, so changing either one loses earlier
    /// clicks.
    /// </summary>
    public static string PrefixKey = "OTC_";
    public int ID;
    public string Url;
    [SerializeField]
    private GameObject m_RewardReceived;

    public void RewardGiven()
    {
        m_RewardReceived.SetActive(true);
    }

    internal bool ClickedItem()
    {
        int cur_status = GetStatus();

        if (cur_status == ButtonStatus.UNCLICKED)
        {
            PlayerPrefs.SetInt(PrefixKey + ID, 1);
            RewardGiven();
            return true;
        }

        return false;
    }

    internal int GetStatus()
    {
        return PlayerPrefs.GetInt(PrefixKey + ID, ButtonStatus.UNCLICKED);
    }
}
