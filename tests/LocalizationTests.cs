/*
 * Builds small scenes with hand-made language components and checks the texts and sprites they
 * set. Scene resets the engine, registers the build callback as a scene, loads it and steps one
 * frame so the components start. Label wires a TextMeshSet of two meshes to a LocalizeB reading a
 * Lang, whose text asset holds key=value lines.
 */
using System;
using Assets.ZenraNo;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
    /// <summary>
    /// A new machine with a scene of its own, built by `build`, loaded and started.
    /// </summary>
    static void Scene(Action build)
    {
        Engine.Reset();
        Engine.RegisterScene("labels", build);
        Engine.LoadScene("labels");
        Engine.Step();
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<T>();
    }

    /// <summary>
    /// A label whose text and shadow meshes take the text of `key` from the language texts.
    /// </summary>
    static TextMeshSet Label(Lang lang, string key, bool fit = false)
    {
        var label = new GameObject(key + "Label");
        // The label is kept inactive until the set and the LocalizeB are configured, so both start
        // with lang and key already set.
        label.SetActive(false);
        var set = label.AddComponent<TextMeshSet>();
        set.textmeshes = new[] { Child<TextMesh>(label, "text"), Child<TextMesh>(label, "shadow") };
        foreach (TextMesh mesh in set.textmeshes)
        {
            mesh.gameObject.AddComponent<MeshRenderer>();
        }
        set.restrict = fit;
        set.restrictSize = new Vector2(4, 4);
        var localize = label.AddComponent<LocalizeB>();
        localize.lang = lang;
        localize.key = key;
        label.SetActive(true);
        return set;
    }

    static Lang Texts(string text)
    {
        var lang = new GameObject("lang").AddComponent<Lang>();
        lang.textAsset = new TextAsset(text);
        return lang;
    }

    [Fact]
    public void LocalizedLabelShowsTheTextOfItsKeyOnEveryMesh()
    {
        TextMeshSet play = null;
        // Spaces around key and value are trimmed and "\n" in the text becomes a newline. Of the
        // two play entries, the first one is shown.
        Scene(() => play = Label(Texts("title=Runner\n play = Play\\nnow \nplay=Again"), "play"));
        Assert.Equal("Play\nnow", play.textmeshes[0].text);
        Assert.Equal("Play\nnow", play.textmeshes[1].text);
        Assert.Equal(Vector3.one, play.transform.localScale);
    }

    [Fact]
    public void LocalizedLabelOfAMissingKeyShowsTheKeyMarked()
    {
        TextMeshSet label = null;
        Scene(() => label = Label(Texts("title=Runner"), "quit"));
        Assert.Equal("%quit%", label.text);
    }

    [Fact]
    public void FittedLabelShrinksALongTextToItsSpace()
    {
        TextMeshSet shortOne = null, longOne = null;
        Scene(() =>
        {
            Lang lang = Texts("ok=OK\nplay=Play again");
            shortOne = Label(lang, "ok", true);
            longOne = Label(lang, "play", true);
        });
        Assert.Equal(1f, shortOne.transform.localScale.x);
        // The restrict width is 4. "Play again" comes out 6.5 wide and is scaled to 4 / 6.5 ≈
        // 0.615, while "OK" fits and stays at 1.
        Assert.Equal(4f / 6.5f, longOne.transform.localScale.x, 3);
    }

    [Fact]
    public void SetLocazitionTextShowsTheEnglishTextOfItsId()
    {
        TextMesh title = null;
        tk2dTextMesh play = null;
        Scene(() =>
        {
            // The English texts are added as a resource inside the build, so they exist when the
            // components start. Both a TextMesh and a tk2dTextMesh get filled.
            Engine.AddResource("Languages/en", new TextAsset("menu_title = Runner\nmenu_play=PLAY"));
            title = new GameObject("title").AddComponent<TextMesh>();
            title.gameObject.AddComponent<SetLocazitionText>().id = "menu_title";
            play = new GameObject("play").AddComponent<tk2dTextMesh>();
            play.gameObject.AddComponent<SetLocazitionText>().id = "menu_play";
        });
        Assert.Equal("Runner", title.text);
        Assert.Equal("PLAY", play.text);
    }

    /// <summary>
    /// A scene's localized sprite: shows the unit picked for the language.
    /// </summary>
    public class LocalizedSprite : LocalizationBase<Sprite>
    {
        /// <summary>
        /// Keeps the last unit Execute passed in, so the test can read which sprite was chosen.
        /// </summary>
        public Sprite shown;

        public override void Execute(Sprite unit)
        {
            shown = unit;
        }
    }

    static Sprite Unit(string name)
    {
        var sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    [Fact]
    public void LocalizationProxyPassesTheLanguageToItsChildren()
    {
        GameObject proxy = null;
        LocalizedSprite flag = null, banner = null;
        Scene(() =>
        {
            proxy = new GameObject("localization");
            proxy.AddComponent<LocalizationProxy>();
            flag = Child<LocalizedSprite>(proxy, "flag");
            flag.units = new[] { Unit("flag_en"), Unit("flag_ru") };
            banner = Child<LocalizedSprite>(proxy, "banner");
            banner.units = new[] { Unit("banner_en") };
            banner.shown = banner.units[0];
        });
        // "RU" picks flag_ru for the flag. The banner has only an English unit and ends up with
        // null instead of its earlier sprite.
        proxy.SendMessage("Execute", "RU");
        Assert.Equal("flag_ru", flag.shown.name);
        Assert.Null(banner.shown);
    }
}
