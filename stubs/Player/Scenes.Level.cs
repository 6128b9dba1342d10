// Stand-in for the game's "SinglePlayerGame" and "level_N" Unity scenes: the loading screen that loads
// the level, and a level built from the game's components with blank boxes for ground, blossoms and
// obstacles.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public static partial class Scenes
{
    /// <summary>What a level scene holds, for builders that add to it (tutorial, power-ups, multiplayer).</summary>
    public class LevelParts
    {
        public GameObject Canvas, Runner, Camera, Tiler, Countdown;
        public HUD Hud;
    }

    // Layers the game's IgnoreLayerCollision(14, 11) needs: the runner and the obstacles.
    public const int RunnerLayer = 14, ObstacleLayer = 11;
    public const float ChunkLength = 30f;

    static void BuildSinglePlayerGame()
    {
        GameObject canvas = Obj("Canvas");
        BuildLoading(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.Loading);
        BuildLevelHandler();
    }

    /// <summary>The loading screen: a tip, then LevelHandler.LoadScene.</summary>
    public static LoadLevelScreen BuildLoading(GameObject canvas)
    {
        var loading = Screen<LoadLevelScreen>(canvas, UIEnums.UIScreenID.Loading);
        Label(loading.gameObject, "Title", "Loading...");
        Set(loading, "tipsLabel", Label(loading.gameObject, "Tip"));
        return loading;
    }

    /// <summary>The LevelHandler (tagged for LoadLevelScreen) with each level's tile prefabs.</summary>
    public static LevelHandler BuildLevelHandler()
    {
        GameObject go = Obj("LevelHandler");
        go.tag = Tags.LevelHandler;
        var levels = ScriptableObject.CreateInstance<LevelDataScriptableObject>();
        levels.AddGOC("level_0", new List<GameObject>());
        levels.AddGOC("level_1", new List<GameObject>(LevelChunks()));
        return Add<LevelHandler>(go, "m_LevelPrefabs", levels);
    }

    /// <summary>A level scene: every "level_N" is built this way.</summary>
    public static LevelParts BuildLevel()
    {
        var level = new LevelParts();
        BuildGround();
        level.Tiler = BuildTiler(LevelChunks());
        level.Runner = BuildRunner();
        level.Camera = BuildCamera(level.Runner, level.Tiler);
        BuildPowerupEffects(level.Runner, level.Camera);
        level.Canvas = Obj("Canvas");
        BuildLevelScreens(level);
        BuildPauseSwitches(level);
        return level;
    }

    static BoxCollider Box(GameObject parent, string name, Vector3 at, Vector3 size, bool trigger = false)
    {
        var box = Obj(name, parent).AddComponent<BoxCollider>();
        box.transform.localPosition = at;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>The runway the runner starts on, from x -20 to 20 with its top at y 0.</summary>
    static void BuildGround()
    {
        Box(Obj("Level"), "StartGround", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 4f));
    }

    /// <summary>The tile prefabs: a flat run, a gap, a lethal obstacle and a hurdle, each with blossoms.</summary>
    public static GameObject[] LevelChunks()
    {
        var chunks = new List<GameObject>();
        GameObject Chunk(string name, params float[] groundEdges)
        {
            GameObject c = Obj(name);
            Box(c, "Tile", new Vector3(ChunkLength / 2, 2f, 0f), new Vector3(ChunkLength, 6f, 4f), true).tag = "LevelTile";
            for (int i = 0; i + 1 < groundEdges.Length; i += 2)
                Box(c, "Ground", new Vector3((groundEdges[i] + groundEdges[i + 1]) / 2, -0.5f, 0f), new Vector3(groundEdges[i + 1] - groundEdges[i], 1f, 4f));
            chunks.Add(Host.Prefab(c));
            return c;
        }
        void Blossoms(GameObject chunk, float from, float y)
        {
            for (int i = 0; i < 3; i++)
                Add<CollectableMagnet>(Box(chunk, "Blossom", new Vector3(from + 2f * i, y, 0f), new Vector3(0.6f, 0.6f, 0.6f), true).gameObject);
        }
        Blossoms(Chunk("Flat", 0f, ChunkLength), 8f, 1f);
        Blossoms(Chunk("Gap", 0f, 12f, 16f, ChunkLength), 12f, 2.5f);
        GameObject spikes = Chunk("Spikes", 0f, ChunkLength);
        GameObject spike = Box(spikes, "Spike", new Vector3(15f, 0.5f, 0f), new Vector3(1f, 1f, 4f), true).gameObject;
        spike.tag = "Obstacles";
        spike.layer = ObstacleLayer;
        Add<DeathObstacle>(spike);
        Blossoms(spikes, 20f, 1f);
        GameObject hurdles = Chunk("Hurdle", 0f, ChunkLength);
        GameObject hurdle = Box(hurdles, "Hurdle", new Vector3(15f, 0.6f, 0f), new Vector3(1f, 1.2f, 4f)).gameObject;
        hurdle.tag = "Obstacles";
        hurdle.layer = ObstacleLayer;
        Blossoms(hurdles, 20f, 1f);
        return chunks.ToArray();
    }

    /// <summary>The LevelTiler as the scene sets it: starts itself, lays tiles along x from x 20.</summary>
    static GameObject BuildTiler(GameObject[] chunks)
    {
        GameObject go = Obj("LevelTiler");
        go.tag = LevelTiler.TAG;
        go.transform.position = new Vector3(20f, 0f, 0f);
        Add<LevelTiler>(go, "PrefabReffs", chunks, "testing", true, "SpawnXAxis", true, "m_Length", ChunkLength, "m_InitalLength", 3);
        return go;
    }

    /// <summary>The runner: controller, touch controls, movement; its character model comes from CharacterSpawner.</summary>
    static GameObject BuildRunner()
    {
        GameObject runner = Obj("Runner");
        runner.tag = Tags.Player;
        runner.layer = RunnerLayer;
        runner.transform.position = new Vector3(0f, 1f, 0f);
        var controller = runner.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.5f;
        Add<PlayerControls>(runner);
        Add<PlayerMovement>(runner);
        Add<CharacterSpawner>(Obj("Character", runner));
        return runner;
    }

    /// <summary>The camera following the runner, with the dead end behind it and the tile trigger around it.</summary>
    static GameObject BuildCamera(GameObject runner, GameObject tiler)
    {
        GameObject cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 3f, -10f);
        cam.AddComponent<Camera>();
        var follow = Add<PlayerCameraFollow>(cam, "target", runner);
        Add<PlayerCameraFollowTargetSetter>(cam, "m_SinglePlayerGO", runner, "pcf", follow);
        Box(cam, "DeadEndCollider", new Vector3(-8f, 0f, 10f), new Vector3(1f, 40f, 10f), true).tag = "DeadEndCollider";
        GameObject chunkTrigger = Box(cam, "LevelChunkTrigger", new Vector3(35f, 0f, 10f), new Vector3(100f, 40f, 10f), true).gameObject;
        Add<LevelChunkTrigger>(chunkTrigger, "m_lvlTiler", tiler.GetComponent<LevelTiler>());
        return cam;
    }

    /// <summary>The level's UI: the empty start screen with the loading cover, the HUD and the round's screens.</summary>
    static void BuildLevelScreens(LevelParts level)
    {
        GameObject canvas = level.Canvas;
        var none = Screen<EmptyNoneScreen>(canvas, UIEnums.UIScreenID.NONE);
        none.gameObject.name = "EmptyNoneScreen";
        none.gameObject.SetActive(true);
        Label(none.gameObject, "Loading", "Loading...").gameObject.tag = "loadinggo";
        level.Hud = BuildHud(canvas);
        level.Countdown = Obj("Countdown", level.Hud.gameObject, false);
        BuildPauseMenu(canvas);
        BuildRandomReward(canvas);
        BuildGameOver(canvas);
        BuildDialogs(canvas);
        Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.NONE);
    }

    /// <summary>The HUD, awake from the start as the game's scripts expect (HUD.Instance).</summary>
    static HUD BuildHud(GameObject canvas)
    {
        var hud = Screen<HUD>(canvas, UIEnums.UIScreenID.HUD, "Pause");
        hud.canGoBack = false;
        BuildPowerButtons(hud.gameObject);
        hud.gameObject.SetActive(true);
        GameObject go = hud.gameObject;
        Label(go, "DistanceCaption", "Distance");
        Set(hud, "lbl_distance", Label(go, "Distance", "0"));
        Label(go, "BlossomsCaption", "Blossoms");
        Set(hud, "lbl_coins", Label(go, "Blossoms", "0"));
        Label(go, "TimeCaption", "Time");
        Set(hud, "lbl_time", Label(go, "Time", "00:00"));
        Set(hud, "slider", Obj("PowerMeter", go).AddComponent<Slider>());
        return hud;
    }

    static void BuildPauseMenu(GameObject canvas)
    {
        var pause = Screen<PauseMenu>(canvas, UIEnums.UIScreenID.PauseMenu, "Resume", "Restart", "Mainmenu");
        pause.canGoBack = false;
        Label(pause.gameObject, "Title", "Paused");
    }

    static void BuildRandomReward(GameObject canvas)
    {
        var reward = Screen<RandomReward>(canvas, UIEnums.UIScreenID.RandomReward);
        reward.canGoBack = false;
        GameObject message = Obj("Message", reward.gameObject);
        Label(message, "Text", "Watch a video for a random reward?");
        Btn(message, "WatchVideo", "Watch video");
        Btn(message, "Skip", "Skip");
        GameObject bonus = Obj("Bonus", reward.gameObject, false);
        Set(reward, "bonusText", Label(bonus, "Reward"));
        Set(reward, "bonusImage", Obj("RewardImage", bonus).AddComponent<Image>());
        Btn(bonus, "Close", "Close");
        var rewards = new List<RewardData>();
        foreach (ERewards kind in System.Enum.GetValues(typeof(ERewards)))
            rewards.Add(new RewardData { RewardType = kind, ItemName = kind == ERewards.BLOSSOMS ? "Blossoms" : kind.ToString() });
        Set(reward, "goMessagePop", message);
        Set(reward, "goBonusPopUp", bonus);
        Set(reward, "countdownImage", Obj("SkipTimer", message).AddComponent<Image>());
        Set(reward, "lstRewards", rewards);
    }

    static void BuildGameOver(GameObject canvas)
    {
        var over = Screen<GameOverScreen>(canvas, UIEnums.UIScreenID.GameOver, "Retry", "MainMenu");
        over.canGoBack = false;
        GameObject go = over.gameObject;
        Label(go, "Title", "Game over");
        Label(go, "DistanceCaption", "Distance");
        Set(over, "lbl_runDistance", Label(go, "Distance"));
        Label(go, "BlossomsCaption", "Blossoms");
        Set(over, "lbl_coinsCollected", Label(go, "Blossoms"));
        Label(go, "TimeCaption", "Time");
        Set(over, "lbl_runDuration", Label(go, "Time"));
        Set(over, "lbl_HighScore", Label(go, "HighScore", "New highscore!"));
    }

    /// <summary>Stops the runner and the camera on GamePaused and starts them on GameUnPaused.</summary>
    static void BuildPauseSwitches(LevelParts level)
    {
        GameObject go = Obj("PauseSwitches");
        var parts = new List<MonoBehaviour> { level.Runner.GetComponent<PlayerMovement>(), level.Camera.GetComponent<PlayerCameraFollow>() };
        Add<EventBasedComponentChange>(go, "m_gameEvent", EventManager.eGameEvents.GamePaused, "m_ListComponents", parts, "m_State", false);
        Add<EventBasedComponentChange>(go, "m_gameEvent", EventManager.eGameEvents.GameUnPaused, "m_ListComponents", parts, "m_State", true);
    }
}
