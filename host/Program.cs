// The start: loads the main scene, runs it until the main menu shows, prints the screen, then
// plays the commands typed on standard input (README: wait, send, key, answer, show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    public static void Main()
    {
        MainScene.Start();
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // At most four words are kept, and the fourth holds the rest of the line with its
            // spaces. So "send Settings onApply" gives three words and an empty value, while "send
            // X m a b" gives the value "a b".
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            float seconds;
            KeyCode key;
            // The invariant culture makes "0.5" read as half a second on any machine. An extra
            // number, as in "wait 1 2", fails the two-word check and falls through to the
            // unknown-command message.
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Engine.Run(seconds);
            }
            else if (words[0] == "send" && words.Length >= 3)
            {
                Send(words[1], words[2], words.Length > 3 ? words[3] : "");
            }
            else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out key))
            {
                Engine.PressKey(key);
                Engine.Step();
            }
            else if (words[0] == "key")
            {
                Console.WriteLine("no key " + (words.Length > 1 ? words[1] : ""));
            }
            else if (words[0] == "answer" && words.Length == 2 && (words[1] == "yes" || words[1] == "no") && AndroidDialog.Open.Count > 0)
            {
                AndroidDialog.Answer(words[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
            }
            else if (words[0] == "answer")
            {
                Console.WriteLine("no dialog open");
            }
            else if (words[0] == "show")
            {
                Show();
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim());
            }
        }
        // Unity writes PlayerPrefs when the application quits.
        PlayerPrefs.Save();
    }

    // The objects and methods that the scene's buttons target (README); a row of the tuning panel
    // (a SettingsElement) also takes onPlus and onMinus.
    static readonly Dictionary<string, string[]> Buttons = new Dictionary<string, string[]>
    {
        { "Game", new[] { "playGame", "onTap", "onPauseTap", "onSettingsTap", "DropAfterStart", "RestartAll", "onUnPause", "onRestart", "OnMission", "OnReviveWindow", "OnRankingWindow" } },
        { "UIManager", new[] { "ShowPauseWindow", "HidePauseWindow", "ShowShopWindow", "HideShopWindow", "SwitchMusic", "SwitchSfx", "CloseMoreHeart", "OpenSkipTask", "CloseSkipTask", "CloseEnoutMoneyWindow", "CloseBuyFulleVersion", "HideScoreList", "LoadMainMenu" } },
        { "MainMenu", new[] { "MainMenuMissionWindow", "HideMissionWindow", "MainMenuRankingWindow", "MainMenuExitWindow", "HideExitWindow", "ExitApplication", "MainMenuResetWindow", "HideResetWindow", "CloseComingSoon", "GoToStore", "GoToStoreFromRateUs", "HideRateUsWindow", "BackButton", "showAdvancedSettings" } },
        { "ShopManager", new[] { "SetActiveCoins", "SetActiveHearts", "SetActiveFree", "SetActiveSkins", "SetActiveUpgrades", "BuyUpgrade", "BuyHearts", "BuySkipTask", "BuyProduct", "BuyFullVersion", "NextSkin", "PreviousSkin", "BuySkin", "ChooseSkin", "BuyStarterPackForCoins", "BuyCoinPackClicked", "BuyUpgradeClicked", "BuyLifesClicked", "ShowSkinTab" } },
        { "BoostsController", new[] { "BuyItem", "FreeBoost" } },
        { "SaveMeWindow", new[] { "onBtnPay", "SkipSavaMe", "CloseButton" } },
        { "CutSceneWindow", new[] { "Skip" } },
        { "DailyRewards", new[] { "OpenGift", "Claim", "CloseCongWindow", "Share" } },
        { "RankingWindow", new[] { "OnGlobalTabClick", "OnLocalTabClick", "OnFriendsTabClick", "NextPage", "PreviousPage", "GoToMe", "GoToTop", "Login", "Logout" } },
        { "Settings", new[] { "onLeft", "onRight", "onApply" } },
        { "SaveManager", new[] { "DeleteSaves" } },
        { "PushBehaviour", new[] { "CloseButton" } },
    };

    /// <summary>
    /// What a button does: SendMessage to the object of that name, active ones first, with the value
    /// as the type the method's first parameter takes.
    /// </summary>
    static void Send(string name, string method, string value)
    {
        // Several objects can share a name, and OrderBy keeps scene order within each group. So
        // the first active one wins, and an inactive one is picked only when none is active, which
        // lets the "is not active" message below be given.
        GameObject target = Engine.SceneObjects.Where(go => go.name == name).OrderBy(go => go.activeInHierarchy ? 0 : 1).FirstOrDefault();
        string[] methods;
        if (target == null)
        {
            Console.WriteLine("no object " + name);
        }
        else if (!(Buttons.TryGetValue(name, out methods) && methods.Contains(method)) && !(target.GetComponent<SettingsElement>() != null && (method == "onPlus" || method == "onMinus")))
        {
            Console.WriteLine("no button " + method + " on " + name);
        }
        else if (!target.activeInHierarchy)
        {
            Console.WriteLine(name + " is not active");
        }
        else
        {
            // Used only to learn the type to convert the value to. It takes the first method of
            // that name with at least one parameter, public or not, over all the object's scripts.
            // When there is none, picked stays null and the value is sent as a string.
            MethodInfo picked = target.GetComponents<MonoBehaviour>().SelectMany(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).FirstOrDefault(m => m.Name == method && m.GetParameters().Length > 0);
            object arg = value;
            try
            {
                // For example, the value "2" for a method whose first parameter is an int becomes
                // the int 2, and "1.5" for a float becomes 1.5. An empty value is always sent as
                // the empty string.
                arg = picked != null && value != "" ? Convert.ChangeType(value, picked.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) : value;
            }
            catch (FormatException)
            {
                Console.WriteLine("not a value for " + method + ": " + value);
                return;
            }
            // DontRequireReceiver keeps Unity from logging an error when no script on the object
            // has the method.
            target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The active windows and screens, then every active text that holds something.
    /// </summary>
    static void Show()
    {
        // Taken once, so the window list and the texts below come from the same set of active
        // objects.
        var active = Engine.SceneObjects.Where(go => go.activeInHierarchy).ToList();
        Console.WriteLine("windows: " + string.Join(", ", active.Where(go => IsWindow(go.name)).Select(go => go.name)));
        foreach (AndroidDialog dialog in AndroidDialog.Open)
        {
            Console.WriteLine("dialog: " + dialog.title + ": " + dialog.message);
        }
        foreach (GameObject go in active)
        {
            TextMesh mesh = go.GetComponent<TextMesh>();
            Text text = go.GetComponent<Text>();
            // A TextMesh wins over a UI Text on the same object, and a disabled Text counts as
            // showing nothing. Objects whose text is null or empty are left out.
            string shown = mesh != null ? mesh.text : text != null && text.enabled ? text.text : null;
            if (!string.IsNullOrEmpty(shown))
            {
                string parent = go.transform.parent != null ? go.transform.parent.name + "/" : "";
                // Rich-text tags are stripped, so "<b>Score</b> 10" prints as "Score 10". The
                // parent's name tells apart texts that share a name.
                Console.WriteLine("  " + parent + go.name + ": " + Regex.Replace(shown, "<[^>]*>", ""));
            }
        }
    }

    static bool IsWindow(string name)
    {
        // The "window" test ignores case and matches anywhere in the name, so "PauseWindow" and
        // "windowShop" both count. The other names must match exactly, case included.
        return name.ToLower().Contains("window") || name == "MainMenu" || name == "SplashScreen" || name == "DailyRewards" || name == "Settings" || name == "buyFullVersion";
    }
}
