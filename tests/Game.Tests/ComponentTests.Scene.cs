/*
 * Builds one small scene per test for scene-level behaviours and checks them by stepping the host
 * clock. It covers velocity-driven obstacles, a trigger that turns a camera, an orbiting menu
 * camera, timed and button scene loads, the reachability check, a save round trip through
 * PlayerPrefs, racer standings and duplicate packet registration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>Scene behaviours: cameras, triggers, scene loaders, the connection check, the save round trip, standings.</summary>
public class SceneComponentTests : ComponentTest
{
    /// <summary>
    /// Makes an unparented named object at a world point; it is used for targets, gates and racers
    /// whose positions matter.
    /// </summary>
    static GameObject At(string name, float x, float y, float z)
    {
        GameObject go = Obj(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    [Fact]
    public void MovableObstacleMovesOnlyWhenSetTo()
    {
        GameObject moving = null, still = null;
        Load("Road", () =>
        {
            moving = At("Roller", 10, 0, 0);
            Obj("Model", moving).AddComponent<Renderer>();
            // With movementSpeed -3 on X and toMove true, x goes from 10 to about 7 in 1 s; the
            // 6.7–7.1 range allows for frame steps. The rock leaves toMove at its default and must
            // stay at 20.
            Add<MovableObstacle>(moving, "movementSpeed", new Vector3(-3, 0, 0), "toMove", true);
            still = At("Rock", 20, 0, 0);
            Obj("Model", still).AddComponent<Renderer>();
            Add<MovableObstacle>(still, "movementSpeed", new Vector3(-3, 0, 0));
        });
        Host.Run(1f);
        Assert.InRange(moving.transform.position.x, 6.7f, 7.1f);
        Assert.Equal(20f, still.transform.position.x, 3);
    }

    [Fact]
    public void TriggerMakesACameraLookAtItsTargetAndAnotherCircles()
    {
        GameObject looker = null, mover = null;
        RotateAroundObj orbit = null;
        Load("Showroom", () =>
        {
            looker = At("Looker", 0, 0, 0);
            Add<LookAtTarget>(looker, "m_Target", At("Target", 10, 0, 0));
            GameObject gate = At("Gate", 0, 0, 20);
            Add<BoxCollider>(gate, "isTrigger", true);
            Add<TriggerSendMessage>(gate, "target", looker, "methodName", "LookAtNow");
            Add<BoxCollider>(mover = At("Mover", 5, 0, 20));
            orbit = Add<RotateAroundObj>(At("MenuCamera", 0, 0, -10), "offsetTarget", At("Offset", 0, 0, -10).transform,
                "lookAtTarget", At("Hero", 0, 0, 0).transform, "rotateTo", 90f, "normalSpeed", 2f);
        });
        Host.Run(0.5f);
        // Until the trigger fires, the looker at the origin faces +Z.
        Assert.Equal(1f, looker.transform.forward.z, 3);
        // Moving the mover's collider into the gate at (0,0,20) makes TriggerSendMessage call
        // LookAtNow. That turns the looker toward the target at +X.
        mover.transform.position = new Vector3(0, 0, 20);
        Host.Frame();
        Assert.Equal(1f, looker.transform.forward.x, 3);

        Transform cam = orbit.transform;
        Host.Run(1.5f);
        // After 1.5 s the camera has swung 90 degrees around the hero from (0,0,-10) to about
        // (-10,0,0), and it faces +X toward the hero.
        Assert.Equal(-10f, cam.position.x, 1);
        Assert.Equal(1f, cam.forward.x, 2);
        orbit.gameObject.SendMessage("OnComplete");
        Host.Run(1f);
        // After OnComplete it keeps circling past z = 5 at radius 10. A dot product of -1 with its
        // outward direction shows it still faces the hero.
        Assert.True(cam.position.z > 5f, "at " + cam.position);
        Assert.Equal(10f, cam.position.magnitude, 2);
        Assert.Equal(-1f, Vector3.Dot(cam.forward, cam.position / 10f), 2);
    }

    [Fact]
    public void SplashLoadsAfterItsWaitAndTheButtonLoadsTheMenu()
    {
        Start();
        // Bundles is registered by hand so the splash's timed load by name has a scene to open.
        Host.RegisterScene("Bundles", () =>
        {
            GameObject canvas = Obj("Canvas");
            Btn(canvas, "LoadScene", "Load");
            Add<SimpleMainMenu>(canvas, "downloadProgressBar", Obj("Progress", canvas).AddComponent<Slider>());
        });
        Load("Splash", () =>
        {
            GameObject go = Obj("Splash");
            Add<LoadLevelByWait>(go, "loadByName", true, "sceneName", "Bundles", "m_WaitTime", 2f);
            Add<PrivadorPushnotification>(go);
        });
        Do("wait 1.5");
        // With a 2 s wait the splash is still shown at 1.5 s and Bundles is loaded by 2 s.
        Assert.Equal("Splash", Application.loadedLevelName);
        Do("wait 0.5");
        Assert.Equal("Bundles", Application.loadedLevelName);
        Do("click LoadScene");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void ConnectionCheckReportsNoInternetHere()
    {
        InternetAvailability net = null;
        Load("Net", () => net = Add<InternetAvailability>(Obj("Net")));
        // 5.5 s of frames gives the check time to finish before IsReachable is read.
        Host.Run(5.5f);
        Assert.False(net.IsReachable);
    }

    [Fact]
    public void SaveTestLogsItsRoundTripAndStandingsOrderTheRacers()
    {
        GameObject a = null;
        TestStandings standings = null;
        string log = Logged(() => Load("Debug", () =>
        {
            object data = Get(Add<SaveObjTesting>(Obj("SaveTest")), "dataObj");
            // The save object's t and s are set inside the build, before the scene's first frame.
            // Its logged round trip then shows 7 and "seven", and PlayerPrefs keeps the string.
            Set(data, "t", 7);
            Set(data, "s", "seven");
            a = At("A", 1, 0, 0);
            var racers = new List<GameObject> { a, At("B", 5, 0, 0), At("C", 3, 0, 0) };
            GameObject go = Obj("Standings");
            Add<PlayerSpawnList>(go, "lstPlayerObjects", racers);
            standings = Add<TestStandings>(go);
        }));
        Assert.Contains("t:7  s:seven", log);
        Assert.Contains("seven", PlayerPrefs.GetString("PrefKeyDataObject"));

        string Order() { return string.Concat(((List<GameObject>)Get(standings, "lstORderedGo")).Select(g => g.name)); }
        // Standings order by x from highest: B at 5, C at 3 and A at 1 give BCA. Moving A to 9
        // gives ABC after one frame.
        Assert.Equal("BCA", Order());
        a.transform.position = new Vector3(9, 0, 0);
        Host.Frame();
        Assert.Equal("ABC", Order());
    }

    [Fact]
    public void APacketRegisteredTwiceIsKeptOnce()
    {
        var packets = new Privador.NetworkDataPacketManager();
        string log = Logged(() =>
        {
            packets.RegisterPacketWithData(new byte[] { (byte)'A', 1 }, new[] { "p1_Ann", "p2_Bob" });
            packets.RegisterPacketWithData(new byte[] { (byte)'A', 2 }, new[] { "p1_Ann", "p2_Bob" });
        });
        // Both calls share the first byte and the name list and differ only in the second byte;
        // exactly one creation message is logged.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Network packet created"));
    }
}
