// Stand-in for the game's "Tutorial" Unity scene: the runner, the HUD with the instruction label, and
// a fixed track with TutorialManager's checkpoints in the order of its messages. The obstacles are
// art placeholders without colliders: a checkpoint takes the move it waits for (the runner only
// plays its animation), so only the ditch is real, and falling into it puts the runner back.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildTutorial()
    {
        var level = new LevelParts();
        level.Runner = BuildRunner();
        level.Camera = Obj("Main Camera");
        level.Camera.tag = "MainCamera";
        level.Camera.transform.position = new Vector3(0f, 3f, -10f);
        level.Camera.AddComponent<Camera>();
        var follow = Add<PlayerCameraFollow>(level.Camera, "target", level.Runner);
        Add<PlayerCameraFollowTargetSetter>(level.Camera, "m_SinglePlayerGO", level.Runner, "pcf", follow);
        level.Canvas = Obj("Canvas");
        BuildLevelScreens(level);
        BuildPauseSwitches(level);
        GameObject panel = Obj("TutorialPanel", level.Hud.gameObject);
        Set(level.Hud, "tutorialPanel", panel.AddComponent<Image>());
        GameObject background = Obj("Background", panel);
        background.AddComponent<RawImage>();
        Add<RandomTextureSelection>(background, "texs", new Texture[] { new Texture(), new Texture(), new Texture() });

        GameObject track = Obj("Tutorial");
        Add<TutorialManager>(track, "instructionLabel", Label(panel, "Instruction"),
            "playerInputController", level.Runner.GetComponent<PlayerControls>());
        Box(track, "Ground", new Vector3(5f, -0.5f, 0f), new Vector3(50f, 1f, 4f));
        Box(track, "Ground", new Vector3(80f, -0.5f, 0f), new Vector3(90f, 1f, 4f));
        Checkpoint(track, 10f, "SWIPE", PlayerControls.Swipe.Down);
        Obj("HighObstacle", track).transform.position = new Vector3(16f, 2.5f, 0f);
        Checkpoint(track, 24f, "SWIPE", PlayerControls.Swipe.Up);
        Obj("Ditch", track).transform.position = new Vector3(32.5f, -0.5f, 0f);
        Checkpoint(track, 44f, "SWIPE", PlayerControls.Swipe.Up);
        Obj("HigherObstacle", track).transform.position = new Vector3(50f, 1.5f, 0f);
        Checkpoint(track, 62f, "SWIPE", PlayerControls.Swipe.Up);
        Obj("Fire", track).transform.position = new Vector3(68f, 0.5f, 0f);
        Checkpoint(track, 80f, "LONGTOUCH", PlayerControls.Swipe.LongTapStart);
        Checkpoint(track, 98f, "TIME", PlayerControls.Swipe.None);
        Checkpoint(track, 110f, "END", PlayerControls.Swipe.None);
    }

    /// <summary>A TutorialCheckpoint trigger across the track at x, of the given type and awaited move.</summary>
    static void Checkpoint(GameObject track, float x, string type, PlayerControls.Swipe move)
    {
        GameObject cp = Box(track, "Checkpoint", new Vector3(x, 1f, 0f), new Vector3(1f, 4f, 4f), true).gameObject;
        Type types = typeof(TutorialCheckpoint).GetNestedType("CHECKPOINT_TYPE", System.Reflection.BindingFlags.NonPublic);
        Add<TutorialCheckpoint>(cp, "type", Enum.Parse(types, type), "swipetodo", move);
    }
}
