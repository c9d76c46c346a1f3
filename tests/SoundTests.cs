using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    /// <summary>
    /// A new machine past the tutorial, at the main menu.
    /// </summary>
    static void Menu()
    {
        Engine.Reset();
        SPlayerPrefs.SetInt("Tutorial_Completed", 1);
        MainScene.Start();
    }

    /// <summary>
    /// The play button, then the boosts window's start button.
    /// </summary>
    static void Run()
    {
        Play.Send("Game", "playGame");
        Engine.Run(2f);
        Play.Send("Game", "DropAfterStart");
        Engine.Run(1f);
    }

    /// <summary>
    /// Puts the object in the run on the hero's line, this far ahead of him, where nothing else
    /// is placed; it comes toward him with the ground.
    /// </summary>
    static GameObject Ahead(GameObject obj, float distance)
    {
        Transform hero = Game.instance.character.transform;
        GameObject field = Game.instance._ground.fields.OrderBy(f => f.transform.position.x).First(f => f.transform.position.x > hero.position.x);
        SpawnContainer container = field.GetComponentInChildren<SpawnContainer>();
        Transform line = (Game.instance.position == Game.CharacterPosition.UP ? container.top : container.bottom).transform;
        foreach (Transform placed in line)
        {
            Object.Destroy(placed.gameObject);
        }
        obj.transform.parent = line;
        obj.transform.position = new Vector3(hero.position.x + distance, line.position.y, 0);
        return obj;
    }

    static GameObject Pickup(Bonus.BonusType type)
    {
        return (GameObject)Object.Instantiate(PlayDirector.main.coins.First(c => c.GetComponent<Bonus>().type == type));
    }

    static string[] Played()
    {
        return Engine.PlayedClips.Select(clip => clip.name).ToArray();
    }

    /// <summary>
    /// A music object as a scene would have it: its clip follows the music setting.
    /// </summary>
    static AudioSource Music()
    {
        var music = new GameObject("music").AddComponent<PlayAudioClip>();
        music.sound = true;
        music.loop = true;
        music.clip = new AudioClip { name = "theme" };
        Engine.Step();
        return music.source;
    }

    static float OffAlpha(int switchIndex)
    {
        return UIManager.instant.soundSwitches[switchIndex].offEffect.GetComponent<SpriteRenderer>().color.a;
    }

    [Fact]
    public void SoundTogglesAreSavedAndKeptAfterARestart()
    {
        Play.Fresh();
        Play.Send("UIManager", "SwitchMusic");
        Play.Send("UIManager", "SwitchSfx");

        Play.Again();
        Assert.Equal(0, SPlayerPrefs.GetInt("SoundEnabled", 1));
        Assert.Equal(0, SPlayerPrefs.GetInt("SFXEnabled", 1));
        Assert.Equal(1f, OffAlpha(0));
        Assert.Equal(1f, OffAlpha(1));
        Assert.False(Music().isPlaying);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MusicSwitchStopsThePlayingMusicAndStartsItAgain()
    {
        Play.Fresh();
        AudioSource music = Music();
        Assert.True(music.isPlaying);

        Play.Send("UIManager", "SwitchMusic");
        Engine.Step();
        Assert.False(music.isPlaying);
        Assert.Equal(1f, OffAlpha(0));
        Assert.Equal(0f, OffAlpha(1));
        Play.Send("UIManager", "SwitchMusic");
        Engine.Step();
        Assert.True(music.isPlaying);
        Assert.Equal(0f, OffAlpha(0));
    }

    [Fact]
    public void PickupsPlayTheirSounds()
    {
        Menu();
        Run();
        Ahead(Pickup(Bonus.BonusType.COIN), 300);
        Engine.Run(1f);
        Ahead(Pickup(Bonus.BonusType.LIGHTER), 300);
        Engine.Run(1f);
        Assert.Contains("coin", Played());
        Assert.Contains("lighter", Played());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickupsAreSilentWithTheEffectsSwitchedOff()
    {
        Menu();
        Play.Send("UIManager", "SwitchSfx");
        Run();
        Engine.PlayedClips.Clear();
        GameObject coin = Ahead(Pickup(Bonus.BonusType.COIN), 300);
        Engine.Run(1f);
        Assert.True(coin == null);
        Assert.DoesNotContain("coin", Played());
    }

    [Fact]
    public void NearingPortalFadesTheCaveWindUntilItIsPassed()
    {
        Menu();
        Run();
        Engine.PressKey(KeyCode.Alpha2);
        Engine.Step();
        var portal = new GameObject("portal");
        portal.AddComponent<GameplaySoundVolumeController>();
        Ahead(portal, 1750);
        AudioSource wind = UIManager.instant.GameplaySound.GetComponent<AudioSource>();
        Engine.Step();
        Assert.InRange(wind.volume, 0.45f, 0.5f);
        Engine.Run(1.5f);
        Assert.InRange(wind.volume, 0.1f, 0.35f);

        Transform hero = Game.instance.character.transform;
        while (portal.transform.position.x > hero.position.x)
        {
            Engine.Step();
        }
        Engine.Step();
        Assert.Equal(1f, wind.volume);
    }

    [Fact]
    public void NearingPortalLeavesTheForestWindAlone()
    {
        Menu();
        Run();
        var portal = new GameObject("portal");
        portal.AddComponent<GameplaySoundVolumeController>();
        Ahead(portal, 1750);
        Engine.Run(1f);
        Assert.Equal(1f, UIManager.instant.GameplaySound.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void SoundOffEffectShowsTheSavedSettingOfItsSwitch()
    {
        Play.Fresh();
        Play.Send("UIManager", "SwitchMusic");
        Play.Again();
        GameObject menu = GameObject.Find("MainMenu");
        SoundOffEffect music = Switch(menu, "musicButton");
        SoundOffEffect effects = Switch(menu, "sfxButton");
        Engine.Step();
        Assert.Equal(1f, music.offEffect.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0f, effects.offEffect.GetComponent<SpriteRenderer>().color.a);
    }

    /// <summary>
    /// A sound button with its crossed-out overlay, as a menu would hold it.
    /// </summary>
    static SoundOffEffect Switch(GameObject parent, string name)
    {
        var button = new GameObject(name);
        button.transform.parent = parent.transform;
        var overlay = new GameObject("offEffect");
        overlay.transform.parent = button.transform;
        overlay.AddComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
        var effect = button.AddComponent<SoundOffEffect>();
        effect.offEffect = overlay;
        return effect;
    }
}
