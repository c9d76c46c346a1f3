using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on GuiController.CutSeneWindow, which is shown 2 s after every character spawn. On the
/// first run it walks the player through the tutorial: step 1 flips over spikes and saws, step 2
/// a battery, step 3 coins (ObstaclesController switches their weight), step 4 a slow
/// bonus. Bonus calls FadeDownText once all three pickups are collected, the skip button calls
/// Skip; either way the tutorial is then saved as completed. Once it is completed, the cut scene
/// ends as soon as the window shows.
/// </summary>
public class cutSceneController : MonoBehaviour
{
    public static cutSceneController main;

    public int step = 0;
    public GameObject skipTutorial;
    public TextMesh text;

    /// <summary>
    /// Flips the player makes in step 1 before the pickups come.
    /// </summary>
    public int flipsToLearn = 3;

    void Awake()
    {
        main = this;
    }

    void OnEnable()
    {
        if (Game.instance.TutorialCompleted == 0)
        {
            StartCoroutine(Tutorial());
        }
    }

    /// <summary>
    /// With the tutorial done the cut scene ends at once: hits count from now on, and the run gets
    /// the obstacles of its difficulty level.
    /// </summary>
    void Update()
    {
        if (Game.instance.TutorialCompleted == 1)
        {
            Logic.indexCutScen = 1;
            ObstaclesController.main.InitStartObstacles();
            gameObject.SetActive(false);
        }
    }

    IEnumerator Tutorial()
    {
        skipTutorial.SetActive(true);
        PlayDirector.MIN_OBJECTS = 2;
        PlayDirector.MAX_OBJECTS = 3;

        SetStep(1, "Tap to flip", 50, 50, 0, 0, 0);
        int flips = Game.instance.characterSwitchCount + flipsToLearn;
        while (Game.instance.characterSwitchCount < flips)
        {
            yield return null;
        }

        SetStep(2, "Collect the battery", 0, 0, 5, 0, 0);
        while (!Bonus.tutorBattery)
        {
            yield return null;
        }

        SetStep(3, "Collect the coins", 0, 0, 0, 5, 0);
        while (!Bonus.tutorCoin)
        {
            yield return null;
        }

        SetStep(4, "Collect the slow bonus", 0, 0, 0, 0, 5);
    }

    void SetStep(int newStep, string caption, int wSpike, int wSaw, int wBattery, int wCoin, int wSlow20)
    {
        step = newStep;
        text.text = caption;
        text.color = new Color(text.color.r, text.color.g, text.color.b, 1);
        PlayDirector.W_SPIKE = wSpike;
        PlayDirector.W_SAW = wSaw;
        PlayDirector.W_BATTERY = wBattery;
        PlayDirector.W_COIN = wCoin;
        PlayDirector.W_SLOW20 = wSlow20;
        PlayDirector.W_SLOW80 = 0;
    }

    /// <summary>
    /// For the skip button.
    /// </summary>
    public void Skip()
    {
        skipTutorial.SetActive(false);
        FadeDownText();
    }

    public void FadeDownText()
    {
        StopAllCoroutines();
        StartCoroutine(FadeDown());
    }

    IEnumerator FadeDown()
    {
        Color color = text.color;
        while (color.a > 0)
        {
            color.a = Mathf.Max(0, color.a - Time.deltaTime * 2);
            text.color = color;
            yield return null;
        }
        CompleteTutorial();
    }

    void CompleteTutorial()
    {
        SPlayerPrefs.SetInt("Tutorial_Completed", 1);
        SPlayerPrefs.Save();
        Game.instance.TutorialCompleted = 1;
        AnalyticsTracker.Instance.TutorialCompleted();
        ObstaclesController.main.SetObstaclesAfterTutorial();
        Logic.indexCutScen = 1;
        gameObject.SetActive(false);
    }
}
