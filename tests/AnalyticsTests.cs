/*
 * Checks that game actions reach the analytics agent: each test starts the game through Play,
 * sends a message to a scene object, and uses Tracked to look up by name the events the agent
 * recorded, so a count of one also catches an event sent twice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Agent = Infinario.Infinario;

public class AnalyticsTests
{
    static KeyValuePair<string, Dictionary<string, string>>[] Tracked(string name)
    {
        return Agent.TrackedEvents.Where(e => e.Key == name).ToArray();
    }

    [Fact]
    public void ShopOpenedFromTheMenuReachesInfinarioWithItsPlace()
    {
        Play.Fresh();
        // A fresh start sets the player's platform and version properties before any event is
        // sent.
        Assert.Equal("Android", Agent.PlayerProperties["platform"]);
        Assert.Equal(Game.versionAndroid, Agent.PlayerProperties["version"]);

        Play.Send("UIManager", "ShowShopWindow");
        var shop = Assert.Single(Tracked("shop_clicked"));
        Assert.Equal(new Dictionary<string, string> { { "place", "MainMenu" } }, shop.Value);
    }

    [Fact]
    public void ShopOpenedFromThePauseWindowIsTrackedThere()
    {
        Play.AfterTutorial();
        Play.LaterRun();
        Play.Send("UIManager", "ShowPauseWindow");
        Play.Send("UIManager", "ShowShopWindow");
        Assert.Equal("Pause", Assert.Single(Tracked("shop_clicked")).Value["place"]);
    }

    [Fact]
    public void EventWithoutPropertiesReachesInfinarioByItsName()
    {
        Play.FirstRun();
        Play.Send("CutSceneWindow", "Skip");
        Engine.Run(1f);
        Assert.Null(Assert.Single(Tracked("tutorial_completed")).Value);
    }

    [Fact]
    public void SceneLoadedAgainTracksEachEventOnce()
    {
        Play.Fresh();
        // Loading the main menu scene a second time must still give one shop_clicked per click,
        // not one for each load.
        Play.Send("UIManager", "LoadMainMenu");
        Engine.Run(1f);
        Assert.True(MainScene.MenuShown);
        Play.Send("UIManager", "ShowShopWindow");
        Assert.Single(Tracked("shop_clicked"));
    }
}
