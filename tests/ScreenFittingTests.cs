// Job 20 and issue 4: screen fitting. FlexibleCamera in the host's scene; the other
// fitting components in a small scene around a FlexibleCamera of their own.
using System;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;
using Xunit;

public class ScreenFittingTests
{
    static FlexibleCamera SceneCamera()
    {
        // The host scene's main camera, available after Play.Fresh.
        return Camera.main.GetComponent<FlexibleCamera>();
    }

    [Fact]
    public void TheCameraKeepsItsFixedHeightAcrossScreensAndReportsEachChange()
    {
        Play.Fresh();
        FlexibleCamera flexible = SceneCamera();
        int changes = 0;
        // Counts OnChangeSize events, so the test can check that only real changes are reported.
        flexible.OnChangeSize += () => changes++;
        // The camera is 768 units high, so the orthographic size is 384. On the starting 1280x720
        // screen the width is 768*1280/720 ≈ 1365.
        Assert.Equal(384f, Camera.main.orthographicSize);
        Assert.Equal(1365, flexible.width);

        // At 1024x768 the height stays 768 and the width becomes 768*1024/768 = 1024, with one
        // change reported.
        Screen.SetResolution(1024, 768, true);
        Engine.Step();
        Assert.Equal(1, changes);
        Assert.Equal(384f, Camera.main.orthographicSize);
        Assert.Equal(1024, flexible.width);
        // A step with nothing changed raises no event.
        Engine.Step();
        Assert.Equal(1, changes);

        // Fixing the width at 960 on a 1024x768 screen gives a height of 960*768/1024 = 720, and
        // so a size of 360.
        flexible.fixedBy = FlexibleCamera.FixedBy.Width;
        flexible.fixedWidth = 960;
        Engine.Step();
        Assert.Equal(2, changes);
        Assert.Equal(720, flexible.height);
        Assert.Equal(360f, Camera.main.orthographicSize);
    }

    [Fact]
    public void AutoFixesByWidthOnScreensNarrowerThanTheFixedShapeAndByHeightOnWiderOnes()
    {
        Play.Fresh();
        FlexibleCamera flexible = SceneCamera();
        // On the wide 1280x720 screen, Auto keeps the height of 768.
        flexible.fixedBy = FlexibleCamera.FixedBy.Auto;
        Engine.Step();
        Assert.Equal(768, flexible.height);
        // On a portrait 768x1024 screen, Auto fixes the width at 1024, giving a height of
        // 1024*1024/768 ≈ 1365.
        Screen.SetResolution(768, 1024, true);
        Engine.Step();
        Assert.Equal(1024, flexible.width);
        Assert.Equal(1365, flexible.height);
    }

    // ---- the others, in a scene of their own: a FlexibleCamera fixed to 768 units high ----

    static FlexibleCamera flexible;

    static void Fit()
    {
        // Starts an empty engine with a scene holding only this camera.
        Engine.Reset();
        Engine.RegisterScene("fit", () =>
        {
            var go = new GameObject("camera");
            // The tag makes Camera.main find it. The component is kept in the static field for the
            // helpers.
            go.tag = "MainCamera";
            flexible = go.AddComponent<FlexibleCamera>();
        });
        Engine.LoadScene("fit");
    }

    // An object of the scene with the component, its fields set before it wakes.
    static T Put<T>(Action<T> fields) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // Kept inactive so that Awake and OnEnable see the fields set by the caller.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        fields(component);
        go.SetActive(true);
        return component;
    }

    static void AssertScale(float x, float y, Component c)
    {
        // Compares to 3 decimal places, which allows for float rounding in ratios like 1365/1024.
        Assert.Equal(x, c.transform.localScale.x, 3);
        Assert.Equal(y, c.transform.localScale.y, 3);
    }

    static Stretch Background(Stretch.ByCoord by)
    {
        // At 1 pixel per unit, the centred sprite is 1024x768 units.
        var sprite = Sprite.Create(new Texture2D(1024, 768), new Rect(0, 0, 1024, 768), new Vector2(0.5f, 0.5f), 1);
        return Put<Stretch>(s =>
        {
            s.GetComponent<SpriteRenderer>().sprite = sprite;
            s.byCoord = by;
            s.flexibleCamera = flexible;
        });
    }

    [Fact]
    public void AStretchedBackgroundCoversTheCameraAndFollowsTheScreen()
    {
        Fit();
        Stretch background = Background(Stretch.ByCoord.Auto);
        Engine.Step();
        // Auto covers the 1365x768 camera: max(1365/1024, 768/768) = 1365/1024 on both axes.
        AssertScale(1365 / 1024f, 1365 / 1024f, background);
        Screen.SetResolution(720, 1280, true);
        Engine.Step();
        // At 720x1280 the camera is 432x768, so the cover is max(432/1024, 1) = 1.
        AssertScale(1, 1, background);
    }

    [Fact]
    public void StretchFitsTheChosenAxisBothAxesApartOrNothing()
    {
        Fit();
        Stretch byX = Background(Stretch.ByCoord.X);
        Stretch byY = Background(Stretch.ByCoord.Y);
        Stretch both = Background(Stretch.ByCoord.Stretch);
        Stretch none = Background(Stretch.ByCoord.None);
        none.transform.localScale = new Vector3(3, 3, 1);
        // At 2048x768 the camera is 2048x768, so the width ratio is 2 and the height ratio is 1.
        Screen.SetResolution(2048, 768, true);
        Engine.Step();
        AssertScale(2, 2, byX);
        AssertScale(1, 1, byY);
        // Stretch scales each axis by its own ratio: 2 across, 1 down.
        AssertScale(2, 1, both);
        // None leaves the hand-set scale of 3 untouched.
        AssertScale(3, 3, none);
    }

    [Fact]
    public void StretchByCameraCoversTheCameraWithItsBaseArea()
    {
        Fit();
        var area = Put<StretchByCamera>(s =>
        {
            s.flexibleCamera = flexible;
            s.baseWidth = 1024;
            s.baseHeight = 768;
        });
        Engine.Step();
        // Same cover rule as Stretch's Auto, with the base area in place of a sprite: 1365/1024.
        AssertScale(1365 / 1024f, 1365 / 1024f, area);
        Screen.SetResolution(720, 1280, true);
        Engine.Step();
        AssertScale(1, 1, area);
    }

    [Fact]
    public void FlexibleScalerFitsTheLayoutIntoWhatTheMainCameraShows()
    {
        Fit();
        // A separate camera stands in for the main camera whose view the layout fits.
        var world = new GameObject("world camera").AddComponent<Camera>();
        world.orthographicSize = 384;
        var layout = Put<FlexibleScaler>(s =>
        {
            s.mainCamera = world;
            s.desiredCamera = flexible;
        });
        Engine.Step();
        // The scale is the main camera's size over the flexible camera's half height: 384/384 = 1.
        AssertScale(1, 1, layout);
        world.orthographicSize = 768;
        Engine.Step();
        // The main camera's size doubles to 768, so the layout scales to 768/384 = 2.
        AssertScale(2, 2, layout);
        flexible.fixedHeight = 1536;
        Engine.Step();
        // A fixed height of 1536 gives a half height of 768, bringing the scale back to 1.
        AssertScale(1, 1, layout);
    }

    [Fact]
    public void PersonalRatioFixerScalesByItsOwnAxisAndANewChoiceAtOnce()
    {
        Fit();
        var fixer = Put<PersonalRatioFixer>(f => f.fixedBy = FlexibleCamera.FixedBy.Width);
        Engine.Step();
        // Fixed by width, it scales by the camera width over 1024: 1365/1024.
        AssertScale(1365 / 1024f, 1365 / 1024f, fixer);
        fixer.fixedBy = FlexibleCamera.FixedBy.Height;
        Engine.Step();
        // Fixed by height against the 768 camera, the scale is 1, changed on the very next step.
        AssertScale(1, 1, fixer);
        fixer.fixedBy = FlexibleCamera.FixedBy.Auto;
        Screen.SetResolution(720, 1280, true);
        Engine.Step();
        AssertScale(1, 1, fixer);
        Screen.SetResolution(2048, 768, true);
        Engine.Step();
        // Under Auto, a 2048x768 screen gives 2, while the portrait 720x1280 screen gives 1.
        AssertScale(2, 2, fixer);
    }

    [Fact]
    public void DefinedCameraSizeKeepsItsLayoutInsideTheCamera()
    {
        Fit();
        var layout = Put<DefinedCameraSize>(d => { });
        Engine.Step();
        AssertScale(1, 1, layout);
        Screen.SetResolution(720, 1280, true);
        Engine.Step();
        // On 720x1280 the camera is only 432 wide, so the 1024-wide layout shrinks to 432/1024.
        AssertScale(432 / 1024f, 432 / 1024f, layout);
    }

    [Fact]
    public void RatioScalerShrinksOnlyOnScreensWiderThanItsRatio()
    {
        Fit();
        var wide = Put<RatioScaler>(r => r.transform.localScale = new Vector3(2, 2, 5));
        // Checked straight after activation: on the 1280x720 screen (ratio about 1.78, above
        // 1.34), x and y shrink by 1.34/1.78. z keeps its 5.
        Assert.Equal(new Vector3(2 * 1.34f / (1280 / 720f), 2 * 1.34f / (1280 / 720f), 5), wide.transform.localScale);
        Screen.SetResolution(1024, 768, true);
        var narrow = Put<RatioScaler>(r => r.transform.localScale = new Vector3(2, 2, 5));
        // A 1024x768 screen has a ratio of about 1.33, under 1.34, so the scale is left alone.
        Assert.Equal(new Vector3(2, 2, 5), narrow.transform.localScale);
    }

    [Fact]
    public void FixedOrientationFollowsTheDeviceWithinItsOrientationAndRestoresOnDisable()
    {
        Fit();
        Screen.orientation = ScreenOrientation.Portrait;
        var fixer = Put<FixedOrientation>(f => f.orientation = FixedOrientation.Orientation.Landscape);
        Engine.DeviceOrientation = DeviceOrientation.FaceUp;
        // Face-up is no landscape direction, so the landscape lock settles on LandscapeRight.
        Engine.Step();
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
        Engine.DeviceOrientation = DeviceOrientation.LandscapeLeft;
        Engine.Step();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Engine.DeviceOrientation = DeviceOrientation.Portrait;
        Engine.Step();
        // A portrait device is outside the landscape lock, so the screen stays LandscapeLeft.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        fixer.gameObject.SetActive(false);
        // Disabling restores the orientation from before the component woke, with no step needed.
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
    }

    [Fact]
    public void FixedOrientationOnStartAppliesOnceAndBothFollowsTheDevice()
    {
        Fit();
        Engine.DeviceOrientation = DeviceOrientation.PortraitUpsideDown;
        Put<FixedOrientation>(f =>
        {
            f.orientation = FixedOrientation.Orientation.Portrait;
            f.fixOrientationOnStart = true;
        });
        Engine.Step();
        // The start fix copies the device's PortraitUpsideDown once.
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, Screen.orientation);
        Engine.DeviceOrientation = DeviceOrientation.Portrait;
        Engine.Step();
        // Later device turns are ignored, even ones within the portrait lock.
        Assert.Equal(ScreenOrientation.PortraitUpsideDown, Screen.orientation);

        Put<FixedOrientation>(f => f.orientation = FixedOrientation.Orientation.Both);
        Engine.DeviceOrientation = DeviceOrientation.LandscapeRight;
        Engine.Step();
        // Both follows a landscape device.
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
        Engine.DeviceOrientation = DeviceOrientation.FaceDown;
        Engine.Step();
        // Face-down matches no screen orientation, so the last one is kept.
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
    }

    [Fact]
    public void AcceptQualityHalvesTexturesPerHalvingOfTheScreenBelowItsTargetWithinFourLevels()
    {
        Fit();
        Screen.SetResolution(800, 480, true);
        var quality = Put<AcceptQuality>(q => { });
        // Read with no step after activation, so the limit is set as the component is enabled.
        // That is why each new screen is followed by a deactivate and reactivate.
        Assert.Equal(2, QualitySettings.masterTextureLimit);
        quality.gameObject.SetActive(false);
        Screen.SetResolution(2560, 1600, true);
        quality.gameObject.SetActive(true);
        // At 2560x1600 no texture halving is applied.
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        quality.gameObject.SetActive(false);
        Screen.SetResolution(160, 96, true);
        quality.gameObject.SetActive(true);
        // The smallest screen gives 3.
        Assert.Equal(3, QualitySettings.masterTextureLimit);
    }
}
