/*
 * Drives the leaderboard windows against Parse users signed up before the game starts, and checks
 * the rows each tab and page shows. StartWith fills the backend, logs out, stores this player's
 * country and best, and starts the main scene until a user is signed in. Open and Tap send a
 * window message and then wait for the loading object to go away, and Rows reads the unmasked row
 * items. The older RankingWindow is assembled by hand from its public GameObject fields and a
 * built row prefab, and is read through its rows' child texts.
 */
using System.Linq;
using System.Reflection;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests
{
    /// <summary>
    /// A new machine where these players (name, score, country, Facebook id or 0) signed up before
    /// the game first starts; this player's best is `best`, in Germany. Up to the main menu, signed in.
    /// </summary>
    static void StartWith(int best, params (string name, int score, string country, long facebookId)[] players)
    {
        Engine.Reset();
        foreach (var p in players)
        {
            // Username and password are both the name. Score, country and fbLogged are stored on
            // every user, and facebookId only when it is nonzero.
            var user = new ParseUser { Username = p.name, Password = p.name };
            user["name"] = p.name;
            user["score"] = p.score;
            user["country"] = p.country;
            user["fbLogged"] = false;
            if (p.facebookId != 0)
            {
                user["facebookId"] = p.facebookId;
            }
            user.SignUpAsync();
        }
        // LogOut clears the user the last sign-up left current, so the sign-in awaited below is
        // the game's own.
        ParseUser.LogOut();
        SPlayerPrefs.SetString("country", "de");
        SPlayerPrefs.SetInt("BestDistance", best);
        MainScene.Start();
        Play.Until(() => ParseUser.CurrentUser != null);
    }

    // Eight players around this player's 200: p4 (300) and p5 (250) just above, p6 (100) below.
    static readonly (string, int, string, long)[] Eight =
    {
        ("p0", 700, "de", 0), ("p1", 600, "us", 0), ("p2", 500, "de", 0), ("p3", 400, "us", 0),
        ("p4", 300, "de", 0), ("p5", 250, "us", 0), ("p6", 100, "de", 0), ("p7", 50, "us", 0),
    };

    static RankingWindowNew Window
    {
        get { return Object.FindObjectOfType<RankingWindowNew>(); }
    }

    /// <summary>
    /// The main menu's leaderboard button; the window opens on the global tab.
    /// </summary>
    static void Open()
    {
        Play.Send("MainMenu", "MainMenuRankingWindow");
        Engine.Step();
        Play.Until(() => !Window.loading.activeSelf);
    }

    /// <summary>
    /// Sends a button's message to the leaderboard and waits until it stops loading.
    /// </summary>
    static void Tap(string method)
    {
        Play.Send("RankingWindow", method);
        Engine.Step();
        Play.Until(() => !Window.loading.activeSelf);
    }

    static string Row(UserObject row)
    {
        return row.Place + " " + row.Name + " " + row.Meters + (row.IsMe ? " *" : "");
    }

    /// <summary>
    /// The rows a player sees (a masked row is hidden), and the own row under them or null.
    /// </summary>
    static string[] Rows()
    {
        return Window._items.Where(i => !i.GetComponent<Mask>().enabled).Select(Row).ToArray();
    }

    static string OwnRow()
    {
        return Window.selfUserItem.gameObject.activeSelf ? Row(Window.selfUserItem) : null;
    }

    [Fact]
    public void GlobalTabRanksEveryoneByScoreWithTheOwnPlaceAndPages()
    {
        StartWith(200, Eight);
        Open();
        Assert.Equal(new[] { "1 p0 700", "2 p1 600", "3 p2 500", "4 p3 400" }, Rows());
        // A best of 200 has six scores above it (700 down to 250), so it ranks 7th and appears in
        // the own row under page one.
        Assert.Equal("7  200 *", OwnRow());

        Tap("NextPage");
        // Pages hold four rows, and page two (places 5 to 8) contains this player, so the separate
        // own row is hidden.
        Assert.Equal(new[] { "5 p4 300", "6 p5 250", "7  200 *", "8 p6 100" }, Rows());
        Assert.Null(OwnRow());
        Tap("PreviousPage");
        Assert.Equal("1 p0 700", Rows()[0]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CountryTabRanksOnlyThePlayersOfTheOwnCountry()
    {
        StartWith(200, Eight);
        Open();
        Tap("OnLocalTabClick");
        // Only German players count: 700, 500 and 300 rank above the own 200, which is 4th.
        Assert.Equal(new[] { "1 p0 700", "2 p2 500", "3 p4 300", "4  200 *" }, Rows());
        Assert.True(Window.localsActiveText.gameObject.activeSelf);
    }

    [Fact]
    public void FriendsTabWithoutFacebookShowsThePlayerAloneAndLetsTheOtherTabsLoad()
    {
        StartWith(200, Eight);
        Open();
        Tap("OnFriendsTabClick");
        Assert.Equal(new[] { "1  200 *" }, Rows());
        Assert.All(Window.whenNotLoggedFriends, hint => Assert.True(hint.gameObject.activeSelf));

        Tap("OnGlobalTabClick");
        Assert.Equal("1 p0 700", Rows()[0]);
        Assert.All(Window.whenNotLoggedFriends, hint => Assert.False(hint.gameObject.activeSelf));
    }

    [Fact]
    public void RefusedFacebookLoginLeavesTheWindowOnItsTab()
    {
        StartWith(200, Eight);
        Open();
        Tap("OnLocalTabClick");
        // No fake Facebook login is set up here, so the login fails and the window stays on the
        // country tab. Its next page holds only the fifth German player, p6.
        Tap("Login");
        Assert.False(FacebookManager.Instance.IsLoggedIn);
        Assert.True(Window.loginButton.activeSelf);
        Assert.False(Window.logoutButton.activeSelf);
        Assert.True(Window.localsActiveText.gameObject.activeSelf);
        Assert.Equal("1 p0 700", Rows()[0]);

        Tap("NextPage");
        Assert.Equal(new[] { "5 p6 100" }, Rows());
    }

    [Fact]
    public void FriendsTabAfterAFacebookLoginRanksTheFriends()
    {
        StartWith(250, ("p0", 700, "de", 0), ("p1", 600, "us", 11), ("p2", 500, "de", 0), ("p3", 400, "us", 13));
        Open();
        // The fake login takes this player's id and name and then the friend ids, which match p1
        // and p3.
        FB.LogInForTest("99", "Me", "11", "13");
        Play.Send("RankingWindow", "Login");
        Play.Until(() => ParseUser.CurrentUser.ContainsKey("facebookId"));
        Engine.Run(0.1f);
        Play.Until(() => !Window.loading.activeSelf);
        Assert.True(Window.logoutButton.activeSelf);

        Tap("OnFriendsTabClick");
        // Only p1 and p3 are friends; the own 250 ranks under their 600 and 400, in 3rd place.
        Assert.Equal(new[] { "1 p1 600", "2 p3 400" }, Rows());
        Assert.Equal("3 Me 250 *", OwnRow());
        Tap("GoToTop");
        Assert.Equal(new[] { "1 p1 600", "2 p3 400" }, Rows());
    }

    [Fact]
    public void FriendsTabOpensOnTheOwnPlaceFarDownAndPagesBackPastTheLoadedFriends()
    {
        // Fifty friends score 1000 down to 510 in steps of 10, so a best of 100 ranks 51st.
        var friends = Enumerable.Range(0, 50).Select(i => ("f" + i, 1000 - i * 10, "de", 100L + i)).ToArray();
        StartWith(100, friends);
        Open();
        FB.LogInForTest("99", "Me", friends.Select(f => f.Item4.ToString()).ToArray());
        Play.Send("RankingWindow", "Login");
        Play.Until(() => ParseUser.CurrentUser.ContainsKey("facebookId"));
        Engine.Run(0.1f);
        Play.Until(() => !Window.loading.activeSelf);

        Tap("OnFriendsTabClick");
        Assert.Equal(new[] { "50 f49 510" }, Rows());
        Assert.Equal("51 Me 100 *", OwnRow());
        for (int i = 0; i < 10; i++)
        {
            Tap("PreviousPage");
        }
        // Ten pages of four back from place 50 reach place 10.
        Assert.Equal("10 f9 910", Rows()[0]);
        Tap("PreviousPage");
        // Only two things are checked: the page before place 10 starts higher, and NextPage moves
        // down again.
        int back = int.Parse(Window._items[0].Place);
        Assert.True(back < 10);
        Tap("NextPage");
        Assert.True(int.Parse(Window._items[0].Place) > back);
    }

    [Fact]
    public void GoToMeForTheTopPlayerShowsTheFirstPage()
    {
        StartWith(800, Eight);
        Open();
        Tap("GoToMe");
        // A best of 800 beats everyone, so GoToMe lands on page one with this player first.
        Assert.Equal(new[] { "1  800 *", "2 p0 700", "3 p1 600", "4 p2 500" }, Rows());
    }

    [Fact]
    public void GoToMeFindsThePlayerFarDownOnBothTabsAndLaterPagesStayInOrder()
    {
        // 130 players score 1300 down in tens, so 155 follows p114 (160) at place 116. Even
        // indexes are German; 58 of them (p0 to p114) are above 155, which puts it 59th on the
        // country tab.
        var players = Enumerable.Range(0, 130).Select(i => ("p" + i, 1300 - i * 10, i % 2 == 0 ? "de" : "us", 0L)).ToArray();
        StartWith(155, players);
        Open();
        Assert.Equal("116  155 *", OwnRow());

        Play.Send("RankingWindow", "GoToMe");
        Play.Send("RankingWindow", "NextPage");
        Play.Until(() => !Window.loading.activeSelf);
        Assert.Equal(new[] { "115 p114 160", "116  155 *", "117 p115 150", "118 p116 140" }, Rows());
        Tap("NextPage");
        Tap("PreviousPage");
        Tap("PreviousPage");
        Tap("PreviousPage");
        Tap("GoToTop");
        Assert.Equal("1 p0 1300", Rows()[0]);
        // From the top, 19 pages of four start at 1 + 19 × 4 = 77, held by p76 with 1300 − 760 =
        // 540.
        for (int i = 0; i < 19; i++)
        {
            Tap("NextPage");
        }
        Engine.Run(1);
        Assert.Equal("77 p76 540", Rows()[0]);

        Tap("OnLocalTabClick");
        Play.Send("RankingWindow", "GoToMe");
        Play.Until(() => !Window.loading.activeSelf);
        Assert.Contains("59  155 *", Rows());
    }

    /// <summary>
    /// The older leaderboard window, added to the running scene with its row prefab: a highlight,
    /// the avatar, place, name and score, the flag, the first-place mark, the name field and the
    /// rename button.
    /// </summary>
    static RankingWindow OldWindow()
    {
        // The object stays inactive until every public GameObject field has a child named after it
        // and the row prefab is set.
        var go = new GameObject("OldRankingWindow");
        go.SetActive(false);
        var window = go.AddComponent<RankingWindow>();
        foreach (FieldInfo field in typeof(RankingWindow).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var child = new GameObject(field.Name);
            child.transform.parent = go.transform;
            field.SetValue(window, child);
        }
        // Children are read by index: 0 highlight, 1 avatar Image, 2 to 4 place, name and score
        // Texts, 5 flag Image and 7 InputField.
        GameObject row = Engine.Prefab(new GameObject("User"));
        foreach (string part in new[] { "highlight", "avatar", "place", "name", "score", "Flag", "first", "InputField", "Button" })
        {
            new GameObject(part).transform.parent = row.transform;
        }
        row.transform.GetChild(1).gameObject.AddComponent<Image>();
        for (int i = 2; i < 5; i++)
        {
            row.transform.GetChild(i).gameObject.AddComponent<Text>();
        }
        row.transform.GetChild(5).gameObject.AddComponent<Image>();
        row.transform.GetChild(7).gameObject.AddComponent<InputField>();
        window.userPrefab = row;
        go.SetActive(true);
        return window;
    }

    static string[] OldRows(RankingWindow window)
    {
        // A row reads as its place, name and score texts joined by spaces, plus " *" when its
        // highlight child is active.
        return window.createdUsers.Select(r => string.Join(" ", Enumerable.Range(2, 3).Select(i => r.transform.GetChild(i).GetComponent<Text>().text))
            + (r.transform.GetChild(0).gameObject.activeSelf ? " *" : "")).ToArray();
    }

    [Fact]
    public void OlderWindowListsTheSamePlayers()
    {
        StartWith(200, Eight);
        RankingWindow window = OldWindow();
        Engine.Run(0.5f);
        // Half a second after start nothing is listed, because no tab has been chosen yet.
        Assert.Empty(window.createdUsers);

        Play.Send("OldRankingWindow", "SetActiveGlobal");
        Play.Until(() => window.createdUsers.Count > 0);
        Assert.Equal(new[] { "1 p0 700 m", "2 p1 600 m", "3 p2 500 m", "4 p3 400 m", "5 p4 300 m",
            "6 p5 250 m", "7 Me 200 m *", "8 p6 100 m", "9 p7 50 m" }, OldRows(window));
        Play.Send("OldRankingWindow", "SetActiveLocal");
        Play.Until(() => window.createdUsers.Count > 0);
        // The country list shows this player's 200 in 4th place with an empty name and no
        // highlight.
        Assert.Equal(new[] { "1 p0 700 m", "2 p2 500 m", "3 p4 300 m", "4  200 m", "5 p6 100 m" }, OldRows(window));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OlderWindowsCountryListFetchesMoreRanksAsItScrolls()
    {
        // With a best of 2000 this player is first, so p118, with a score of 120, is place 120.
        StartWith(2000, Enumerable.Range(0, 130).Select(i => ("p" + i, 1300 - i * 10, "de", 0L)).ToArray());
        RankingWindow window = OldWindow();
        Engine.Run(0.5f);
        Play.Send("OldRankingWindow", "SetActiveLocal");
        Play.Until(() => window.createdUsers.Count > 0);
        foreach (int place in new[] { 60, 100 })
        {
            // The local list's content is moved by place × 80 to 60 and then 100, and each
            // position gets half a second to fetch more ranks.
            window.localScrollListContent.transform.localPosition = new Vector3(0, place * 80, 0);
            Engine.Run(0.5f);
        }
        Assert.Equal("120 p118 120 m", OldRows(window).Last());
    }
}
