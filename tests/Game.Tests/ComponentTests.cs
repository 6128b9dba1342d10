/*
 * Provides the base for tests that build their own scenes instead of starting the Player, and the
 * widget tests that use it. Load registers a builder under a scene name, loads it through the
 * engine and runs one frame so the built objects have updated before any assertion. Get reads any
 * instance field, public or not, by walking the type hierarchy. The widget tests drive buttons,
 * swipes and keys through the Player's command strings and then compare text, fill amounts and
 * screen names.
 */
using System;
using System.IO;
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>Components no Player scene holds: each test builds a small scene placing them as the game would.</summary>
public abstract class ComponentTest : GameTest
{
    /// <summary>Registers a scene built by build and loads it, as Application.LoadLevel would.</summary>
    protected static void Load(string name, Action build)
    {
        // Registration has to come before LoadLevel so the name resolves to this builder. The
        // single frame afterwards lets the new objects run once.
        Host.RegisterScene(name, build);
        Application.LoadLevel(name);
        Host.Frame();
    }

    /// <summary>
    /// Starts at the runtime type and asks each base class in turn with DeclaredOnly. Plain
    /// GetField with NonPublic does not return private fields of base classes, so this loop is what
    /// finds them. The first match wins, so a field declared in a derived class hides a base field
    /// with the same name. A MissingFieldException is thrown when no class in the chain declares
    /// the field.
    /// </summary>
    protected static object Get(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }
}

/// <summary>UI widgets: the cooldown button, the swipe selector, gratification popups, the level-finish and achievements screens, the log viewer.</summary>
public class WidgetTests : ComponentTest
{
    [Fact]
    public void CoolDownButtonStaysDisabledShowingTheSecondsLeft()
    {
        Slider bar = null;
        GameObject timer = null;
        Load("Skills", () =>
        {
            GameObject canvas = Obj("Canvas");
            Button b = Btn(canvas, "Skill", "Skill");
            GameObject filler = Obj("Filler", canvas);
            filler.AddComponent<RectTransform>();
            filler.AddComponent<Image>();
            timer = Label(filler, "Timer").gameObject;
            // The button's listener runs StartCoolDown with a 3 s cooldown, and the filler's Timer
            // label shows the seconds left.
            b.onClick.AddListener(Add<CoolDownButton>(b.gameObject, "_coolDownTime", 3f, "_filler", filler).StartCoolDown);
            bar = Obj("Progress", canvas).AddComponent<Slider>();
        });
        Assert.False(timer.activeInHierarchy);
        Do("click Skill");
        Assert.Equal("03", timer.GetComponent<Text>().text);
        // While cooling down the button refuses the click. Program.Command returns false, which is
        // checked directly instead of through Do, since Do would fail the test.
        Assert.False(Program.Command("click Skill"));
        Do("wait 1");
        // The label counts down to 02 after 1 s. By 3 s in all the timer is hidden and the next
        // click succeeds.
        Assert.Equal("02", timer.GetComponent<Text>().text);
        Do("wait 2");
        Assert.False(timer.activeInHierarchy);
        Do("click Skill");

        ProgressBarUtil.SetProgressBarValue(bar, 0.4f);
        Assert.Equal(0.4f, bar.value);
    }

    [Fact]
    public void SwipeSelectorSnapsADragToAWholeIndex()
    {
        SwipeControlY swipe = null;
        // One index is 100 pixels wide, values run up to 4, and the mouse area covers the whole
        // 1280×720 screen.
        Load("Selector", () => swipe = Add<SwipeControlY>(Obj("Selector"), "partWidth", 100f, "maxValue", 4, "mouseRect", new Rect(0, 0, 1280, 720)));
        Do("wait 0.3");
        // A quick drag of 2.4 parts flicks on to the next index.
        Do("swipe down");
        Assert.Equal(3, swipe.currentValue);
        Do("wait 2");
        // smoothValue eases toward the snapped index and reaches 3 within 2 s.
        Assert.Equal(3f, swipe.smoothValue, 1);
        Do("swipe up");
        // Swiping back 2.4 parts from 3 flicks past 0.6 down to 0.
        Assert.Equal(0, swipe.currentValue);
    }

    [Fact]
    public void GratificationSpawnsPopupsTicksTheScoreAndLowersHealth()
    {
        Load("Hud", () =>
        {
            GameObject damage = Obj("DamagePoints"), level = Obj("LevelUpText");
            Label(Obj("DamagePoints", damage), "Text").transform.parent.gameObject.AddComponent<Animator>();
            Label(level, "Text").gameObject.AddComponent<Animator>();
            Host.Resource("Popups/DamagePoints", Host.Prefab(damage));
            Host.Resource("Popups/LevelUpText", Host.Prefab(level));
            Add<Gratification>(Obj("Gratification"));
            Label(Obj("Canvas"), "Score", "100").gameObject.AddComponent<Image>();
        });
        Gratification g = Gratification.Instance;
        // Popups become children of the Gratification object. The count of 0 after the 30th frame
        // shows that none of them is still a child by then.
        for (int i = 0; i < 30; i++)
        {
            g.LevelUpText("Level 2");
            if (i == 0) Assert.Equal("Level 2", g.transform.GetChild(0).FindChild("Text").GetComponent<Text>().text);
            Host.Frame();
        }
        Assert.Equal(0, g.transform.childCount);
        for (int i = 0; i < 30; i++)
        {
            g.DamagePointsSpawn(new Vector3(4, 2, 0), 25, 2f, null);
            if (i == 0) Assert.Equal("25", g.transform.GetChild(0).FindChild("DamagePoints/Text").GetComponent<Text>().text);
            Host.Frame();
        }
        Assert.Equal(0, g.transform.childCount);

        Text score = GameObject.Find("Score").GetComponent<Text>();
        // The first step runs inside StartCoroutine (140), and then one step runs per frame (180,
        // 220). The last step stops at 250 instead of 260.
        g.StartCoroutine(g.ScoreTicker(100, 250, score, 40));
        Assert.Equal("140", score.text);
        Host.Frame();
        Assert.Equal("180", score.text);
        Host.Frames(3);
        Assert.Equal("250", score.text);
        Image health = score.GetComponent<Image>();
        // 25 damage takes the fill from its default 1 down to 0.75, that is, 25 out of 100.
        g.UpdatePlayerHealth(25, health);
        Assert.Equal(0.75f, health.fillAmount);
    }

    [Fact]
    public void LevelFinishCloseGoesBackAndTheGameReturnsToTheMainMenu()
    {
        Start();
        Do("click COLLECT");
        GameObject.Find("Managers").tag = "GameController";
        GameVars.CoinsCollected = 12;
        Load("LevelEnd", () =>
        {
            GameObject canvas = Obj("Canvas");
            Screen<UIScreen>(canvas, UIEnums.UIScreenID.HUD);
            // The screen IDs name no achievements screen; this scene gives it Upgrade's.
            Screen<AchievementsScreen>(canvas, UIEnums.UIScreenID.Upgrade);
            var finish = Screen<LevelFinish>(canvas, UIEnums.UIScreenID.LevelFinish, "close");
            Set(finish, "starsCount", Label(finish.gameObject, "Stars"));
            Set(finish, "videoBtn", Btn(finish.gameObject, "Video", "Video"));
            Add<UIScreenManager>(canvas, "screenToStart", UIEnums.UIScreenID.HUD);
        });
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Upgrade);
        // Escape on the achievements screen logs its handler and returns to HUD, the manager's
        // start screen.
        Assert.Contains("Achievements OnEscape", Logged(() => Do("key escape")));
        Assert.Contains("[HUD]", Look());
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.LevelFinish);
        Assert.Contains("[LevelFinish]", Look());
        // The 12 coins set before the load appear as a label on the finish screen.
        Assert.Contains("\"12\"", Look());
        // Close loads the Player's MainMenu scene.
        Do("click close");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Contains("[MainMenu]", Look());
    }

    [Fact]
    public void ReporterGuiDrawsTheLogViewerEachGuiPass()
    {
        Reporter reporter = null;
        Load("Debug", () =>
        {
            GameObject go = Obj("Reporter");
            reporter = Add<Reporter>(go);
            Add<ReporterGUI>(go);
        });
        Host.Frames(3);
        // Load already ran one frame, so three more make four GUI passes with one draw each.
        Assert.Equal(4, Get(reporter, "draws"));
    }
}
