using Parse;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSignsUpATempUserAndTheNextLogsInWithIt()
    {
        Play.Fresh();
        Assert.True(Play.Shown("MainMenu"));
        Play.Until(() => ParseUser.CurrentUser != null);
        string username = SaveManager.Instance.TempUsername;
        Assert.False(string.IsNullOrEmpty(username));
        Assert.Equal(username, ParseUser.CurrentUser.Username);
        Assert.Equal("9", Play.Label("livesCount"));

        SPlayerPrefs.SetInt("MoneyCount", 42);
        SPlayerPrefs.Save();
        ParseUser.LogOut();
        Play.Again();
        Play.Until(() => ParseUser.CurrentUser != null);
        Assert.Equal(username, SaveManager.Instance.TempUsername);
        Assert.Equal(username, ParseUser.CurrentUser.Username);
        Assert.Equal("42", Play.Label("moneyCopy"));
        Assert.Empty(Engine.Errors);
    }
}
