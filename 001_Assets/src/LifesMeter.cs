using System;
using UnityEngine;

/// <summary>
/// Gives back one life every minutesForLife minutes while there are fewer than nine, counting from
/// the time SaveManager.SetLifesDate stored, and shows the time left to the next one.
/// </summary>
public class LifesMeter : MonoBehaviour
{
    public static LifesMeter main;

    public int minutesForLife = 10;

    private DateTime lifesDate;

    public int livesCount
    {
        get { return Logic.life; }
    }

    void Awake()
    {
        main = this;
        Init();
    }

    /// <summary>
    /// Restarts the countdown from the stored time. The stored time has no month, so a day later
    /// in the month than today means last month.
    /// </summary>
    public void Init()
    {
        LifesDate date = SaveManager.GetLifesDate();
        DateTime now = DateTime.Now;
        lifesDate = now.Date.AddDays(date.day - now.Day) + new TimeSpan(date.hour, date.minute, date.second);
        if (lifesDate > now)
        {
            lifesDate = lifesDate.AddMonths(-1);
        }
    }

    public void AddFullHeart()
    {
        Logic.life = 9;
        Game.instance.guiController.HeartsController.setHealth(Logic.life);
        SaveManager.SaveLivesCount(Logic.life);
    }

    void Update()
    {
        if (Logic.life >= 9)
        {
            return;
        }

        TimeSpan wait = TimeSpan.FromMinutes(minutesForLife);
        TimeSpan passed = DateTime.Now - lifesDate;
        if (passed >= wait)
        {
            // Every whole wait that passed gives a life; AddLife stores the new time.
            int lifes = (int)(passed.Ticks / wait.Ticks);
            for (int i = 0; i < lifes && Logic.life < 9; i++)
            {
                LivesManager.main.AddLife();
            }
            Init();
            passed = TimeSpan.Zero;
        }

        TimeSpan left = wait - passed;
        Game.instance.guiController.setBonusLifeText((int)left.TotalMinutes, left.Seconds);
        Game.instance.guiController.setBonusLifeTextInMenu((int)left.TotalMinutes, left.Seconds);
    }
}
