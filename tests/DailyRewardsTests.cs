/*
 * Checks the daily reward window across game starts: players are set up through Play with a saved
 * last claim, each test opens and claims the gift by messages to DailyRewards, and then reads the
 * coin label, the island sprites or the saved stage and day.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 11: daily rewards: the streak, opening the gift, the claim, the same-day skip.
/// </summary>
public class DailyRewardsTests
{
    [Fact]
    public void ADayAfterTheTutorialTheGiftGivesItsCoinsOncePerDay()
    {
        Play.Fresh();
        Assert.False(Play.Shown("DailyRewards"));
        Play.Send("Game", "playGame");
        Engine.Run(5);
        Play.Send("CutSceneWindow", "Skip");
        Engine.Run(15);

        // Another start after finishing the tutorial brings the window up, and the claim adds 3
        // coins.
        Play.Again();
        Assert.True(Play.Shown("DailyRewards"));
        int coins = int.Parse(Play.Label("moneyCopy"));
        Play.Send("DailyRewards", "OpenGift");
        Play.Send("DailyRewards", "Claim");
        Engine.Run(2);
        Assert.True(Play.Shown("congratulationsWindow"));
        Assert.Equal((coins + 3).ToString(), Play.Label("moneyCopy"));
        Play.Send("DailyRewards", "CloseCongWindow");
        Engine.Step();
        Assert.False(Play.Shown("DailyRewards"));
        Assert.True(Play.Shown("buyFullVersion"));

        // A start on the same day as the claim skips the window.
        Play.Again();
        Assert.False(Play.Shown("DailyRewards"));
        Assert.Equal((coins + 3).ToString(), Play.Label("moneyCopy"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Rows: a claim yesterday at stage 4 gives 20 coins and stage 5; yesterday at stage 6 starts
    /// over at stage 0 with 3 coins, as does a claim two days ago at stage 3; the coin label equals
    /// the gift, so these players start with no coins.
    /// </summary>
    [Theory]
    [InlineData(1, 4, 20, 5)]
    [InlineData(1, 6, 3, 0)]
    [InlineData(2, 3, 3, 0)]
    public void AClaimYesterdayGoesOnWithTheStreakAndAnOlderOneStartsOver(int daysAgo, int lastStage, int gift, int stage)
    {
        LastClaim(daysAgo, lastStage);
        Assert.True(Play.Shown("DailyRewards"));
        Play.Send("DailyRewards", "OpenGift");
        Play.Send("DailyRewards", "Claim");
        Engine.Run(2);
        Assert.Equal(gift.ToString(), Play.Label("moneyCopy"));
        Assert.Equal(stage, SPlayerPrefs.GetInt("last_reward_stage", -1));
        Assert.Equal(System.DateTime.Today.Day, SPlayerPrefs.GetInt("last_reward_day", -1));
    }

    [Fact]
    public void FromTheFifthDayTheIslandsShowDaysFourToSeven()
    {
        LastClaim(1, 3);
        Assert.Equal("4", Play.Label("day"));
        Assert.True(GameObject.Find("giftObject0").GetComponent<Animator>().GetBool("AlreadyOpened"));
        Assert.Equal("reward4", GameObject.Find("giftObject1").transform.Find("reward").GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>
    /// A player past the tutorial who last claimed that many days ago starts the game.
    /// </summary>
    static void LastClaim(int daysAgo, int stage)
    {
        // Day, month and year are saved apart; AddDays keeps them right across a boundary, so one
        // day before 1 March gives the last day of February.
        System.DateTime last = System.DateTime.Today.AddDays(-daysAgo);
        Play.AfterTutorial(("last_reward_day", last.Day), ("last_reward_month", last.Month), ("last_reward_year", last.Year),
            ("last_reward_stage", stage));
    }
}
