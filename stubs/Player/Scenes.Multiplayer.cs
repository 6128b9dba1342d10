// Stand-in for the game's "Multiplayer" Unity scene (the loading page that hands on to the race level) and
// the multiplayer parts of the "level_N" scenes and of the managers: spawn slots with NetworkPlayer objects,
// the level-end trigger prefab, MultiplayerHUD, the pause panel and MultiplayerScore.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    static void BuildMultiplayer()
    {
        GameObject canvas = Obj("Canvas");
        BuildLoading(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.Loading);
        BuildLevelHandler();
    }

    /// <summary>The managers' race pieces: tag, the kept level handler and the level-end trigger prefab on GameManager.</summary>
    static void BuildRaceManagers(GameObject managers)
    {
        managers.tag = "MultiplayerManager";
        LevelHandler handler = BuildLevelHandler();
        handler.transform.SetParent(managers.transform, false);
        GameObject end = Obj("LevelEndTrigger");
        var box = end.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 40f, 10f);
        Add<MultiplayerLevelEndTrigger>(end);
        GameManager gm = managers.GetComponent<GameManager>();
        Set(gm, "m_LevelHandler", handler);
        Set(gm, "m_LevelEndPrefab", Host.Prefab(end));
    }

    /// <summary>Adds the race to a level: this game's runner and three network racers under "Network Players", and the race screens.</summary>
    static LevelParts BuildRaceParts(LevelParts level)
    {
        GameObject racers = Obj("Network Players");
        var slots = new List<GameObject>();
        GameObject me = BuildRunner();
        me.name = "MyRunner";
        me.transform.SetParent(racers.transform, true);
        Add<CharacterSpawner>(me);
        slots.Add(me);
        for (int i = 1; i <= 3; i++)
        {
            GameObject other = Obj("NetworkPlayer" + i, racers);
            other.transform.position = new Vector3(0f, 1f, i);
            Add<NetworkPlayer>(other);
            Add<CharacterSpawner>(other);
            slots.Add(other);
        }
        foreach (GameObject slot in slots)
            Label(slot, "Name");
        Add<PlayerSpawnList>(racers, "lstPlayerObjects", slots);
        Set(level.Camera.GetComponent<PlayerCameraFollowTargetSetter>(), "m_MultiPlayerGO", me);

        GameObject canvas = level.Canvas;
        var hud = Screen<MultiplayerHUD>(canvas, UIEnums.UIScreenID.MultiplayerHUD, "Pause", "DecreaseSpeed", "IncreaseSpeed");
        hud.canGoBack = false;
        Btn(Btn(hud.gameObject, "ReadyParent").gameObject, "Ready", "Ready");
        Set(hud, "timer", Label(Obj("TimerPanel", hud.gameObject), "Timer", "00:00"));
        Set(hud, "playerRanktext", Label(hud.gameObject, "Rank"));
        GameObject knocked = Obj("KnockedOut", hud.gameObject);
        Label(knocked, "Message", "You are knocked out! Watching the others.");
        var spectate = Obj("Spectator", knocked).AddComponent<Slider>();
        Add<SpectatorCameraControl>(spectate.gameObject, "leftEdge", me, "rightEdge", me);
        Set(hud, "playerKnockedMessage", knocked);

        var pause = Screen<PauseMenu>(canvas, UIEnums.UIScreenID.MultiplayerPausePanel, "Resume", "Mainmenu");
        pause.canGoBack = false;
        Label(pause.gameObject, "Title", "Paused");

        var score = Screen<MultiplayerScorePage>(canvas, UIEnums.UIScreenID.MultiplayerScore, "Back");
        score.canGoBack = false;
        Set(score, "playerWonStatusMessage", Label(score.gameObject, "Result"));
        Set(score, "playerStandings", Label(score.gameObject, "Standings"));
        Set(score, "reward", Label(score.gameObject, "Reward"));
        return level;
    }
}
