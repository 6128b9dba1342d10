/*
 * Drives the main-menu character carousel with the Player's own commands and follows the chosen
 * character into a level. It also checks how AutoPositionInCircle spaces the children of a centre
 * object around that centre.
 */
using UnityEngine;
using Xunit;

/// <summary>Choosing a character on the main menu carousel, and the circle it stands on.</summary>
public class CharacterTests : GameTest
{
    [Fact]
    public void TheCharacterTurnedOntoThePodiumRunsTheNextLevelWithItsJumpSound()
    {
        PlayerPrefs.SetInt("TutorialPlayed", 1);
        Start();
        Do("click COLLECT");
        Assert.Equal(0, GameVars.SelectedCharacter);
        Do("click Next");
        // Each Next turns the carousel by 120 degrees. The selection goes 0 → 2 → 1 and Prev then
        // returns to 2, so Next steps the index down and wraps past 0.
        Assert.Equal(120f, GameObject.Find("Carousel").transform.eulerAngles.y, 2);
        Assert.Equal(2, GameVars.SelectedCharacter);
        Do("click Next");
        Assert.Equal(1, GameVars.SelectedCharacter);
        Do("click Prev");
        Assert.Equal(2, GameVars.SelectedCharacter);

        Do("click SinglePlayer");
        Do("click Level_1");
        Do("wait 6.5");
        Do("swipe up");
        string look = Look();
        Assert.Contains("[Runner] Character2(Clone)", look);
        Assert.Contains("[Audio] JUMP playing (FemaleJump)", look);
    }

    [Fact]
    public void AutoPositionInCircleSpreadsChildrenEvenlyFromPlusZTowardPlusX()
    {
        var center = new GameObject("Center");
        center.transform.position = new Vector3(1f, 2f, 3f);
        for (int i = 0; i < 4; i++)
            new GameObject("Child" + i).transform.SetParent(center.transform);
        center.AddComponent<AutoPositionInCircle>();
        Host.Frame();
        // The expected points are at radius 5 from (1,2,3) and 90 degrees apart: child 0 at +Z,
        // child 1 at +X, then -Z and -X, so the order turns clockwise seen from above.
        Vector3[] expected = { new Vector3(1f, 2f, 8f), new Vector3(6f, 2f, 3f), new Vector3(1f, 2f, -2f), new Vector3(-4f, 2f, 3f) };
        for (int i = 0; i < 4; i++)
        {
            Vector3 p = center.transform.GetChild(i).position;
            Assert.True(Vector3.Distance(expected[i], p) < 1e-4f, "child " + i + " at " + p);
        }
    }
}
