/*
 * Runs the host program's entry point on a scripted console session, then checks what it printed
 * and what it saved. The three prefs set first mark the tutorial as completed, set lives_gave and
 * leave 302 coins. The commands are fed in through Console.In, and Console.Out is swapped for a
 * StringWriter so the replies can be searched afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: commands typed to `dotnet run --project host`.
/// </summary>
public class HostTests
{
    [Fact]
    public void SendReachesOnlyButtonsWithTypedValuesAndAnswerClosesTheDialogUnpaid()
    {
        Engine.Reset();
        PlayerPrefs.SetInt("Tutorial_Completed", 1);
        PlayerPrefs.SetInt("lives_gave", 1);
        PlayerPrefs.SetInt("MoneyCount", 302);
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetIn(new StringReader(string.Join("\n",
            "send ShopManager FullVersionBought", "send UIManager ShowShopWindow", "send ShopManager BuySkin 601",
            "send ShopManager ChooseSkin 0", "send UIManager HideShopWindow", "send Game playGame", "wait 1",
            "send BoostsController BuyItem shield", "show", "answer yes", "answer yes")));
        Console.SetOut(output);
        try
        {
            // The entry point reads the commands from the replaced input; the finally puts the
            // real Console.Out back even if the run throws, so later tests don't write into this
            // buffer.
            typeof(MainScene).Assembly.EntryPoint.Invoke(null, null);
        }
        finally
        {
            Console.SetOut(console);
        }
        string said = output.ToString();
        Assert.Contains("no button FullVersionBought on ShopManager", said);
        Assert.Equal(0, SPlayerPrefs.GetInt("full_version_bought", 0));
        Assert.Equal(0, SPlayerPrefs.GetInt("ChoosenSkinIndex", -1));
        Assert.Contains("dialog: Not enought coins: You need 3 coins", said);
        Assert.Empty(AndroidDialog.Open);
        Assert.Contains("no dialog open", said);
        // The coins end at 2, fewer than the 3 the dialog asks for. The first "answer yes" closes
        // that dialog without spending anything, and the second finds no dialog open.
        Assert.Equal(2, SPlayerPrefs.GetInt("MoneyCount", 0));
        Assert.Empty(Engine.Errors);
    }
}
