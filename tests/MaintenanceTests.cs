/*
 * Signs up four Parse users, two of them with a score of 0. It then loads a scene that holds only
 * a TestParse object and expects that, after two seconds, the zero-score users are gone and the
 * other two remain.
 */
using Parse;
using UnityEngine;
using Xunit;

public class MaintenanceTests
{
    static int Count(ParseQuery<ParseUser> query)
    {
        // The test thread blocks on Result until the count query answers.
        return query.CountAsync().Result;
    }

    [Fact]
    public void TestParseDeletesThePlayersWithoutAScore()
    {
        Engine.Reset();
        foreach (var (name, score) in new[] { ("zero1", 0), ("runner", 120), ("zero2", 0), ("keeper", 500) })
        {
            var user = new ParseUser { Username = name, Password = name };
            user["score"] = score;
            user.SignUpAsync();
        }
        Engine.RegisterScene("maintenance", () => new GameObject("TestParse").AddComponent<TestParse>());
        Engine.LoadScene("maintenance");
        Engine.Run(2f);
        Assert.Equal(0, Count(ParseUser.Query.WhereEqualTo("score", 0)));
        Assert.Equal(2, Count(ParseUser.Query));
        Assert.Empty(Engine.Errors);
    }
}
