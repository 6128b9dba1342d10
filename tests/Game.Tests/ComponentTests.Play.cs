/*
 * Builds small scenes by hand with Load and checks play components frame by frame. It covers the
 * game FSM and the id-based StateMachine, the AI racer following waypoint chunks and hurdle
 * sensors, the animation controller after re-activation, and a character controller's run, jump
 * and fall. Each test sets up objects with Obj, Box and Add, steps the host clock and then asserts
 * positions, states or logged text.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>The state machines, the AI racer on a placeholder chunk, and the GS character controller.</summary>
public class PlayComponentTests : ComponentTest
{
    /// <summary>
    /// Centres the object at (x, y, 0) with a BoxCollider w wide, h tall and 4 deep. Trigger boxes
    /// detect overlaps rather than block movement, which the chunks, points and sensors below rely
    /// on.
    /// </summary>
    static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false, GameObject parent = null)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = new Vector3(x, y, 0);
        Add<BoxCollider>(go, "size", new Vector3(w, h, 4), "isTrigger", trigger);
        return go;
    }

    /// <summary>
    /// Records hook calls so the test can check that Pause's OnEnter and OnExit each ran once, in
    /// that order.
    /// </summary>
    class PauseProbe : CStatePause
    {
        public readonly List<string> calls = new List<string>();
        public override void OnEnter() { calls.Add("enter"); }
        public override void OnExit() { calls.Add("exit"); }
    }

    /// <summary>
    /// Logs every FSMState callback tagged with its id, so the expected log pins the order in which
    /// StateMachine calls them.
    /// </summary>
    class Step : FSMState
    {
        readonly List<string> log;
        public Step(uint id, List<string> log) { stateID = id; this.log = log; }
        public override void UpdateState() { log.Add("update " + stateID); }
        public override void DoBeforeEntering() { log.Add("enter " + stateID); }
        public override void DoBeforeLeaving() { log.Add("leave " + stateID); }
        public override void ProcessInput(InputData data) { log.Add(data + " " + stateID); }
    }

    [Fact]
    public void StateMachinesMoveBetweenTheirStatesWithEnterAndExitCalls()
    {
        FSMFlyingJatt fsm = null;
        PauseProbe pause = null;
        Load("Game", () =>
        {
            GameObject go = Obj("GameFSM");
            fsm = Add<FSMFlyingJatt>(go, "m_FSMName", "FlyingJatt", "m_CurrentState", new StateInfo(), "m_PreviousState", new StateInfo());
            Add<CStateIdle>(Obj("Idle", go));
            Add<CStateGameplay>(Obj("Gameplay", go));
            pause = Add<PauseProbe>(Obj("Pause", go, false));
            Add<CStatePlayerDied>(Obj("Died", go));
            Add<CStateGameFinish>(Obj("Finish", go));
        });
        // Reads the non-public m_CurrentState through reflection and returns the Type of that
        // StateInfo.
        System.Enum Current() { return ((StateInfo)Get(fsm, "m_CurrentState")).Type; }
        fsm.TransitionTo(EGameStates.Gameplay);
        // The transition is asked for through a state component rather than the FSM itself, yet it
        // moves the FSM's current state.
        pause.TransitionTo(EGameStates.Pause);
        Assert.Equal(EGameStates.Pause, Current());
        // Asking for the state that is already current only logs a message.
        Assert.Contains("already in state", Logged(() => fsm.TransitionTo(EGameStates.Pause)));
        // Going back exits Pause, which leaves the probe with exactly one enter and then one exit.
        fsm.GotoPrevState();
        Assert.Equal(EGameStates.Gameplay, Current());
        Assert.Equal(new[] { "enter", "exit" }, pause.calls);
        // Restart has no state object in this scene, so the FSM logs that it is not present.
        Assert.Contains("state not present", Logged(() => fsm.TransitionTo(EGameStates.Restart)));
        fsm.TransitionTo(EGameStates.PlayerDied);
        fsm.TransitionTo(EGameStates.GameFinish);
        Assert.Equal(EGameStates.GameFinish, Current());

        var log = new List<string>();
        var sm = new StateMachine();
        sm.AddState(new Step(1, log));
        sm.AddState(new Step(2, log));
        Assert.Contains("already exists", Logged(() => sm.AddState(new Step(2, log))));
        sm.Update();
        sm.ChangeState(2);
        sm.ProcessInput(InputData.Jump);
        // Update runs the first added state, which is current without any ChangeState. ChangeState
        // calls leave on the old state before enter on the new one, and input reaches only the new
        // state.
        Assert.Equal(new[] { "update 1", "leave 1", "enter 2", "Jump 2" }, log);
        Assert.Equal(1u, sm.PreviousState);
    }

    [Fact]
    public void AiRacerJumpsAndSlidesWhereWaypointsAndHurdlesSay()
    {
        GameObject ai = null;
        Load("Race", () =>
        {
            // Ground spans -5 to 20 and then 22 to 28, leaving a 2-unit gap. The step from 28 to
            // 60 is one unit higher, and the hurdle occupies y 2.7–3.7 over x = 38.
            Box("GroundA", 7.5f, -0.5f, 25, 1);
            Box("GroundB", 25, -0.5f, 6, 1);
            Box("Step", 44, 0.5f, 32, 1);
            Box("Hurdle", 38, 3.2f, 1, 1).tag = "Hurdle";
            // The chunk trigger spans x 0 to 40 and y -2 to 4. Its waypoints are at (5,1), (19,1),
            // (26,1) and (31,2.5).
            GameObject chunk = Box("Chunk", 20, 1, 40, 6, true);
            chunk.tag = "WaypointChunk";
            float[] points = { 5, 1, 19, 1, 26, 1, 31, 2.5f };
            for (int i = 0; i < points.Length; i += 2) Box("Point" + i / 2, points[i], points[i + 1], 1, 1, true, chunk);
            Add<AIWaypoints>(chunk);
            ai = Obj("AI");
            ai.transform.position = new Vector3(-3, 1, 0);
            // Foresight rides 2.5 units ahead of the racer in local space.
            Obj("Foresight", ai).transform.localPosition = new Vector3(2.5f, 0, 0);
            // The sensor is placed at world x = -1.5 after the racer is at -3, so it sits 1.5
            // units ahead and moves with the racer as its child.
            Add<AIHurdle>(Box("Sensor", -1.5f, 1, 1, 3, true, ai));
            ai.AddComponent<CharacterController>();
            Add<AIPlayer>(ai, "moving", true);
        });
        // Both values start above anything reachable. If lowest stays over 0.9, the racer never
        // dropped into the gap. If shortest reaches 1, the controller was shortened for a slide.
        float lowest = 9, shortest = 9;
        // Runs at most 300 frames and stops once the racer passes x = 46 on the step.
        for (int i = 0; i < 300 && ai.transform.position.x < 46; i++)
        {
            Host.Frame();
            lowest = System.Math.Min(lowest, ai.transform.position.y);
            shortest = System.Math.Min(shortest, ai.GetComponent<CharacterController>().height);
        }
        Assert.True(ai.transform.position.x >= 46, "stopped at " + ai.transform.position.x);
        Assert.True(lowest > 0.9f, "fell to " + lowest);
        Assert.Equal(1f, shortest);
    }

    [Fact]
    public void AiRacerKeepsToTheNewChunksWaypointsPastSkippedAndLastOnes()
    {
        GameObject ai = null;
        Load("Race", () =>
        {
            Box("Ground", 11.5f, -0.5f, 33, 1);
            Box("Step", 44, 0.5f, 32, 1);
            GameObject Chunk(float from, float to, params float[] points)
            {
                GameObject chunk = Box("Chunk", (from + to) / 2, 1, to - from, 6, true);
                chunk.tag = "WaypointChunk";
                for (int i = 0; i < points.Length; i += 2) Box("Point" + i / 2, points[i], points[i + 1], 1, 1, true, chunk);
                Add<AIWaypoints>(chunk);
                return chunk;
            }
            // A's second point and B's third lie too high to touch; B's first lies before B.
            Chunk(-2, 16, 0, 1, 3, 6);
            // The chunks overlap from 13 to 16, so the racer meets B while A still surrounds it. B
            // has no point past 31, yet the racer must still reach 46.
            Chunk(13, 45, 12, 1, 14, 1, 20, 6, 22, 1, 26, 1, 31, 2.5f);
            ai = Obj("AI");
            ai.transform.position = new Vector3(-3, 1, 0);
            Obj("Foresight", ai).transform.localPosition = new Vector3(2.5f, 0, 0);
            ai.AddComponent<CharacterController>();
            Add<AIPlayer>(ai, "moving", true);
        });
        // The log is captured so that any exception text printed while the racer passes skipped or
        // exhausted points fails the test.
        string log = Logged(() =>
        {
            for (int i = 0; i < 300 && ai.transform.position.x < 46; i++) Host.Frame();
        });
        Assert.True(ai.transform.position.x >= 46, "stopped at " + ai.transform.position.x);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void CharacterAnimationFollowsTheGameAfterTheCharacterIsShownAgain()
    {
        GameObject model = null;
        Load("Podium", () =>
        {
            model = Obj("Model");
            Add<AnimationController>(model, "animationControllerRef", Add<Animator>(model));
        });
        // Turning the model off and on is the case under test: a swipe-up event must still start
        // the jump animation afterwards.
        model.SetActive(false);
        model.SetActive(true);
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputSwipeUp);
        Assert.True(model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("jump"));
    }

    [Fact]
    public void GsPlayerRunsAlongItsFacingJumpsAndFalls()
    {
        GS.Player player = null;
        Load("Heist", () =>
        {
            // The floor spans x -11 to 3 with its top at y 0. It is 4 deep around z = 0, so the
            // player at z = 1 stands on it.
            Box("Floor", -4, -0.5f, 14, 1);
            Obj("BloodScreen").AddComponent<GUITexture>();
            GameObject p = Obj("Player", Obj("Players"));
            p.transform.position = new Vector3(0, 1, 1);
            p.AddComponent<CharacterController>();
            GameObject model = Obj("Model", p);
            model.AddComponent<Animator>();
            Obj("Mesh", model).AddComponent<Renderer>();
            Obj("BlobShadow", p);
            player = Add<GS.Player>(p, "m_MoveSpeed", 6f, "m_Model", model.transform);
        });
        Transform t = player.transform;
        Host.Run(1f);
        // The player faces -X: after 1 s at speed 6 from x 0 it is between -6 and -4.5.
        Assert.InRange(t.position.x, -6f, -4.5f);
        Assert.Equal(1f, t.position.y, 2);
        // The blob shadow sits 0.1 above the floor top while the body is at y 1.
        Assert.Equal(0.1f, t.FindChild("BlobShadow").position.y, 2);
        player.SetJumpTranslation();
        Host.Run(0.2f);
        // After the jump the player is above 1.7 at 0.2 s and back at 1 by 0.6 s.
        Assert.True(t.position.y > 1.7f);
        Host.Run(0.4f);
        Assert.Equal(1f, t.position.y, 2);
        Host.Run(1.5f);
        // After 1.5 s more it has run past the floor's end at x -11 and fallen below 0.
        Assert.True(t.position.y < 0f && t.position.x < -11f);
    }
}
