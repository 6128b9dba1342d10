/*
 * Holds the player's persistent profile in one lazily created shared instance: distance, coins,
 * records, level, XP, unlock flags, mute settings and power-up counts. It writes the profile back
 * through SaveObject after every change. LoadData reads the stored object under a fixed key, and
 * until it runs the instance works on fresh defaults. Mutators change the in-memory
 * PlayerProfilerData and then save it. Getters only read, except the unlock-list getters, which
 * may rebuild the lists and always save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerProfiler
{
    /// <summary>
    /// Initialised with its storage key in LoadData, then used by SaveData for every write.
    /// </summary>
    SaveObject<PlayerProfilerData> savedData = new SaveObject<PlayerProfilerData>();

    private PlayerProfilerData playerData = new PlayerProfilerData();

    private static PlayerProfiler _instance = null;
    /// <summary>
    /// Created on first access with default data. Destroy clears it, so the next access builds a
    /// fresh profile that has not been loaded.
    /// </summary>
    public static PlayerProfiler GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerProfiler();
            }
            return _instance;
        }
    }

    public static void Destroy()
    {
        _instance = null;
    }

    public void LoadData()
    {
        savedData.Init("Pref_PlayerData");
        // Replaces the in-memory profile with whatever the store returns for the key.
        playerData = savedData.GetObj();
        String Playerdata = "Playerdata loaded from the disk : \n" +
            "Total distance covered : " + playerData.totalDistanceCovered + 
            "\nTotal Currency Collected : " + playerData.totalCurrency +
            "\nMost Distance Covered : " + playerData.mostDistanceCovered + 
            "\nMost Coins Collected : " + playerData.mostCoinsCollected;
        Playerdata += "\nLevel Details";
        for (int i = 0; i < playerData.levelUnlockedDetails.Count; i++)
        {
            Playerdata += "\nLevel " + (i + 1) + " is ";
          
            Playerdata += playerData.levelUnlockedDetails[i] ? "Unlocked " : "Locked";
        }
        Playerdata += "\nCharacter Details";
        for (int i = 0; i < playerData.characterUnlockedDetails.Count; i++)
        {
            Playerdata += "\nCharacter " + (i + 1) + " is ";
            Playerdata += playerData.characterUnlockedDetails[i] ? "Unlocked " : "Locked";
        }
        Playerdata += "\nSfsMusic is mute : " + playerData.isSFXMusicMute.ToString();
        Playerdata += "\nSound is mute : " + playerData.isSoundMute.ToString();
        Playerdata += "\nPower ups count";
        Playerdata += "\nMultiplier : " + playerData.multiplierPowerupCount;
        Playerdata += "\nMagnet : " + playerData.magnetPowerupCount;
        Playerdata += "\nInvincible : " + playerData.invinciblePowerupCount;
    }

    private PlayerProfilerData GetPlayerData()
    {
        return playerData;
    }

    /// <summary>
    /// If the stored list length differs from TotalLevels, the list is rebuilt with only levelIndex
    /// unlocked, and earlier unlocks are dropped. For example, a stored list of 3 with TotalLevels
    /// 5 and levelIndex 2 becomes false,false,true,false,false. Otherwise only levelIndex is set,
    /// and an index outside the list throws.
    /// </summary>
    public void UnlockLevel(int TotalLevels, int levelIndex)
    {
        if (TotalLevels != playerData.levelUnlockedDetails.Count)
        {
            playerData.levelUnlockedDetails.Clear();
            for (int i = 0; i < TotalLevels; i++)
            {
                bool toUnlock = i == levelIndex;
                playerData.levelUnlockedDetails.Add(toUnlock);
            }

        }
        else
        {
            playerData.levelUnlockedDetails[levelIndex] = true;
        }
        SaveData(playerData);
    }

    /// <summary>
    /// Follows the same rebuild-or-set rule as UnlockLevel, using the character list.
    /// </summary>
    public void UnlockCharacter(int TotalCharacters, int characterIndex)
    {
        if (TotalCharacters != playerData.characterUnlockedDetails.Count)
        {
            playerData.characterUnlockedDetails.Clear();
            for (int i = 0; i < TotalCharacters; i++)
            {
                bool toUnlock = i == characterIndex;
                playerData.characterUnlockedDetails.Add(toUnlock);
            }

        }
        else
        {
            playerData.characterUnlockedDetails[characterIndex] = true;
        }
        SaveData(playerData);
    }

    public void AddCoins(long currency)
    {
        playerData.totalCurrency += currency;
        SaveData(playerData);
    }

    /// <summary>
    /// There is no lower bound, so removing more than the balance leaves a negative total.
    /// </summary>
    public void RemoveCoins(long currency)
    {
        playerData.totalCurrency -= currency;
        SaveData(playerData);
    }

    /// <summary>
    /// Adds this run's coins and distance to the totals, and replaces a record when the run meets
    /// or beats it: with a record of 100 coins and a run of 120, the record becomes 120. Level and
    /// XP are overwritten, not added.
    /// </summary>
    public void UpdateStats(long distanceCovered, long currencyCollected, int level, int xp)
    {
        playerData.totalCurrency += currencyCollected;
        playerData.totalDistanceCovered += distanceCovered;
        if (currencyCollected >= playerData.mostCoinsCollected)
        {
            playerData.mostCoinsCollected = currencyCollected;
        }

        if (distanceCovered >= playerData.mostDistanceCovered)
        {
            playerData.mostDistanceCovered = distanceCovered;
        }

        playerData.level = level;
        playerData.xp = xp;

        SaveData(playerData);
    }


    public void MuteSFXMusic(bool isMute)
    {
        playerData.isSFXMusicMute = isMute;
        SaveData(playerData);
    }

    public void MuteSound(bool isMute)
    {
        playerData.isSoundMute = isMute;
        SaveData(playerData);
    }

    /// <summary>
    /// Every mutator ends here, so each change writes the whole profile.
    /// </summary>
    void SaveData(PlayerProfilerData data)
    {
        savedData.Save(data);
    }

    public long GetTotalCoins()
    {
        return playerData.totalCurrency;
    }

    public long GetTotalDistanceCovered()
    {
        return playerData.totalDistanceCovered;
    }

    public long GetMostCoinsCollected()
    {
        return playerData.mostCoinsCollected;
    }

    public long GetMostDistanceCovered()
    {
        return playerData.mostDistanceCovered;
    }

    public int GetLevel()
    {
        return playerData.level;
    }

    public long GetXP()
    {
        return playerData.xp;
    }

    /// <summary>
    /// When TotalLevels differs from the stored count, resets the list so that only the first level
    /// is unlocked. It saves on every call and returns the live list, so changes the caller makes
    /// to it alter the profile.
    /// </summary>
    public List<bool> GetUnlockedLevels(int TotalLevels)
    {
        if (TotalLevels != playerData.levelUnlockedDetails.Count)
        {
            playerData.levelUnlockedDetails.Clear();
            for (int i = 0; i < TotalLevels; i++)
            {
                bool toUnlock = i == 0;
                playerData.levelUnlockedDetails.Add(toUnlock);
            }

        }
        SaveData(playerData);
        return playerData.levelUnlockedDetails;
    }

    /// <summary>
    /// Works like GetUnlockedLevels, but for the character list, leaving only the first character
    /// unlocked after a reset.
    /// </summary>
    public List<bool> GetUnlockedCharacters(int TotalCharacters)
    {
        if (TotalCharacters != playerData.characterUnlockedDetails.Count)
        {
            playerData.characterUnlockedDetails.Clear();
            for (int i = 0; i < TotalCharacters; i++)
            {
                bool toUnlock = i == 0;
                playerData.characterUnlockedDetails.Add(toUnlock);
            }

        }
        SaveData(playerData);
        return playerData.characterUnlockedDetails;
    }

    public bool IsSfxMusicMute()
    {
        return playerData.isSFXMusicMute;
    }

    public bool IsSoundMute()
    {
        return playerData.isSoundMute;
    }

    public int GetMultiplierPowerupCount()
    {
        return playerData.multiplierPowerupCount;
    }

    public int GetMagnetPowerupCount()
    {
        return playerData.magnetPowerupCount;
    }

    public int GetInvinciblePowerupCount()
    {
        return playerData.invinciblePowerupCount;
    }

    /// <summary>
    /// At zero, nothing changes and nothing is saved.
    /// </summary>
    public void ConsumeMultiplierPowerup()
    {
        if (playerData.multiplierPowerupCount > 0)
        {
            playerData.multiplierPowerupCount--;
            SaveData(playerData);
        }
    }

    public void ConsumeMagnetPowerup()
    {
        if (playerData.magnetPowerupCount > 0)
        {
            playerData.magnetPowerupCount--;
            SaveData(playerData);
        }
    }

    public void ConsumeInvinciblePowerup()
    {
        if (playerData.invinciblePowerupCount > 0)
        {
            playerData.invinciblePowerupCount--;
            SaveData(playerData);
        }
    }

    public void AddMultiplierPowerup()
    {
        playerData.multiplierPowerupCount++;
        SaveData(playerData);
    }

    public void AddMagnetPowerup()
    {
        playerData.magnetPowerupCount++;
        SaveData(playerData);
    }

    public void AddInvinciblePowerup()
    {
        playerData.invinciblePowerupCount++;
        SaveData(playerData);
    }
}

/// <summary>
/// The serialized profile record; each power-up count starts at 3.
/// </summary>
[Serializable]
public class PlayerProfilerData
{
    public long totalDistanceCovered = 0;
    public long totalCurrency = 0;
    public long mostDistanceCovered = 0;
    public long mostCoinsCollected = 0;
    public int level = 0;
    public long xp = 0;
    public List<bool> levelUnlockedDetails = new List<bool>();
    public List<bool> characterUnlockedDetails = new List<bool>();
    public bool isSFXMusicMute = false;
    public bool isSoundMute = false;
    public int multiplierPowerupCount = 3;
    public int magnetPowerupCount = 3;
    public int invinciblePowerupCount = 3;

    public PlayerProfilerData()
    {
        levelUnlockedDetails.Clear();
        characterUnlockedDetails.Clear();
    }
};
