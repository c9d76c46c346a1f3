/*
 * Checks the music and effects switches, their saved state and their off sprites, the pickup
 * sounds, and how the music volume reacts as a portal nears. The helpers read from scene
 * singletons: Music is the gameplay sound's AudioSource, OffAlpha is switch 0 (music) or 1
 * (effects) showing its off sprite at alpha 1, and Played lists the names of the clips Engine
 * recorded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    static GameObject Portal()
    {
        return TeleportLabel.instance.teleportPrefab;
    }

    static string[] Played()
    {
        return Engine.PlayedClips.Select(clip => clip.name).ToArray();
    }

    /// <summary>
    /// The music the scene plays from the start.
    /// </summary>
    static AudioSource Music()
    {
        return UIManager.instant.GameplaySound.GetComponent<AudioSource>();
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
        // Both switches were turned off before the restart, so both read 0 from the saved values,
        // with the off sprites shown and the music silent.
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
        Play.AfterTutorial();
        Play.LaterRun();
        Play.Put(Play.Valuable("Coin"));
        Engine.Run(1f);
        Play.Put(Play.Valuable("Lighter"));
        Engine.Run(1f);
        Assert.Contains("coin", Played());
        Assert.Contains("lighter", Played());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickupsAreSilentWhileTheEffectsAreSwitchedOff()
    {
        Play.AfterTutorial();
        Play.Send("UIManager", "SwitchSfx");
        Play.LaterRun();
        // Clearing the list means only clips played after the effects switch are counted.
        Engine.PlayedClips.Clear();
        GameObject coin = Play.Put(Play.Valuable("Coin"));
        Engine.Run(1f);
        // Unity's == treats a destroyed object as null, so the coin was picked up, just silently.
        Assert.True(coin == null);
        Assert.DoesNotContain("coin", Played());

        Play.Send("UIManager", "SwitchSfx");
        Assert.Equal(0f, OffAlpha(1));
        Play.Put(Play.Valuable("Coin"));
        Engine.Run(1f);
        Assert.Contains("coin", Played());
    }

    [Fact]
    public void NearingPortalFadesTheCaveWindUntilItIsPassed()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        // Only this test presses Alpha2 before placing the portal. The next test, without it, sees
        // no fade.
        Engine.PressKey(KeyCode.Alpha2);
        Engine.Step();
        GameObject portal = Play.Put(Portal(), 1750);
        AudioSource wind = Music();
        Engine.Step();
        // A step after placing the portal at 1750 the volume is near 0.5, and it falls further as
        // the portal approaches.
        Assert.InRange(wind.volume, 0.45f, 0.5f);
        Engine.Run(0.5f);
        Assert.InRange(wind.volume, 0.1f, 0.35f);

        Transform hero = Game.instance.character.transform;
        // Waits until the portal is gone or the hero has reached it. One more step restores full
        // volume.
        Play.Until(() => portal == null || portal.transform.position.x <= hero.position.x);
        Engine.Step();
        Assert.Equal(1f, wind.volume);
    }

    [Fact]
    public void NearingPortalLeavesTheForestWindAlone()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        Play.Put(Portal(), 1750);
        Engine.Run(1f);
        // Without the Alpha2 press, the volume stays at 1.
        Assert.Equal(1f, Music().volume);
    }
}
