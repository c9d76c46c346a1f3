// Job 21: input components. Buttons get OnPress/OnTap/OnDrag/OnClick as messages, which is how the
// toolkit's touch dispatcher reaches them; the ones that work game objects sit in the
// host's scene, the others in a small scene of their own.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.ZenraNo.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts with Engine.Reset or Play.Fresh. Components get their input either as
/// SendMessage calls or, in the dispatcher section, from the engine's mouse advanced one frame at a
/// time.
/// </summary>
public class InputTests
{
    /// <summary>
    /// Tap is the default type. GameObject.Find returns null for an unknown name, so a button made
    /// for "nowhere" has no target.
    /// </summary>
    static ButtonMessage Button(string target, string method, ButtonMessage.ButtonMessageType type = ButtonMessage.ButtonMessageType.Tap)
    {
        var button = new GameObject("button").AddComponent<ButtonMessage>();
        button.target = GameObject.Find(target);
        button.methodName = method;
        button.buttonMessageType = type;
        return button;
    }

    // The clips played but the music's.
    static string[] Clips()
    {
        // The music clip is the one on UIManager's GameplaySound object; it is dropped so that
        // only effect clips such as button sounds are compared.
        Engine.Step();
        AudioClip music = UIManager.instant.GameplaySound.GetComponent<PlayAudioClip>().clip;
        return Engine.PlayedClips.Where(c => c != music).Select(c => c.name).ToArray();
    }

    [Fact]
    public void PressUnpressAndTapButtonsAnswerOnlyTheirOwnEvent()
    {
        Play.Fresh();
        // A Press button acts only on OnPress(true): a release and a tap both leave the shop
        // closed.
        ButtonMessage open = Button("UIManager", "ShowShopWindow", ButtonMessage.ButtonMessageType.Press);
        open.SendMessage("OnPress", false);
        open.SendMessage("OnTap");
        Assert.False(Play.Shown("ShopWindow"));
        open.SendMessage("OnPress", true);
        Assert.True(Play.Shown("ShopWindow"));

        // An Unpress button ignores the press and acts on the release.
        ButtonMessage close = Button("UIManager", "HideShopWindow", ButtonMessage.ButtonMessageType.Unpress);
        close.SendMessage("OnPress", true);
        Assert.True(Play.Shown("ShopWindow"));
        close.SendMessage("OnPress", false);
        Assert.False(Play.Shown("ShopWindow"));

        // The default Tap type ignores a press but answers OnClick.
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
        // A Close-type button plays window_cross_click instead of the plain click.
        close.soundType = ButtonMessage.ButtonSound.Close;
        close.SendMessage("OnTap");
        Assert.Equal(new[] { "window_cross_click" }, Clips());

        // PlayedClips isn't cleared between Clips calls, so the expected list still holds the
        // earlier clip. With sound off, this tap adds nothing; the target-less button still plays
        // its plain click.
        close.sound = false;
        close.SendMessage("OnTap");
        Button("nowhere", "").SendMessage("OnTap");
        Assert.Equal(new[] { "window_cross_click", "click" }, Clips());

        // After SwitchSfx, a tap that still opens the shop plays no clip. The setting mutes the
        // sound but not the button's action.
        Play.Send("UIManager", "SwitchSfx");
        Engine.PlayedClips.Clear();
        Button("UIManager", "ShowShopWindow").SendMessage("OnTap");
        Assert.True(Play.Shown("ShopWindow"));
        Assert.Empty(Clips());
    }

    // A button drawn as two state objects, normal and pressed.
    static ButtonUI Look(GameObject go)
    {
        // The object stays inactive while the ButtonUI and its two children are attached. The
        // component's enable-time code therefore runs only after normal and pressed are set.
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
        // Exactly one of the two state objects may be active: pressed while held, normal
        // otherwise.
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
        // A drag while held keeps the pressed look until dragDenied is set; the next drag then
        // drops back to normal.
        look.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(true, look);
        look.dragDenied = true;
        look.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(false, look);

        // Disabling and re-enabling the object in the middle of a press also brings back the
        // normal look.
        look.SendMessage("OnPress", true);
        look.gameObject.SetActive(false);
        look.gameObject.SetActive(true);
        AssertPressedLook(false, look);
    }

    [Fact]
    public void APressedButtonShrinksAndSwapsItsObjectsAndAReleaseRestoresOnlyTheSize()
    {
        Engine.Reset();
        var button = new GameObject("button").AddComponent<ButtonScale>();
        button.transform.localScale = new Vector3(2, 2, 3);
        button.enableObjects = new[] { new GameObject("glow") };
        button.enableObjects[0].SetActive(false);
        button.disableObjects = new[] { new GameObject("shadow") };
        button.SendMessage("OnPress", true);
        // Pressing scales x and y by 0.9 (2 to 1.8) and leaves z at 3. The glow object is switched
        // on and the shadow off.
        Assert.Equal(new Vector3(1.8f, 1.8f, 3), button.transform.localScale);
        Assert.True(button.enableObjects[0].activeSelf);
        Assert.False(button.disableObjects[0].activeSelf);

        // The release restores the size the press started from, but leaves both object lists as
        // the press set them.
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
        // The handle forwards its pressed flag to the target's OnPress, so the look follows the
        // handle's presses.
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
        // Only flagged events are forwarded. With drag off, the first drag never reaches the look
        // despite dragDenied; once drag is on, the forwarded drag ends the pressed look.
        area.press = true;
        area.tap = true;
        area.SendMessage("OnPress", true);
        area.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(true, look);
        area.drag = true;
        area.SendMessage("OnDrag", Vector2.one);
        AssertPressedLook(false, look);
        // The tap still reaches the ButtonMessage on the shop object and opens the shop.
        area.SendMessage("OnTap");
        Assert.True(Play.Shown("ShopWindow"));
    }

    static GameObject ShownSkinPanel()
    {
        // Single throws unless exactly one active skinPanel object exists, so each call also
        // checks that only one skin is showing.
        return Engine.SceneObjects.Single(o => o.name.StartsWith("skinPanel") && o.activeInHierarchy);
    }

    // A swipe on that object that turns the open shop's skins.
    static Swipe SkinsSwipe(GameObject on)
    {
        // SetActiveSkins is sent before the swipe is added. A leftward drag then calls NextSkin on
        // ShopManager and a rightward one calls PreviousSkin.
        Play.Send("ShopManager", "SetActiveSkins");
        var swipe = on.AddComponent<Swipe>();
        swipe.target = GameObject.Find("ShopManager");
        swipe.OnDragLeft = "NextSkin";
        swipe.OnDragRight = "PreviousSkin";
        return swipe;
    }

    [Fact]
    public void OnlyADragWhilePressedCountsAndInAppUnits()
    {
        Play.Fresh();
        Play.Send("UIManager", "ShowShopWindow");
        Swipe swipe = SkinsSwipe(new GameObject("skins"));
        // A drag before any press, and another after the release, both leave the first skin
        // showing.
        swipe.SendMessage("OnDrag", new Vector2(-100, 0));
        swipe.SendMessage("OnPress", true);
        swipe.SendMessage("OnPress", false);
        swipe.SendMessage("OnDrag", new Vector2(-100, 0));
        Assert.Equal("skinPanel0", ShownSkinPanel().name);

        // 48 screen pixels are 51.2 units of the 768-high camera on a 720-high screen.
        swipe.SendMessage("OnPress", true);
        // The press stays held from here, so this single leftward drag turns to the next skin.
        swipe.SendMessage("OnDrag", new Vector2(-48, 0));
        Assert.Equal("skinPanel1", ShownSkinPanel().name);
    }

    // ---- the touch dispatcher, driven by the engine's mouse ----

    // A new object with a box collider under this screen point, in front of the scene's.
    static GameObject Under(float x, float y)
    {
        var go = new GameObject("pressable");
        // Only x and y of the converted point are kept. The 100 by 100 collider is measured in
        // world units around that point.
        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(x, y));
        go.transform.position = new Vector3(p.x, p.y, -100);
        go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        return go;
    }

    static void Mouse(float x, bool down)
    {
        // y is fixed at 360, so every mouse test moves along one horizontal line. Each call
        // advances a frame so the dispatcher sees the new position and button state.
        Engine.SetMouse(new Vector3(x, 360), down);
        Engine.Step();
    }

    [Fact]
    public void TheMousePressesTapsAndSwipesWhatItIsOver()
    {
        Play.Fresh();
        GameObject go = Under(640, 360);
        ButtonMessage button = go.AddComponent<ButtonMessage>();
        button.target = GameObject.Find("UIManager");
        button.methodName = "ShowShopWindow";
        var scale = go.AddComponent<ButtonScale>();
        scale.enableObjects = scale.disableObjects = new GameObject[0];
        // Pressing over the object shrinks it to 0.9. Releasing at x 900, away from the object,
        // restores the size without a tap, so the shop stays closed.
        Mouse(640, true);
        Assert.Equal(new Vector3(0.9f, 0.9f, 1), go.transform.localScale);
        Mouse(900, false);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Assert.False(Play.Shown("ShopWindow"));
        // A press and release in one place is a tap: the shop opens, and the only button sound is
        // the plain click.
        Mouse(640, true);
        Mouse(640, false);
        Assert.True(Play.Shown("ShopWindow"));
        Assert.Equal(new[] { "click" }, Clips());

        SkinsSwipe(Under(300, 360));
        // While held, 30 pixels left keeps the first skin and 60 pixels turns to the next. Going
        // back 60 to the start and releasing returns to skinPanel0.
        Mouse(300, true);
        Mouse(270, true);
        Assert.Equal("skinPanel0", ShownSkinPanel().name);
        Mouse(240, true);
        Assert.Equal("skinPanel1", ShownSkinPanel().name);
        Mouse(300, true);
        Mouse(300, false);
        Assert.Equal("skinPanel0", ShownSkinPanel().name);
    }

    // ---- per-frame handlers ----

    static MonoBehaviour Owner(string name)
    {
        return new GameObject(name).AddComponent<Assets.ZenraNo.Lang>();
    }

    [Fact]
    public void FrameHandlersRunLastAddedFirstUntilOneTakesTheFrame()
    {
        Engine.Reset();
        var calls = new List<string>();
        // Handlers run newest first, so window runs before game. When window returns true, on the
        // frame Escape goes down, game isn't called.
        BEvents.AddHandler(Owner("game"), () => { calls.Add("game"); return false; });
        BEvents.AddHandler(Owner("window"), () => { calls.Add("window"); return Input.GetKeyDown(KeyCode.Escape); });
        Engine.Step();
        Assert.Equal(new[] { "window", "game" }, calls);
        calls.Clear();
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(new[] { "window" }, calls);
    }

    [Fact]
    public void HandlersOfGoneOwnersDropOutAndChangesWaitForTheNextFrame()
    {
        Engine.Reset();
        // The empty scene is loaded once so that loading it again destroys its objects. The owner
        // marked DontDestroyOnLoad survives that reload.
        Engine.RegisterScene("a", () => { });
        Engine.LoadScene("a");
        var calls = new List<string>();
        MonoBehaviour owner = Owner("kept");
        Object.DontDestroyOnLoad(owner.gameObject);
        BEvents.UpdateHandler kept = () => { calls.Add("kept"); return false; };
        BEvents.UpdateHandler once = null;
        // This removes itself and kept and adds a new handler in the middle of a frame. Kept still
        // runs this frame and new doesn't, because the changes wait for the next frame.
        once = () =>
        {
            calls.Add("once");
            BEvents.RemoveHandler(owner, once);
            BEvents.RemoveHandler(owner, kept);
            BEvents.AddHandler(owner, () => { calls.Add("new"); return false; });
            return false;
        };
        BEvents.AddHandler(owner, kept);
        BEvents.AddHandler(Owner("scene"), () => { calls.Add("scene"); return false; });
        // With append: false this handler runs after all the others. The first frame's order is
        // therefore once, scene, kept, first.
        BEvents.AddHandler(owner, () => { calls.Add("first"); return false; }, append: false);
        BEvents.AddHandler(owner, once);
        Engine.Step();
        Assert.Equal(new[] { "once", "scene", "kept", "first" }, calls);
        calls.Clear();
        // The reload destroys the "scene" owner, so its handler drops out. Kept and once were
        // removed, which leaves new and then first.
        Engine.LoadScene("a");
        Engine.Step();
        Assert.Equal(new[] { "new", "first" }, calls);
    }

    // ---- the hidden overlay's gesture ----

    static readonly Vector2[] Square =
    {
        new Vector2(600, 400), new Vector2(600, 200), new Vector2(400, 200), new Vector2(400, 400)
    };

    static HiddenMessage Overlay()
    {
        Engine.Reset();
        // The scene builds the overlay; the step lets it start before it is found by type.
        Engine.RegisterScene("any", () => new GameObject("overlay").AddComponent<HiddenMessage>());
        Engine.LoadScene("any");
        Engine.Step();
        return Object.FindObjectOfType<HiddenMessage>();
    }

    // A stroke with the mouse held, one frame a point, from (400, 400).
    static void Stroke(IEnumerable<Vector2> points)
    {
        // The stroke starts at Square's last corner (400, 400), so the first point (600, 400)
        // begins a rightward run.
        Vector2 last = new Vector2(400, 400);
        Engine.SetMouse(last, true);
        Engine.Step();
        foreach (Vector2 p in points)
        {
            Engine.SetMouse(last = p, true);
            Engine.Step();
        }
        Engine.SetMouse(last, false);
        Engine.Step();
    }

    // The overlay is drawn in OnGUI, which nothing calls here; whether it would draw is its show flag.
    static bool Showing(HiddenMessage overlay)
    {
        // The private show field is read by reflection, so renaming that field breaks these tests.
        return (bool)typeof(HiddenMessage).GetField("show", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(overlay);
    }

    [Fact]
    public void ThreeSquaresDrawnRightDownLeftUpToggleTheHiddenOverlay()
    {
        HiddenMessage overlay = Overlay();
        // Each stroke of three squares flips the flag: on after the first stroke, off after the
        // second.
        Stroke(Square.Concat(Square).Concat(Square));
        Assert.True(Showing(overlay));
        Stroke(Square.Concat(Square).Concat(Square));
        Assert.False(Showing(overlay));
    }

    [Fact]
    public void TheGestureCountsStraightRunsAndIgnoresJitterButNotAMissingSideOrAnotherWay()
    {
        HiddenMessage overlay = Overlay();
        // The first side is drawn in two pieces, with a 20-pixel bump at x 500, and the gesture
        // still counts it.
        var split = new List<Vector2> { new Vector2(500, 400), new Vector2(500, 420) };
        split.AddRange(Square.Concat(Square).Concat(Square));
        Stroke(split);
        Assert.True(Showing(overlay));
        // A stroke missing the last side doesn't toggle the flag. Neither do squares drawn up,
        // left, down, right, so the flag stays on.
        Stroke(Square.Concat(Square).Concat(Square.Take(3)));
        Vector2[] backwards = { new Vector2(400, 600), new Vector2(200, 600), new Vector2(200, 400), new Vector2(400, 400) };
        Stroke(backwards.Concat(backwards).Concat(backwards));
        Assert.True(Showing(overlay));
    }

    [Fact]
    public void TheOverlayOutlivesSceneLoadsAndTheCopyComingWithAScenePerishes()
    {
        HiddenMessage overlay = Overlay();
        Engine.LoadScene("any");
        Engine.Step();
        // Loading the scene again brings a second overlay; after one step only the first one
        // remains.
        Assert.Equal(new[] { overlay.gameObject }, Engine.SceneObjects.Where(o => o.GetComponent<HiddenMessage>() != null));
    }

    // ---- frame rate meters ----

    [Fact]
    public void TheFpsMeterShowsTheAverageRateEachHalfSecond()
    {
        Engine.Reset();
        var meter = new GameObject("fps").AddComponent<FPSMeter>();
        meter.textMesh = meter.gameObject.AddComponent<TextMesh>();
        // With frames of 1/32 s, half a second is 16 frames, which shows 32 FPS.
        Engine.FrameTime = 1 / 32f;
        Engine.Run(0.5f);
        Assert.Equal("FPS: 32", meter.textMesh.text);
        Engine.FrameTime = 1 / 16f;
        // With 1/16 s frames, 0.4375 s is 7 frames, short of the half second, so the text still
        // reads 32. The eighth frame completes 0.5 s and shows 16.
        Engine.Run(0.4375f);
        Assert.Equal("FPS: 32", meter.textMesh.text);
        Engine.Step();
        Assert.Equal("FPS: 16", meter.textMesh.text);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void TheHudFpsShowsTheRateInGreenYellowOrRed()
    {
        Engine.Reset();
        var text = new GameObject("fps").AddComponent<HUDFPS>().GetComponent<GUIText>();
        Engine.FrameTime = 1 / 32f;
        Engine.Run(0.5f);
        Assert.Equal("32.0 FPS", text.text);
        // At 32 FPS the color is green, at 16 yellow and at 8 red. The number is written with one
        // decimal.
        Assert.Equal(Color.green, text.material.color);
        Engine.FrameTime = 1 / 16f;
        Engine.Run(0.5f);
        Assert.Equal(Color.yellow, text.material.color);
        Engine.FrameTime = 1 / 8f;
        Engine.Run(0.5f);
        Assert.Equal("8.0 FPS", text.text);
        Assert.Equal(Color.red, text.material.color);
    }
}
