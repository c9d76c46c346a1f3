// Job 17: the scene loader (Assets.ZenraNo.SceneLoader) in a small build of its own: a menu, a level
// and the loader scene. Bundles are files reached by file:// urls; a missing file is a failed download.
using System.IO;
using Assets.ZenraNo;
using UnityEngine;
using Xunit;

public class SceneLoaderTests : System.IDisposable
{
    // The bundle files go in a temp folder of this test process, deleted after each test.
    static string Folder
    {
        // The process id gives each test process its own folder, and the same path on every call.
        get { return Path.Combine(Path.GetTempPath(), "scene-loader-test-" + System.Environment.ProcessId); }
    }

    /// <summary>
    /// xUnit disposes the test class after each test, so no bundle file outlives the test that made
    /// it.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(Folder))
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// These are set by BuildLoader each time a loader scene is built, so they always point at the
    /// newest loader's labels.
    /// </summary>
    static TextMesh progressLabel;
    static TextMesh errorLabel;
    /// <summary>
    /// BuildLoader reads this on every load of the loader scene. Changing it between loads hands
    /// the next loader a new cache version.
    /// </summary>
    static int cacheVersion;

    static void Scenes(bool withLoader = true)
    {
        // Statics outlive a test, so cacheVersion is reset here to keep an earlier test's value
        // out of this one.
        Engine.Reset();
        cacheVersion = 0;
        Engine.RegisterScene("menu", () => new GameObject("menu"));
        Engine.RegisterScene("level", () => new GameObject("level"));
        if (withLoader)
        {
            // Without this registration SceneLoader has no loader scene and opens scenes directly.
            Engine.RegisterScene(SceneLoader.SCENE_LOADER_NAME, BuildLoader);
        }
        Engine.LoadScene("menu");
        // One step loads the menu, which becomes the bottom of the back stack.
        Engine.Step();
    }

    static void BuildLoader()
    {
        var go = new GameObject("loader");
        // The object stays inactive until every field is set, so the loader's Awake runs on
        // activation with them filled in.
        go.SetActive(false);
        var loader = go.AddComponent<SceneLoader>();
        progressLabel = loader.labelProgress = new GameObject("progress").AddComponent<TextMesh>();
        var error = new GameObject("error");
        errorLabel = error.AddComponent<TextMesh>();
        // The error text is written through a TextMeshSet wrapping errorLabel, which the tests
        // read.
        loader.labelError = error.AddComponent<TextMeshSet>();
        loader.labelError.textmeshes = new[] { errorLabel };
        loader.lang = go.AddComponent<Lang>();
        // Maps the error key to the message the tests wait for.
        loader.lang.textAsset = new TextAsset("error=No connection");
        // Writing the main bundle file here means the loader's own bundle always downloads.
        loader.bundleUrl = Bundle("main", true);
        loader.mainSceneNameInBundle = "level";
        loader.cacheVersion = cacheVersion;
        go.SetActive(true);
    }

    // The url of a bundle file, which is there or not.
    static string Bundle(string name, bool there)
    {
        // CreateDirectory returns the folder when it already exists, so this works on first and
        // later calls.
        string path = Path.Combine(Directory.CreateDirectory(Folder).FullName, name + ".unity3d");
        if (there)
        {
            File.WriteAllText(path, "bundle");
        }
        else
        {
            // File.Delete does not throw on a missing file. It guarantees the url points at
            // nothing.
            File.Delete(path);
        }
        return new System.Uri(path).AbsoluteUri;
    }

    // The scene the bundle holds becomes loadable once the bundle is there.
    static void BonusSceneArrives()
    {
        // Registering the scene after the download has started makes it loadable only from then
        // on.
        Engine.RegisterScene("bonus", () => new GameObject("bonus"));
    }

    [Fact]
    public void LoadGoesThroughTheLoaderAndBackWalksTheStackUntilItQuits()
    {
        Scenes();
        SceneLoader.LoadScene("level");
        // The first step shows the loader and the second the level. A plain scene never downloads,
        // so the bar stays at 0%.
        Engine.Step();
        Assert.True(Play.Shown("loader"));
        Engine.Step();
        Assert.True(Play.Shown("level"));
        Assert.Equal("0%", progressLabel.text);

        SceneLoader.Back();
        Engine.Run(0.1f);
        Assert.True(Play.Shown("menu"));
        // Back from the level returns to the menu. With only the menu left, a further Back
        // requests quit instead.
        Assert.False(Engine.QuitRequested);
        SceneLoader.Back();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void WithoutTheLoaderSceneScenesOpenDirectlyAndAnUnknownOneIsRefused()
    {
        Scenes(withLoader: false);
        // "nowhere" is not registered, so the request is refused and the menu stays.
        SceneLoader.LoadScene("nowhere");
        Engine.Step();
        Assert.True(Play.Shown("menu"));
        SceneLoader.LoadScene("level");
        Engine.Step();
        Assert.True(Play.Shown("level"));
        SceneLoader.Back();
        Engine.Step();
        Assert.True(Play.Shown("menu"));
        SceneLoader.Back();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ABundleSceneIsDownloadedAndOpenedWithTheBarHalfFullThenBackReturns()
    {
        Scenes();
        string url = Bundle("bonus", true);
        // Version 3 is the one checked as cached once the scene has opened.
        SceneLoader.LoadSceneFromBundle("bonus", url, 3);
        BonusSceneArrives();
        Play.Until(() => Play.Shown("bonus"));
        // The download fills the first half of the bar, so a downloaded scene ends at 50%.
        Assert.Equal("50%", progressLabel.text);
        Assert.True(Caching.IsVersionCached(url, 3));

        SceneLoader.Back();
        Engine.Run(0.1f);
        Assert.True(Play.Shown("menu"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABundleWithoutTheSceneGoesBack()
    {
        Scenes();
        // The bundle downloads, but no "bonus" scene is ever registered. The loader falls back to
        // the menu without quitting.
        SceneLoader.LoadSceneFromBundle("bonus", Bundle("empty", true), 1);
        Engine.Step();
        Assert.True(Play.Shown("loader"));
        Play.Until(() => Play.Shown("menu"));
        Assert.False(Engine.QuitRequested);
    }

    [Fact]
    public void AFailedDownloadShowsTheErrorForFiveSecondsThenIsRetried()
    {
        Scenes();
        string url = Bundle("late", false);
        SceneLoader.LoadSceneFromBundle("bonus", url, 1);
        Play.Until(() => errorLabel != null && errorLabel.text == "No connection");
        // The file and scene appear during the error pause, so the retry succeeds.
        Bundle("late", true);
        BonusSceneArrives();
        // At 4.9 s the error is still shown. Another 0.2 s crosses the five-second mark, clearing
        // the label and retrying.
        Engine.Run(4.9f);
        Assert.True(Play.Shown("loader"));
        Assert.Equal("No connection", errorLabel.text);
        Engine.Run(0.2f);
        Assert.Equal("", errorLabel.text);
        Play.Until(() => Play.Shown("bonus"));
    }

    [Fact]
    public void EscapeDuringADownloadGoesBack()
    {
        Scenes();
        SceneLoader.LoadSceneFromBundle("bonus", Bundle("never", false), 1);
        Play.Until(() => errorLabel != null && errorLabel.text == "No connection");
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.1f);
        Assert.True(Play.Shown("menu"));
    }

    [Fact]
    public void TheFirstLoaderOpensTheMainBundleCachedOnTheNextStartUntilANewCacheVersionClearsTheCache()
    {
        // There is no menu here: the loader scene is loaded first and opens its own main bundle's
        // level.
        Engine.Reset();
        Engine.RegisterScene(SceneLoader.SCENE_LOADER_NAME, BuildLoader);
        Engine.RegisterScene("level", () => new GameObject("level"));
        Engine.LoadScene(SceneLoader.SCENE_LOADER_NAME);
        Play.Until(() => Play.Shown("level"));
        // Nothing is cached yet, so the download half shows 50%.
        Assert.Equal("50%", progressLabel.text);

        // A cached bundle skips the download's half of the bar.
        Engine.LoadScene(SceneLoader.SCENE_LOADER_NAME);
        // Same url and version as before, so the bundle comes from the cache and the bar stays at
        // 0%.
        Play.Until(() => Play.Shown("level"));
        Assert.Equal("0%", progressLabel.text);

        // A new version makes the next loader download again (50%) and leaves version 0 of the
        // main bundle uncached.
        cacheVersion = 1;
        Engine.LoadScene(SceneLoader.SCENE_LOADER_NAME);
        Play.Until(() => Play.Shown("level"));
        Assert.Equal("50%", progressLabel.text);
        // Bundle("main", true) returns the same url the loader uses.
        Assert.False(Caching.IsVersionCached(Bundle("main", true), 0));
    }
}
