// Job 21: input components. Buttons get OnPress/OnTap/OnDrag/OnClick as messages, which is how the
// toolkit's touch dispatcher (missing here) reaches them; the ones that work game objects sit in the
// host's scene, the others in a small scene of their own.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.ZenraNo.UI;
using UnityEngine;
using Xunit;

public class InputTests
{
    static ButtonMessage Button(string target, string method, ButtonMessage.ButtonMessageType type = ButtonMessage.ButtonMessageType.Tap)
    {
        var button = new GameObject("button").AddComponent<ButtonMessage>();
        button.target = GameObject.Find(target);
        button.methodName = method;
        button.buttonMessageType = type;
        return button;
    }

    static string[] Clips()
    {
        Engine.Step();
        return Engine.PlayedClips.Select(c => c.name).ToArray();
    }

    [Fact]
    public void ATappedButtonSendsItsMessageAndClicks()
    {
        Play.Fresh();
        Button("UIManager", "ShowShopWindow").SendMessage("OnTap");
        Assert.True(Play.Shown("ShopWindow"));
        Assert.Equal(new[] { "click" }, Clips());
    }

    [Fact]
    public void PressUnpressAndTapButtonsAnswerOnlyTheirOwnEvent()
    {
        Play.Fresh();
        ButtonMessage open = Button("UIManager", "ShowShopWindow", ButtonMessage.ButtonMessageType.Press);
        open.SendMessage("OnPress", false);
        open.SendMessage("OnTap");
        Assert.False(Play.Shown("ShopWindow"));
        open.SendMessage("OnPress", true);
        Assert.True(Play.Shown("ShopWindow"));

        ButtonMessage close = Button("UIManager", "HideShopWindow", ButtonMessage.ButtonMessageType.Unpress);
        close.SendMessage("OnPress", true);
        Assert.True(Play.Shown("ShopWindow"));
        close.SendMessage("OnPress", false);
        Assert.False(Play.Shown("ShopWindow"));

        ButtonMessage tap = Button("UIManager", "ShowShopWindow");
        tap.SendMessage("OnPress", true);
        Assert.False(Play.Shown("ShopWindow"));
        tap.SendMessage("OnClick");
        Assert.True(Play.Shown("ShopWindow"));
    }

    [Fact]
    public void TheButtonSoundFollowsItsTypeAndTheSoundSettings()
    {
        Play.Fresh();
        ButtonMessage close = Button("UIManager", "HideShopWindow");
        close.soundType = ButtonMessage.ButtonSound.Close;
        close.SendMessage("OnTap");
        Assert.Equal(new[] { "window_cross_click" }, Clips());

        close.sound = false;
        close.SendMessage("OnTap");
        Button("nowhere", "").SendMessage("OnTap");
        Assert.Equal(new[] { "window_cross_click", "click" }, Clips());

        Play.Send("UIManager", "SwitchSfx");
        Engine.PlayedClips.Clear();
        Button("UIManager", "ShowShopWindow").SendMessage("OnTap");
        Assert.True(Play.Shown("ShopWindow"));
        Assert.Empty(Clips());
    }

    // A button drawn as two state objects, normal and pressed.
    static ButtonUI Look(GameObject go)
    {
        go.SetActive(false);
        var look = go.AddComponent<ButtonUI>();
        look.normal = new GameObject("normal");
        look.pressed = new GameObject("pressed");
        look.normal.transform.parent = look.pressed.transform.parent = go.transform;
        go.SetActive(true);
        return look;
    }

    static void AssertPressedLook(bool pressed, ButtonUI look)
    {
        Assert.Equal(pressed, look.pressed.activeSelf);
        Assert.Equal(!pressed, look.normal.activeSelf);
    }

    [Fact]
    public void AButtonShowsItsPressedLookWhileHeld()
    {
        Engine.Reset();
        ButtonUI look = Look(new GameObject("button"));
        AssertPressedLook(false, look);
        look.SendMessage("OnPress", true);
        AssertPressedLook(true, look);
        look.SendMessage("OnPress", false);
        AssertPressedLook(false, look);
    }

    [Fact]
    public void APressedLookEndsOnADeniedDragAndOnComingBackAfterHiding()
    {
        Engine.Reset();
        ButtonUI look = Look(new GameObject("button"));
        look.SendMessage("OnPress", true);
        look.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(true, look);
        look.dragDenied = true;
        look.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(false, look);

        look.SendMessage("OnPress", true);
        look.gameObject.SetActive(false);
        look.gameObject.SetActive(true);
        AssertPressedLook(false, look);
    }

    [Fact]
    public void APressedButtonShrinksAndSwapsItsObjectsAndARelease()
    {
        Engine.Reset();
        var button = new GameObject("button").AddComponent<ButtonScale>();
        button.transform.localScale = new Vector3(2, 2, 3);
        button.enableObjects = new[] { new GameObject("glow") };
        button.enableObjects[0].SetActive(false);
        button.disableObjects = new[] { new GameObject("shadow") };
        button.SendMessage("OnPress", true);
        Assert.Equal(new Vector3(1.8f, 1.8f, 3), button.transform.localScale);
        Assert.True(button.enableObjects[0].activeSelf);
        Assert.False(button.disableObjects[0].activeSelf);

        button.SendMessage("OnPress", false);
        Assert.Equal(new Vector3(2, 2, 3), button.transform.localScale);
        Assert.True(button.enableObjects[0].activeSelf);
        Assert.False(button.disableObjects[0].activeSelf);
    }

    [Fact]
    public void ButtonMessageStatePassesThePressedStateOn()
    {
        Engine.Reset();
        ButtonUI look = Look(new GameObject("button"));
        var handle = new GameObject("handle").AddComponent<ButtonMessageState>();
        handle.target = look.gameObject;
        handle.methodName = "OnPress";
        handle.SendMessage("OnPress", true);
        AssertPressedLook(true, look);
        handle.SendMessage("OnPress", false);
        AssertPressedLook(false, look);
    }

    [Fact]
    public void AnEventProxyForwardsOnlyTheEventsItIsSetFor()
    {
        Play.Fresh();
        ButtonMessage shop = Button("UIManager", "ShowShopWindow");
        ButtonUI look = Look(shop.gameObject);
        look.dragDenied = true;
        var area = new GameObject("area").AddComponent<EventProxy>();
        area.target = shop.gameObject;
        area.press = true;
        area.tap = true;
        area.SendMessage("OnPress", true);
        area.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(true, look);
        area.drag = true;
        area.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(false, look);
        area.SendMessage("OnTap");
        Assert.True(Play.Shown("ShopWindow"));
    }

    static GameObject ShownSkinPanel()
    {
        return Engine.SceneObjects.Single(o => o.name.StartsWith("skinPanel") && o.activeInHierarchy);
    }

    static Swipe SkinsSwipe()
    {
        Play.Fresh();
        Play.Send("UIManager", "ShowShopWindow");
        Play.Send("ShopManager", "SetActiveSkins");
        var swipe = new GameObject("skins").AddComponent<Swipe>();
        swipe.target = GameObject.Find("ShopManager");
        swipe.OnDragLeft = "NextSkin";
        swipe.OnDragRight = "PreviousSkin";
        return swipe;
    }

    [Fact]
    public void SwipingTheShopLeftAndRightTurnsTheSkins()
    {
        Swipe swipe = SkinsSwipe();
        Assert.Equal("skinPanel0", ShownSkinPanel().name);
        swipe.SendMessage("OnPress", true);
        swipe.SendMessage("OnDrag", new Vector2(-30, 0));
        Assert.Equal("skinPanel0", ShownSkinPanel().name);
        swipe.SendMessage("OnDrag", new Vector2(-30, 5));
        Assert.Equal("skinPanel1", ShownSkinPanel().name);
        swipe.SendMessage("OnDrag", new Vector2(60, 0));
        Assert.Equal("skinPanel0", ShownSkinPanel().name);
    }

    [Fact]
    public void OnlyADragWhilePressedCountsAndInAppUnits()
    {
        Swipe swipe = SkinsSwipe();
        swipe.SendMessage("OnDrag", new Vector2(-100, 0));
        swipe.SendMessage("OnPress", true);
        swipe.SendMessage("OnPress", false);
        swipe.SendMessage("OnDrag", new Vector2(-100, 0));
        Assert.Equal("skinPanel0", ShownSkinPanel().name);

        // 48 screen pixels are 51.2 units of the 768-high camera on a 720-high screen.
        swipe.SendMessage("OnPress", true);
        swipe.SendMessage("OnDrag", new Vector2(-48, 0));
        Assert.Equal("skinPanel1", ShownSkinPanel().name);
    }
}
