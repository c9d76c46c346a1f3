/*
 * Drives the in-game HUD: speed, distance, money, battery and life-timer readouts. It also opens
 * and closes the pause, save-me, revive, mission, ranking, cut-scene and task-complete windows.
 * Awake hides the windows and seeds the readouts with zeroes and a full battery. Other game code
 * calls the public setters and show methods as play goes on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// управление внутриигровым GUI
public class GuiController : MonoBehaviour
{
    public GameObject gui;
    public TextMesh speed;
    public TextMesh speedAdditional;
    public Text distance;
    public TextMesh money;
    public TextMesh moneyCopy;
    public TextMesh moneyText2;
    public GameObject dieFade;

    public GameObject battery;
    public List<Sprite> batteryLevels;
    SpriteRenderer batteryRenderer;

    public GameObject settingsWindow;

    public GameObject pauseWindow;

    public GameObject MainMenu;

    public HeartController HeartsController;

    public GameObject SaveMeWindow;

    public GameObject ReviveWindow;
    public GameObject MissionWindow;
    public GameObject RankingWindow;
    public GameObject TaskComplidet;
    public GameObject CutSeneWindow;
   
    public TextMesh TaskComplidetText;

    public TextMesh bonusLifeTimer;
    public TextMesh bonusLifeTimerInMenu;

    int lastMoveSpeed = -1000;
    int lastDistance = -1000;

    /// <summary>
    /// Counts showSaveMe calls so that an ad is shown on every third one.
    /// </summary>
    int admobStepCounter = 0;


    void Awake()
    {
        // This must be cached before setBatteryLevel(100) below, which writes to this renderer.
        batteryRenderer = battery.GetComponent<SpriteRenderer>();
        gui.SetActive(false);
        dieFade.SetActive(false);
        setSpeed(0);
        setDistance(0);
        setBatteryLevel(100);
        pauseWindow.SetActive(false);
        SaveMeWindow.SetActive(false);
    }

    public void Reset()
    {
        dieFade.SetActive(false);
        // Puts back the unit label that setDieText replaces with the restart prompt.
        speedAdditional.text = "     Km/h";
        speed.text = string.Empty;
    }

    public void Pause()
    {
       pauseWindow.SetActive(true);
    }

    public void UnPause()
    {
        pauseWindow.SetActive(false);
    }

    public void setDieText()
    {
        speed.text = "YOU DIED!";
        speedAdditional.text = "TAP TO RESTART";
    }

    public void setSpeed(int _moveSpeed)
    {
        speed.text = _moveSpeed.ToString();
    }

    public void setDistance(int _distance)
    {
        // Uses a rich-text color tag, so the distance Text needs rich text enabled to show the
        // unit colored and not the raw tag.
        distance.text = _distance.ToString() + " <color=#ff4f50ff>m</color>";
    }

    public void TaskFly(float distance){
        // The banner appears only once TutorialCompleted equals 1.
        if (Game.instance.TutorialCompleted != 1) return;

        SoundManager.main.PlayWings();

        TaskComplidet.SetActive(true);
        TaskComplidetText.text = "" + (int) distance + " M";
        // The coroutine hides the banner again after 1.3 seconds.
        StartCoroutine(TaskFlyOFF());
    }

    public IEnumerator TaskFlyOFF(){
        yield return new WaitForSeconds(1.3f);
        TaskComplidet.SetActive(false) ;
    }

    public void setMoney(int value)
    {
        money.text = value + "";
        moneyCopy.text = value + "";
    }

    public void setBatteryLevel(int batteryLevel)
    {
        // The thresholds split 0–100 into six bands, so batteryLevels needs at least six sprites.
        // For example, 45 falls below 50 and shows batteryLevels[2].
        if (batteryLevel < 10)
            batteryRenderer.sprite = batteryLevels[0];
        else if (batteryLevel < 30)
            batteryRenderer.sprite = batteryLevels[1];
        else if(batteryLevel<50)
            batteryRenderer.sprite = batteryLevels[2];
        else if (batteryLevel < 70)
            batteryRenderer.sprite = batteryLevels[3];
        else if (batteryLevel < 90)
            batteryRenderer.sprite = batteryLevels[4];
        else
            batteryRenderer.sprite = batteryLevels[5];
    }

    public void showSettings()
    {
        settingsWindow.SetActive(true);
    }

    public void CutSceneWindow(){
        // Invoke finds the method by its name string after 2 seconds, so renaming
        // showCutSceneWindow would stop the window from ever appearing.
        Invoke("showCutSceneWindow",2);
    }

    public void showCutSceneWindow(){
        CutSeneWindow.SetActive(true);
    }

    public void showSaveMe()
    {
        admobStepCounter++;
        // The third call shows the small ad and resets the counter, so calls 3, 6, 9 and so on
        // trigger ads.
        if (admobStepCounter == 3)
        {
            PluginsManager.instant.ShowSmallAD(true);
            admobStepCounter = 0;
        }

        UIManager.instant.IsMoreGamesPauseVisible = true;
        SaveMeWindow.SetActive(true);
        var saveMeWindow = SaveMeWindow.GetComponent<SaveMeWindowController>();
        // The price comes from the game logic's current deathPrice, and it is set before
        // StartWaiting begins the window's wait.
        saveMeWindow.setPrice(Game.instance.logic.deathPrice);
        saveMeWindow.StartWaiting();
    }
    /// <summary>
    /// Closes the save-me window and shows only the revive window among the revive, mission and
    /// ranking windows.
    /// </summary>
    public void showReviveWindow()
    {
        SaveMeWindow.SetActive(false);
        ReviveWindow.SetActive(true);
        MissionWindow.SetActive(false);
        RankingWindow.SetActive(false);
    }

    public void showMissionWindow(){
        ReviveWindow.SetActive(false);
        MissionWindow.SetActive(true);
    }

    public void showRankingWindow(){
        ReviveWindow.SetActive(false);
        RankingWindow.SetActive(true);
    }

    public void setBonusLifeText(int minuts, int seconds)
    {
        string clock;

        // Single-digit seconds get a leading zero, so 3 minutes 5 seconds becomes "3:05".
        if (seconds >= 10)
        {
            clock = minuts.ToString() + ":" + seconds.ToString();
        }
        else
        {
            clock = minuts.ToString() + ":0" + seconds.ToString();
        }
        bonusLifeTimer.text = clock; 
     }


    public void setBonusLifeTextInMenu(int minuts, int seconds)
    {
        string clock;

        if (seconds >= 10)
        {
            clock = minuts.ToString() + " : " + seconds.ToString();
        }
        else
        {
            clock = minuts.ToString() + " : 0" + seconds.ToString();
        }
       // The menu label is written only while it is active in the hierarchy, so a hidden menu
       // keeps its old text until its next update while visible.
       if(bonusLifeTimerInMenu.gameObject.activeInHierarchy){
            bonusLifeTimerInMenu.text = clock;
           }
    }
}
