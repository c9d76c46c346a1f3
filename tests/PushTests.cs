/*
 * Checks the push handling after start: after a menu reload, ParsePush's private handler delegate
 * must hold exactly one subscriber, read by reflection. Payloads fed with ReceiveForTest show the
 * alert text and the button until CloseButton is sent, while a payload without an alert shows
 * nothing. A fresh start must also save firstPlay as done.
 */
using System.Reflection;
using Parse;
using UnityEngine;
using Xunit;

public class PushTests
{
    [Fact]
    public void PushAlertShowsItsTextAndTheButtonUntilClosed()
    {
        Play.Fresh();
        Play.Send("UIManager", "LoadMainMenu");
        Engine.Run(1);
        var handlers = (System.Delegate)typeof(ParsePush).GetField("ParsePushNotificationReceived", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        // The menu was loaded twice, at start and by LoadMainMenu, yet only one handler is
        // registered.
        Assert.Single(handlers.GetInvocationList());
        var push = Object.FindObjectOfType<PushBehaviour>();
        Assert.False(push.button.gameObject.activeSelf);

        ParsePush.ReceiveForTest("{\"alert\":\"Come back and run!\",\"badge\":1}");
        Assert.Equal("Come back and run!", push.label.text);
        Assert.True(push.button.gameObject.activeSelf);
        Play.Send("PushBehaviour", "CloseButton");
        Assert.False(push.button.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PushWithoutAlertShowsNothing()
    {
        Play.Fresh();
        var push = Object.FindObjectOfType<PushBehaviour>();
        ParsePush.ReceiveForTest("{\"badge\":1}");
        Assert.Equal("", push.label.text);
        Assert.False(push.button.gameObject.activeSelf);
    }

    [Fact]
    public void FirstStartMarksTheFirstPlayOnceTheInstallationCallIsAnswered()
    {
        Play.Fresh();
        Assert.Equal("done", SPlayerPrefs.GetString("firstPlay"));
        Assert.Empty(Engine.Errors);
    }
}
