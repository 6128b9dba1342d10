/*
 * Plays level_1 through the Player's own commands (clicks, swipes, holds and waits) and checks the
 * runner, HUD, tiler and menus. Enter goes from a fresh start to the loading screen. Run goes on
 * into the level, swaps its course for one tile kind after level_1 has loaded and waits out the
 * countdown, so each run starts on a known course. State reads the runner's private movement state
 * by reflection. The last tests build a tiler or controls by hand with no scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A single-player round: start, moves, blossoms, death and result, pause, tiles.</summary>
public class LevelTests : GameTest
{
    /// <summary>From the main menu (tutorial played) through a level-selection button to the loading screen.</summary>
    void Enter(string button)
    {
        PlayerPrefs.SetInt("TutorialPlayed", 1);
        Start();
        // The result is not checked, so the test continues whether or not a COLLECT button is
        // showing.
        Program.Command("click COLLECT");
        Do("click SinglePlayer");
        Do("click " + button);
    }

    /// <summary>Enters level_1 by its button, lays a course of one tile kind and runs to the end of the countdown.</summary>
    void Run(string tile)
    {
        Enter("Level_1");
        // level_1 has loaded by 1.2 s, so the course can be replaced before running. The 5 s wait
        // covers the countdown.
        Do("wait 1.2");
        Course(tile);
        Do("wait 5");
    }

    /// <summary>Lays the level's tiles again with one kind only.</summary>
    static void Course(string tile)
    {
        var tiler = GameObject.FindGameObjectWithTag(LevelTiler.TAG).GetComponent<LevelTiler>();
        // The chosen chunk goes in with a null second entry, and InitTiler lays the course again
        // from scratch. First throws if no chunk has that name.
        tiler.SetPrefabs(new[] { Scenes.LevelChunks().First(c => c.name == tile), null });
        tiler.InitTiler();
    }

    /// <summary>
    /// Found by name on every use, so it always refers to the current scene's runner, including
    /// after Retry.
    /// </summary>
    static GameObject Runner { get { return GameObject.Find("Runner"); } }

    static string State()
    {
        var f = typeof(PlayerMovement).GetField("activeState", BindingFlags.Instance | BindingFlags.NonPublic);
        return f.GetValue(Runner.GetComponent<PlayerMovement>()).ToString();
    }

    static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

    [Fact]
    public void StartingALevelShowsTheTipThenCountsDownAndRuns()
    {
        Enter("Start");
        Assert.Contains("[Loading]", Look());
        Do("wait 1.2");
        Assert.Equal("level_1", Application.loadedLevelName);
        Do("wait 2");
        Assert.Contains("[HUD]", Look());
        // The countdown's "3" is on the HUD 2 s after level_1 loads.
        Assert.Contains("\"3\"", Look());
        Do("wait 3.4");
        int distance = int.Parse(Text("HUD/Distance"));
        Do("wait 1.5");
        // In 1.5 s of running the distance shown grows by at least 8.
        Assert.True(int.Parse(Text("HUD/Distance")) >= distance + 8);
        Assert.NotEqual("00:00", Text("HUD/Time"));

        Enter("Level_1");
        Assert.Equal("SinglePlayerGame", Application.loadedLevelName);
        Assert.Contains("[Loading]", Look());
        Do("wait 1.2");
        Assert.Equal("level_1", Application.loadedLevelName);
    }

    [Fact]
    public void SwipesJumpAndSlideAndAHoldFliesOnTheMeter()
    {
        Run("Flat");
        Do("swipe up");
        Assert.Equal("Jumping", State());
        Do("swipe up");
        Assert.Equal("DoubleJumping", State());
        Do("wait 1.5");
        Assert.Equal("Run", State());
        Assert.True(Runner.transform.position.y < 1.1f);

        Do("swipe down");
        // A slide lowers the controller to height 1, and it is back at 2 within 1 s.
        Assert.Equal(1f, Runner.GetComponent<CharacterController>().height);
        Do("wait 1");
        Assert.Equal(2f, Runner.GetComponent<CharacterController>().height);

        Do("hold 2");
        Assert.True(Runner.transform.position.y > 4f);
        // Holding for 2 s lifts the runner above 4 and leaves the power meter between 0.6 and 0.7.
        Assert.InRange(GameObject.Find("HUD/PowerMeter").GetComponent<Slider>().value, 0.6f, 0.7f);
        // Flight distance runs from where the long tap started the flight, not from the origin.
        Assert.InRange(Runner.GetComponent<PlayerMovement>().FlightDistance, 8f, 16f);
        Do("wait 2");
        Assert.Equal("Run", State());
    }

    [Fact]
    public void RunningThroughBlossomsCountsThem()
    {
        Run("Flat");
        Do("wait 6.5");
        Assert.Equal("3", Text("HUD/Blossoms"));
        // GameVars counts the same 3 blossoms that the HUD shows.
        Assert.Equal(3, GameVars.CoinsCollected);
    }

    [Fact]
    public void DeathSavesTheRunOffersARewardThenShowsTheResult()
    {
        Run("Spikes");
        Do("wait 6");
        Assert.Contains("[RandomReward]", Look());
        long best = PlayerProfiler.GetInstance.GetMostDistanceCovered();
        // The best distance is already saved while the reward is offered, and the game-over screen
        // shows the same value. Time reads 00:05.
        Assert.InRange(best, 30, 36);
        Do("click Skip");
        string look = Look();
        Assert.Contains("[GameOver]", look);
        Assert.Contains("\"" + best + "\"", look);
        Assert.Equal("0", Text("GameOver/Blossoms"));
        Assert.Equal("00:05", Text("GameOver/Time"));

        Do("click Retry");
        // Retry puts the runner back at x 0. The course is then replaced with hurdles, and the
        // runner is gone within 17 s.
        Assert.Equal(0f, Runner.transform.position.x);
        Course("Hurdle");
        Do("wait 5");
        Do("wait 12");
        // UnityEngine.Object converts to true only for a live object, so this passes once the
        // runner is destroyed or no longer found.
        Assert.False(Runner);
        Do("wait 2.5");
        Assert.Contains("[GameOver]", Look());
        Do("click MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Contains("\"Highscore: " + PlayerProfiler.GetInstance.GetMostDistanceCovered() + "\"", Look());
    }

    [Fact]
    public void FallingIntoAGapEndsTheRun()
    {
        Run("Gap");
        Do("wait 6.5");
        Assert.False(Runner);
        Assert.Contains("[RandomReward]", Look());
    }

    [Fact]
    public void PauseHoldsTheRunAndAsksBeforeRestartOrQuit()
    {
        Run("Flat");
        // The click's log is split into lines, and exactly one of them is the Pause page_nav
        // entry.
        Assert.Single(Logged(() => Do("click Pause")).Split('\n'), line => line.Contains("page_nav [btn_name, Pause"));
        Assert.Contains("[PauseMenu]", Look());
        float x = Runner.transform.position.x, cam = Camera.main.transform.position.x;
        Do("wait 1");
        // While paused, neither the runner nor the main camera moves in 1 s.
        Assert.Equal(x, Runner.transform.position.x);
        Assert.Equal(cam, Camera.main.transform.position.x);
        Do("click Resume");
        Assert.Contains("[HUD]", Look());
        Assert.True(Runner.transform.position.x > x);

        Do("click Pause");
        Do("click Restart");
        Assert.Contains("Are you sure you want to Restart ?", Look());
        Do("click Ok");
        Assert.Equal(0f, Runner.transform.position.x);
        Do("wait 5.4");
        Do("click Pause");
        Do("click Mainmenu");
        // Main menu from the pause menu asks first, so level_1 stays loaded until Ok.
        Assert.Equal("level_1", Application.loadedLevelName);
        Do("click Ok");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void TilesLeftBehindAreRecycledAhead()
    {
        Run("Flat");
        var tiler = GameObject.FindGameObjectWithTag(LevelTiler.TAG).GetComponent<LevelTiler>();
        int pooled = tiler.transform.childCount;
        Do("wait 20");
        float x = Runner.transform.position.x;
        Assert.True(x > 120f);
        List<GameObject> tiles = tiler.GetSpawnedItems();
        Assert.Equal(3, tiles.Count);
        // Each active tile's far end, its x plus Scenes.ChunkLength, lies less than 20 units
        // behind the runner.
        Assert.All(tiles, t => Assert.True(t.activeSelf && t.transform.position.x + Scenes.ChunkLength > x - 20f));
        Assert.True(tiles.Max(t => t.transform.position.x) > x);
        // The tiler's child count is unchanged after 20 s, so tiles are reused and none are added.
        Assert.Equal(pooled, tiler.transform.childCount);
    }

    [Fact]
    public void RunnerStatesFollowTheRules()
    {
        Enter("Level_1");
        Do("wait 3.5");
        Do("swipe up");
        // The countdown is still running, so the swipe leaves the runner idle.
        Assert.Equal("IdleStay", State());
        Do("wait 3");
        Course("Flat");
        Assert.Equal("Run", State());
        Do("swipe up");
        Assert.Equal("Jumping", State());
        Do("swipe down");
        // A downward swipe during a jump is ignored.
        Assert.Equal("Jumping", State());
        Do("wait 1");
        Assert.Equal("Run", State());
        Do("swipe down");
        Assert.Equal("Sliding", State());
        Do("swipe up");
        // An upward swipe cancels a slide into a jump.
        Assert.Equal("Jumping", State());
        Do("wait 1");
        Do("swipe down");
        Do("wait 0.8");
        // The slide lasts between 0.8 and 1.0 s before the runner returns to Run.
        Assert.Equal("Sliding", State());
        Do("wait 0.2");
        Assert.Equal("Run", State());
        // A long touch let go in a slide does not fly, so the slide keeps its low height.
        Do("swipe down");
        Do("hold 0.4");
        Assert.Equal(1f, Runner.GetComponent<CharacterController>().height);
    }

    [Fact]
    public void RunningOnAnObstaclesTopIsNoHitAndAShakeLeavesTheCameraInPlace()
    {
        Run("Flat");
        // The ledge spans x 4 to 24 with its top at y 0, level with the floor, and carries the
        // obstacle tag and layer.
        var ledge = new GameObject("Ledge") { tag = "Obstacles", layer = Scenes.ObstacleLayer };
        ledge.transform.position = new Vector3(14f, -0.25f, 0f);
        ledge.AddComponent<BoxCollider>().size = new Vector3(20f, 0.5f, 4f);
        int hits = 0;
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.ObstacleHit, args => hits++);
        // Raises PlayerCollided by hand, while the runner's course over the ledge's top must raise
        // no ObstacleHit.
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.PlayerCollided);
        Do("wait 3");
        Assert.True(Runner.transform.position.x > 19f);
        Assert.Equal(0, hits);
        Transform cam = GameObject.Find("Main Camera").transform;
        // After the shake the main camera is back at y 3 and z -10.
        Assert.Equal(3f, cam.position.y, 3);
        Assert.Equal(-10f, cam.position.z, 3);
    }

    [Fact]
    public void ControlsTurnTouchesIntoSwipesAndLongTaps()
    {
        var seen = new List<PlayerControls.Swipe>();
        var controls = new GameObject("Controls").AddComponent<PlayerControls>();
        // This handler was never registered. The later assertion shows no None entry, so the call
        // adds nothing.
        controls.DeRegisterEvent(PlayerControls.Swipe.Up, args => seen.Add(PlayerControls.Swipe.None));
        foreach (PlayerControls.Swipe s in new[] { PlayerControls.Swipe.Up, PlayerControls.Swipe.Down, PlayerControls.Swipe.Right, PlayerControls.Swipe.LongTapStart, PlayerControls.Swipe.TapHold, PlayerControls.Swipe.LongTapRelease })
            controls.RegisterEvent(s, args => seen.Add(s));
        Program.Swipe(1);
        Program.Swipe(-1);
        Touch Finger(TouchPhase phase, float x, float y) { return new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) }; }
        // The touch moves 200 right and 40 up between two frames; the larger horizontal move makes
        // it a Right swipe.
        Host.QueueTouches(new[] { Finger(TouchPhase.Began, 640, 360) }, new[] { Finger(TouchPhase.Ended, 840, 400) });
        Host.Run(0.5f);
        Assert.Equal(new[] { PlayerControls.Swipe.Up, PlayerControls.Swipe.Down, PlayerControls.Swipe.Right }, seen);

        seen.Clear();
        Program.Hold(0.1f);
        Host.Run(0.2f);
        // A 0.1 s hold is too short to count as a long tap and raises nothing.
        Assert.Empty(seen);
        Program.Hold(1f);
        Host.Run(0.2f);
        Assert.Equal(PlayerControls.Swipe.LongTapStart, seen.First());
        Assert.Equal(PlayerControls.Swipe.LongTapRelease, seen.Last());
        Assert.Single(seen, PlayerControls.Swipe.LongTapStart);
        // A 1 s hold gives one LongTapStart first, 20 to 25 TapHold events and LongTapRelease
        // last.
        Assert.InRange(seen.Count(s => s == PlayerControls.Swipe.TapHold), 20, 25);
    }

    [Fact]
    public void TilerLaysTilesEndToEndAlongZAndTakesBackATileLeavingTheTrigger()
    {
        GameObject Tile(string name)
        {
            var tile = new GameObject(name) { tag = "LevelTile" };
            tile.AddComponent<BoxCollider>().isTrigger = true;
            return Host.Prefab(tile);
        }
        var tiler = Scenes.Add<LevelTiler>(new GameObject("LevelTiler"), "PrefabReffs", new[] { Tile("A"), Tile("B") }, "m_Length", 30f);
        tiler.InitTiler();
        GameObject first = tiler.GetSpawnedItems()[0];
        // With m_Length 30 the two prefabs are laid in three places, at z 0, 30 and 60.
        Assert.Equal(new[] { 0f, 30f, 60f }, tiler.GetSpawnedItems().Select(t => t.transform.position.z));
        var trigger = new GameObject("LevelChunkTrigger");
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        Scenes.Add<LevelChunkTrigger>(trigger, "m_lvlTiler", tiler);
        Host.Frame();
        // The trigger starts at the origin, overlapping the first tile, and moving it to z 100
        // makes it leave that tile. The tiler drops the tile and lays a new one at z 90.
        trigger.transform.position = new Vector3(0f, 0f, 100f);
        Host.Frame();
        Assert.DoesNotContain(first, tiler.GetSpawnedItems());
        Assert.Equal(90f, tiler.GetSpawnedItems().Last().transform.position.z);
    }

    [Fact]
    public void TilerNeverLaysTheSameTileTwiceInARow()
    {
        var go = new GameObject("LevelTiler");
        Scenes.Add<LevelTiler>(go, "PrefabReffs", Scenes.LevelChunks(), "SpawnXAxis", true, "m_InitalLength", 40);
        go.GetComponent<LevelTiler>().InitTiler();
        // The kind is the part of each tile's name before the first underscore.
        List<string> kinds = go.GetComponent<LevelTiler>().GetSpawnedItems().Select(t => t.name.Split('_')[0]).ToList();
        Assert.Equal(40, kinds.Count);
        // SpawnXAxis with m_InitalLength 40 lays 40 tiles that use all four chunk kinds.
        Assert.Equal(4, kinds.Distinct().Count());
        for (int i = 1; i < kinds.Count; i++)
            Assert.NotEqual(kinds[i - 1], kinds[i]);
    }
}
