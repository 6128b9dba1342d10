// Stand-in for the game's first Unity scene: the managers that live through every scene, and the
// daily-reward screen that opens first.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador;
using Privador.UI;

public static partial class Scenes
{
    static void BuildStart()
    {
        GameObject managers = Obj("Managers");
        Add<DontDestroyOnLoad>(managers);
        Add<EventManager>(managers);
        BuildGameManager(managers);
        BuildRaceManagers(managers);
        Add<FlyingJattMultiplayer>(managers);
        Add<GoogleAds>(Obj("GoogleAds", managers));
        Add<UnityAdsClient>(Obj("UnityAds"));
        BuildAudio(Obj("AudioManager", managers));
        GameObject achievements = Obj("AchievementTracker", managers);
        Add<AchievementTracker>(achievements, "achievementXml", Asset("Achievements"));
        Add<FlyingJattAchievementHandler>(achievements);
        // The level catalogue: CATALOGUE_URL is the remote catalogue's URL; the bundles' links are relative to its folder.
        string catalogue = Environment.GetEnvironmentVariable("CATALOGUE_URL") ?? string.Empty;
        int cut = catalogue.LastIndexOf('/') + 1;
        Add<AbUrlDataManager>(Obj("AbUrlDataManager", managers), "baseFilePath", catalogue.Substring(0, cut), "fileName", catalogue.Substring(cut));
        Add<AssetBundleUtil>(Obj("AssetBundleUtil", managers));
        Add<CachingLoad>(Obj("CachingLoad", managers));
        Add<GameSettingInitilizer>(Obj("GameSettings", managers),
            "SettingsUrlLocation", Environment.GetEnvironmentVariable("SETTINGS_URL") ?? string.Empty,
            "settings", new GameSettings());

        GameObject rewardGo = Obj("DailyReward");
        rewardGo.tag = "DailyReward";
        var rewards = new List<DRReward>();
        int[] amounts = { 50, 100, 150, 200, 300 };
        for (int day = 1; day <= 5; day++)
            rewards.Add(new DRReward(DailyReward.InitType.ON_REWARD, amounts[day - 1]) { DayReward = day });
        DailyReward daily = Add<DailyReward>(rewardGo, "m_Rewards", rewards);

        GameObject canvas = Obj("Canvas");
        var screen = Screen<DailyRewardScreen>(canvas, UIEnums.UIScreenID.MainMenu, "COLLECT");
        screen.gameObject.name = "DailyReward";
        Label(screen.gameObject, "Title", "Daily reward");
        var slots = new List<GameObject>[3];
        string[] kinds = { "collected", "today", "to come" };
        for (int k = 0; k < 3; k++)
        {
            slots[k] = new List<GameObject>();
            for (int day = 1; day <= 5; day++)
                slots[k].Add(Label(Obj("Day" + day + "_" + k, screen.gameObject, false), "Text", "Day " + day + ": " + kinds[k]).transform.parent.gameObject);
        }
        Set(screen, "dailyRewardComp", daily);
        Set(screen, "m_lblCoinsRewarded", Label(screen.gameObject, "Blossoms", "0"));
        Set(screen, "m_lstCollected", slots[0]);
        Set(screen, "m_lstCurrent", slots[1]);
        Set(screen, "m_lstUncollected", slots[2]);
        BuildDialogs(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.MainMenu);
    }

    /// <summary>The GameManager with the countdown item, the characters and the XP table.</summary>
    static void BuildGameManager(GameObject managers)
    {
        GameObject countdownItem = Host.Prefab(Obj("CountdownItem"));
        Label(countdownItem, "Text");
        Add<GameManager>(managers, "GameStartPrefabReff", countdownItem, "m_CharactersList", CharacterList(),
            "XpData", XpLevels());
    }

    /// <summary>The XP asset: levels 1 to 5, each reached when the blossom total passes its points.</summary>
    static ExperiencePointsScriptableObject XpLevels()
    {
        var xp = ScriptableObject.CreateInstance<ExperiencePointsScriptableObject>();
        xp.name = "XpData";
        int[] points = { 0, 50, 150, 400, 1000 };
        for (int i = 0; i < points.Length; i++)
            xp.xpDataContainer.Add(new ExperiencePoints { Level = i + 1, LevelName = "Level " + (i + 1), points = points[i], Rewards = new List<XPReward>() });
        return xp;
    }

    /// <summary>An AudioSource with a blank clip for each sound and each music track the game plays.</summary>
    static void BuildAudio(GameObject go)
    {
        Type soundType = typeof(AudioManager).GetNestedType("GameSound", System.Reflection.BindingFlags.NonPublic);
        var sounds = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(soundType));
        var music = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(soundType));
        foreach (ESounds s in Enum.GetValues(typeof(ESounds)))
        {
            AudioSource source = Obj(s.ToString(), go).AddComponent<AudioSource>();
            source.clip = new AudioClip();
            source.loop = s == ESounds.MENU_BG || s == ESounds.INGAME_BG;
            object entry = Activator.CreateInstance(soundType, true);
            Set(entry, "m_eSound", s);
            Set(entry, "m_eAudioSourceRef", source);
            (s == ESounds.MENU_BG || s == ESounds.INGAME_BG ? music : sounds).Add(entry);
        }
        Add<AudioManager>(go, "m_lstGameSound", sounds, "m_lstGameMusic", music,
            "m_MaleJumpSoundClip", new AudioClip { name = "MaleJump" }, "m_FemaleJumpSoundClip", new AudioClip { name = "FemaleJump" });
    }
}
