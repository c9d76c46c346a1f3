/*
 * Tests pause through its window, the in-run settings, and the pause button by checking that the
 * distance label stops and moves on. They also test the tuning panel's plus, minus and page
 * buttons through the valueField text of each row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 6: pause, resume, settings; the tuning panel's plus, minus and pages.
/// </summary>
public class PauseTests
{
    [Fact]
    public void PauseWindowStopsTheRunAndClosingItGoesOn()
    {
        Play.FirstRun();
        Play.Send("UIManager", "ShowPauseWindow");
        // The label is read after the window opens, and it must stay the same through 2 s of run
        // time.
        string distance = Play.Label("distance");
        Engine.Run(2);
        Assert.True(Play.Shown("PauseWindow"));
        Assert.Equal(distance, Play.Label("distance"));

        Play.Send("UIManager", "HidePauseWindow");
        Engine.Run(1);
        Assert.False(Play.Shown("PauseWindow"));
        Assert.NotEqual(distance, Play.Label("distance"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SettingsInARunPauseItAndThePauseButtonResumesAndPausesAgain()
    {
        Play.FirstRun();
        // Opening settings during a run pauses it, and onApply closes settings without resuming.
        Play.Send("Game", "onSettingsTap");
        Assert.True(Play.Shown("Settings"));
        string distance = Play.Label("distance");
        Engine.Run(1);
        Assert.Equal(distance, Play.Label("distance"));
        Play.Send("Settings", "onApply");
        Assert.False(Play.Shown("Settings"));

        // The first pause tap resumes the run, and the second pauses it again.
        Play.Send("Game", "onPauseTap");
        Engine.Run(1);
        Assert.NotEqual(distance, Play.Label("distance"));

        Play.Send("Game", "onPauseTap");
        distance = Play.Label("distance");
        Engine.Run(1);
        Assert.Equal(distance, Play.Label("distance"));
    }

    [Fact]
    public void TuningPanelStepsEachValueByItsOwnStepAndItsPagesWrap()
    {
        Play.Fresh();
        Play.Send("Game", "onSettingsTap");
        Engine.Step();
        // The Speed page's start row reads 100. Plus then two minuses gives 101, then 99.
        Assert.Equal("100", Value("Speed", "start"));
        Play.Send("start", "onPlus");
        Assert.Equal("101", Value("Speed", "start"));
        Play.Send("start", "onMinus");
        Play.Send("start", "onMinus");
        Assert.Equal("99", Value("Speed", "start"));

        Play.Send("Settings", "onRight");
        Play.Send("Settings", "onRight");
        Assert.False(Play.Shown("Speed"));
        // Two presses right lead to the Gravity page, where one minus shows 1900.
        Play.Send("value", "onMinus");
        Assert.Equal("1900", Value("Gravity", "value"));

        // From Gravity, two presses left reach Speed and a third wraps to Misc, and from Misc a
        // press right wraps back to Speed.
        Play.Send("Settings", "onLeft");
        Play.Send("Settings", "onLeft");
        Play.Send("Settings", "onLeft");
        Assert.True(Play.Shown("Misc"));
        Play.Send("Settings", "onRight");
        Assert.True(Play.Shown("Speed"));
        Assert.Empty(Engine.Errors);
    }

    static string Value(string page, string row)
    {
        // Rows are matched by the name of their parent page too, so a row of the same name on
        // another page is not taken.
        GameObject element = Engine.SceneObjects.First(go => go.name == row && go.transform.parent != null && go.transform.parent.name == page);
        return element.transform.Find("valueField").GetComponent<TextMesh>().text;
    }
}
