/*
 * Tests for diamond collection and portals. Diamonds fill a colored line on the teleport label,
 * and a portal ahead carries the hero to the next location. In the cave, a free player first sees
 * a full-version offer. Number keys jump straight to a location. The helpers read the label's
 * child segments by name, look for a portal to the right of x = 0, and pick up one diamond and
 * then drive 1.5 seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TeleportTests
{
    static GameObject[] Segments(string part)
    {
        return TeleportLabel.instance.GetComponentsInChildren<Transform>().Where(t => t.name == part).Select(t => t.gameObject).ToArray();
    }

    /// <summary>
    /// True only when some scene object has a Teleport component and its x is greater than 0.
    /// </summary>
    static bool Portal
    {
        get { return Engine.SceneObjects.Any(o => o.GetComponent<Teleport>() != null && o.transform.position.x > 0); }
    }

    static void Diamond()
    {
        Play.PickUp(Play.Valuable("Diamond"));
        Play.Drive(1.5f);
    }

    [Fact]
    public void ADiamondFillsTheLabelAndThePortalTakesTheHeroToTheCave()
    {
        Play.AfterTutorial(("BestDistance", 1000));
        Play.LaterRun();
        Diamond();
        Assert.Equal(2.5f, Segments("coloredLine")[0].transform.localScale.x);
        Assert.Equal(1, Segments("coloredDiamond")[0].GetComponent<SpriteRenderer>().color.a);
        Assert.True(Portal);
        Play.Drive(() => Play.Shown("CAVE"));
        Assert.False(Play.Shown("FOREST"));
        // After the teleport the label has two colored lines.
        Assert.Equal(2, Segments("coloredLine").Length);
        Diamond();
        // One diamond after the teleport brings no portal, but a second one does.
        Assert.False(Portal);
        Diamond();
        Assert.True(Portal);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCavesPortalOffersAFreePlayerTheFullVersionBeforeTheCity()
    {
        Play.AfterTutorial(("BestDistance", 1000));
        Play.Send("Game", "playGame", "1");
        Engine.Run(1);
        Play.StartFromBoosts();
        Assert.True(Play.Shown("CAVE"));
        Diamond();
        Play.Drive(() => Play.Shown("buyFullVersion"));
        float distance = Logic.main._distance;
        Engine.Run(1);
        // The distance stays the same while the offer window is open. It grows again only after
        // the window is closed.
        Assert.Equal(distance, Logic.main._distance);
        Play.Send("UIManager", "CloseBuyFulleVersion");
        Play.Drive(() => Play.Shown("CITY"));
        Assert.True(Logic.main._distance > distance);
    }

    [Fact]
    public void NumberKeysJumpToTheLocations()
    {
        Play.AfterTutorial();
        Engine.PressKey(KeyCode.Alpha4);
        Engine.Step();
        Assert.True(Play.Shown("CEMETERY"));
        Assert.False(Play.Shown("FOREST"));
        Engine.PressKey(KeyCode.Alpha1);
        Engine.Step();
        Assert.True(Play.Shown("FOREST"));
        // Returning to the forest by key also unlocks this achievement.
        Assert.Contains("YOUR_ACHIEVEMENT_ID_RETURN_TO_FOREST", GooglePlayManager.UnlockedAchievements);
    }
}
