/*
 * Plays the tutorial from a first start. Each checkpoint stops the runner and shows an instruction
 * until the matching swipe or hold. Finishing stores TutorialPlayed, after which SinglePlayer
 * opens level selection instead. EnterTutorial is the shared path to the first checkpoint; the
 * second test checks that a wrong move or another collider does not release the runner.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial: its checkpoints stop the runner until the asked move, then it is marked played.</summary>
public class TutorialTests : GameTest
{
    static GameObject Runner { get { return GameObject.Find("Runner"); } }

    static string Instruction { get { return GameObject.Find("Instruction").GetComponent<Text>().text; } }

    /// <summary>From a first start to the runner stopped at the first checkpoint.</summary>
    void EnterTutorial()
    {
        Start();
        Do("click COLLECT");
        Do("click SinglePlayer");
        // With the tutorial not yet played, SinglePlayer loads the Tutorial scene.
        Assert.Equal("Tutorial", Application.loadedLevelName);
        Do("wait 7");
    }

    [Fact]
    public void TutorialStopsAtEachCheckpointUntilTheMoveThenMarksItPlayed()
    {
        EnterTutorial();
        Assert.Contains("Swipe down to slide.", Look());
        float x = Runner.transform.position.x;
        Do("wait 1");
        // An unchanged x over one second shows that the runner is held at the checkpoint.
        Assert.Equal(x, Runner.transform.position.x);
        Do("swipe down");
        Do("wait 3");
        Assert.EndsWith("Swipe up to jump.", Instruction);
        Do("swipe up");
        float lowest = 0f;
        // lowest starts at 0, so the check below needs the runner to drop more than one unit below
        // the track within these 150 frames.
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            lowest = System.Math.Min(lowest, Runner.transform.position.y);
        }
        Assert.True(lowest < -1f);
        Assert.EndsWith("Swipe up twice to double jump.", Instruction);
        // By the next checkpoint, the runner is back at height 1 to one decimal.
        Assert.Equal(1f, Runner.transform.position.y, 1);
        Do("swipe up");
        Do("wait 4");
        Assert.EndsWith("Swipe up to continue.", Instruction);
        Do("swipe up");
        Do("wait 4");
        Assert.StartsWith("Long press to fly", Instruction);
        Do("hold 1");
        Do("wait 3");
        Assert.StartsWith("Congratulations!", Instruction);
        Do("wait 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Finishing returns to the main menu and saves 1 under TutorialPlayed, after which
        // SinglePlayer leads to level selection.
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed"));
        Do("click SinglePlayer");
        Assert.Contains("[LevelSelection]", Look());
    }

    [Fact]
    public void ACheckpointReleasesTheRunnerOnlyForTheMoveItWaitsFor()
    {
        EnterTutorial();
        var movement = Runner.GetComponent<PlayerMovement>();
        // A jump and a hold at the slide checkpoint are the wrong moves, so movement stays off.
        Do("swipe up");
        Do("hold 1");
        Assert.False(movement.enabled);
        // Another collider passing the waiting checkpoint leaves the runner to the move.
        var crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>().isTrigger = true;
        crate.transform.position = new Vector3(10f, 1f, 0f);
        Do("swipe down");
        Assert.True(movement.enabled);
        Do("wait 3");
        // At the next checkpoint the runner waits again and a hold alone does not release it.
        Do("swipe down");
        Do("hold 1");
        Assert.False(movement.enabled);
    }
}
