/*
 * Runtime tuning panel whose pages hold rows named after gameplay values; only one page from
 * windows is visible at a time, cycled by onLeft and onRight. Start fills each row's text from
 * live values in Logic, PlayDirector, ParallaxController, CharacterLightController and the save-me
 * window. A row's plus or minus calls onClick, which finds the value by the row's parent and own
 * GameObject names and changes it by a fixed step times ±1. onClick then calls Start again to
 * refresh every row. Awake hides the panel right after selecting the first page.
 */
using UnityEngine;
using System.Collections.Generic;

public class Settings : MonoBehaviour {

	/// <summary>
	/// Set in Awake; SettingsElement routes every click through it.
	/// </summary>
	public static Settings instance
	{
		get; private set;
	}
	
	public GameObject charSpeed;
	public GameObject battery;
    public GameObject gravity;
	public GameObject bonuses;
	public GameObject levelWeights;
	public GameObject levelObjects;
	
	public GameObject parallax1;
	public GameObject parallax2;
	
	public GameObject lightMask;
	
	public GameObject misc;
	
	/// <summary>
	/// Pages of the panel; showWindow activates one of them by index.
	/// </summary>
	public List<GameObject> windows;
	/// <summary>
	/// Index of the visible page, kept in range by the wrap-around in onLeft and onRight.
	/// </summary>
	private int windowNum;

	/// <summary>
	/// Page 0 is selected before onApply deactivates the object, so the first page is the one seen
	/// when the panel is next activated. Start runs on that first activation, not here.
	/// </summary>
	void Awake () 
    {
		instance = this;
		
		showWindow(0);
		onApply();
	}
	
	/// <summary>
	/// Activates the page at num and deactivates the rest; an out-of-range num leaves every page
	/// hidden.
	/// </summary>
	private void showWindow(int num)
	{
		windowNum = num;
		for (int i = 0; i < windows.Count; ++i)
		{
			GameObject window = windows[i];
			window.SetActive(i == num);
		}
	}

	/// <summary>
	/// Also called by onClick after every change, which refreshes all displayed values.
	/// </summary>
	void Start () 
    {
		initCharSpeed();
	}
	
	/// <summary>
	/// Refreshes every group, not only speed. Each child is matched by GameObject name, so a row
	/// whose name matches no branch keeps its old text.
	/// </summary>
	private void initCharSpeed()
	{
        Logic logic = Game.instance.logic;
        ParallaxController parallax = Game.instance.parallaxController;

        foreach (Transform child in charSpeed.transform)
        {       
            if (child.name == "start")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.startSpeed);
            }
            if (child.name == "max")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.maxSpeed);
            }
            if (child.name == "delta")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.speedIncreasePerSec);
            }
        }

        foreach(Transform child in battery.transform)
        {
            if (child.name == "delta")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.batteryDegradationPerSec);
            }
        }

        // GRAVITY is a static on Logic, shown as an int and changed in steps of 100.
        foreach (Transform child in gravity.transform)
        {
            if (child.name == "value")
            {
                child.GetComponent<SettingsElement>().setIntValue( Logic.GRAVITY);
            }
        }

        foreach(Transform child in bonuses.transform)
        {
            if (child.name == "battery")
            {
                child.GetComponent<SettingsElement>().setIntValue(logic.bonus_battery);
            }
            if (child.name == "coin")
            {
                child.GetComponent<SettingsElement>().setIntValue(logic.bonus_coin);
            }
            if (child.name == "slow20")
            {
                child.GetComponent<SettingsElement>().setIntValue(logic.bonus_slow20);
            }
            if (child.name == "slow80")
            {
                child.GetComponent<SettingsElement>().setIntValue(logic.bonus_slow80);
            }
        }

        foreach (Transform child in levelWeights.transform)
        {
            if (child.name == "battery")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_BATTERY);
            }
            if (child.name == "coin")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_COIN);
            }
            if (child.name == "slow20")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_SLOW20);
            }
            if (child.name == "slow80")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_SLOW80);
            }
            if (child.name == "spike")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_SPIKE);
            }
            if (child.name == "saw")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.W_SAW);
            }
        }

        foreach (Transform child in levelObjects.transform)
        {
            if (child.name == "min")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.MIN_OBJECTS);
            }
            if (child.name == "max")
            {
                child.GetComponent<SettingsElement>().setIntValue(PlayDirector.MAX_OBJECTS);
            }
        }

        // Indexes 0 and 1 of _topBackgrounds, so at least two top backgrounds must exist.
        foreach (Transform child in parallax1.transform)
        {
            if (child.name == "top1")
            {
                child.GetComponent<SettingsElement>().setFloatValue(parallax._topBackgrounds[0].koeff);
            }
            if (child.name == "top2")
            {
                child.GetComponent<SettingsElement>().setFloatValue(parallax._topBackgrounds[1].koeff);
            }
        }

        // bottomN shows the basicValues entry keyed by cloud N-1 (step 10), and bottomNk shows
        // that cloud's koeff (step 0.1). Indexes 0 to 2 require at least three clouds.
        foreach (Transform child in parallax2.transform)
        {
            if (child.name == "bottom1")
			{
				child.GetComponent<SettingsElement>().setFloatValue(parallax.basicValues[ parallax._clouds[0] ]);
            }
            if (child.name == "bottom2")
			{
				child.GetComponent<SettingsElement>().setFloatValue(parallax.basicValues[ parallax._clouds[1] ]);
            }
            if (child.name == "bottom3")
			{
				child.GetComponent<SettingsElement>().setFloatValue(parallax.basicValues[ parallax._clouds[2] ]);
            }
            if (child.name == "bottom1k")
            {
				child.GetComponent<SettingsElement>().setFloatValue(parallax._clouds[0].koeff);
            }
            if (child.name == "bottom2k")
            {
				child.GetComponent<SettingsElement>().setFloatValue(parallax._clouds[1].koeff);
            }
            if (child.name == "bottom3k")
            {
				child.GetComponent<SettingsElement>().setFloatValue(parallax._clouds[2].koeff);
            }
        }

        // The maxLevel row displays FULL_LEVEL.
        foreach (Transform child in lightMask.transform)
        {
            if (child.name == "scaleXmax")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.SCALE_X_MAX);
            }
            if (child.name == "scaleXmin")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.SCALE_X_MIN);
            }
            if (child.name == "scaleYmax")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.SCALE_Y_MAX);
            }
            if (child.name == "scaleYmin")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.SCALE_Y_MIN);
            }
            if (child.name == "minLevel")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.MIN_LEVEL);
            }
            if (child.name == "maxLevel")
            {
                child.GetComponent<SettingsElement>().setFloatValue(CharacterLightController.FULL_LEVEL);
            }
        }

        foreach (Transform child in misc.transform)
        {
            if (child.name == "maxAnimSpeed")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.maxAnimationSpeedAtRun);
            }
            if (child.name == "invulnerTime")
            {
                child.GetComponent<SettingsElement>().setFloatValue(logic.invulnerableTime);
            }
            // Reads the live waitTime from the save-me window component, the same field its
            // countdown uses.
            if (child.name == "saveTime")
            {
                child.GetComponent<SettingsElement>().setFloatValue(Game.instance.guiController.SaveMeWindow.GetComponent<SaveMeWindowController>().waitTime);
            }
        }
	}
	
	/// <summary>
	/// Here the parent name (Speed, Gravity, Battery, Bonus, LObjects, Weights, Parallax1,
	/// Parallax2, LightMask or Misc) selects the group, so a row works only under a parent with one
	/// of these names. scale is +1 or -1 from SettingsElement; for example, minus on Weights/saw
	/// lowers W_SAW by 5. No bounds are applied, so values can go below zero.
	/// </summary>
	public void onClick ( SettingsElement settingsElement, int scale )
	{
        Logic logic = Game.instance.logic;
        ParallaxController parallax = Game.instance.parallaxController;

		// Speed values step by 1.
		if (settingsElement.transform.parent.name == "Speed")
		{
			if ( settingsElement.name == "start")
			{
				logic.startSpeed			+= 1 * scale;
			}
			if ( settingsElement.name == "max")
			{
                logic.maxSpeed += 1 * scale;
			}
			if ( settingsElement.name == "delta")
			{
                logic.speedIncreasePerSec += 1 * scale;
			}
		}
        else if (settingsElement.transform.parent.name == "Gravity")
        {
            if (settingsElement.name == "value")
            {
                Logic.GRAVITY += 100 * scale;
            }
		}
		
		else if (settingsElement.transform.parent.name == "Battery")
        {
			// Battery degradation steps by 0.2 per click.
			if ( settingsElement.name == "delta") 
            {
                logic.batteryDegradationPerSec += 0.2f * scale;
            }
        } 
		else if (settingsElement.transform.parent.name == "Bonus") 
		{
			// Battery and slow bonuses step by 5, coins by 1.
			if (settingsElement.name == "battery") 
			{
                logic.bonus_battery += 5 * scale;
            }
			if (settingsElement.name == "coin") 
			{
                logic.bonus_coin += 1 * scale;
			}
			if (settingsElement.name == "slow20") 
			{
                logic.bonus_slow20 += 5 * scale;
			}
			if (settingsElement.name == "slow80") 
			{
                logic.bonus_slow80 += 5 * scale;
			}
		}         
		else if (settingsElement.transform.parent.name == "LObjects") 
		{
			// Object count bounds step by 1 and change independently of each other.
			if (settingsElement.name == "min") 
			{
                PlayDirector.MIN_OBJECTS += 1 * scale;
            }
			if (settingsElement.name == "max") 
			{
                PlayDirector.MAX_OBJECTS += 1 * scale;
			}
		}
		else if (settingsElement.transform.parent.name == "Weights") 
		{
			// All spawn weights step by 5.
			if (settingsElement.name == "battery")
			{
                PlayDirector.W_BATTERY  += 5 * scale;
			}
			if (settingsElement.name == "coin") 
			{
                PlayDirector.W_COIN  += 5 * scale;
			}
			if (settingsElement.name == "slow20") 
			{
                PlayDirector.W_SLOW20  += 5 * scale;
			}
			if (settingsElement.name == "slow80") 
			{
                PlayDirector.W_SLOW80  += 5 * scale;
			}
			if (settingsElement.name == "saw") 
			{
                PlayDirector.W_SAW  += 5 * scale;
			}
			if (settingsElement.name == "spike") 
			{
                PlayDirector.W_SPIKE  += 5 * scale;
			}
		}
		else if (settingsElement.transform.parent.name == "Parallax1")
        {
            if (settingsElement.name == "top1")
            {
				parallax._topBackgrounds[0].koeff += 0.1f * scale;
            }
            if (settingsElement.name == "top2")
            {
				parallax._topBackgrounds[1].koeff += 0.1f * scale;
            }
        }
        else if (settingsElement.transform.parent.name == "Parallax2")
        {
            // Base values step by 10 and cloud koeff by 0.1, using the same cloud indexes as the
            // display.
            if (settingsElement.name == "bottom1")
            {
				parallax.basicValues[ parallax._clouds[0] ] += 10 * scale;
            }
            if (settingsElement.name == "bottom2")
            {
				parallax.basicValues[ parallax._clouds[1] ] += 10 * scale;
            }
            if (settingsElement.name == "bottom3")
            {
				parallax.basicValues[ parallax._clouds[2] ] += 10 * scale;
            }
            if (settingsElement.name == "bottom1k")
            {
				parallax._clouds[0].koeff += 0.1f * scale;
            }
            if (settingsElement.name == "bottom2k")
            {
				parallax._clouds[1].koeff += 0.1f * scale;
            }
            if (settingsElement.name == "bottom3k")
            {
				parallax._clouds[2].koeff += 0.1f * scale;
            }
        }
        else if (settingsElement.transform.parent.name == "LightMask")
        {
            // Scale limits step by 0.5 and light levels by 5.
            if (settingsElement.name == "scaleXmax")
            {
                CharacterLightController.SCALE_X_MAX += 0.5f * scale;               
            }
            if (settingsElement.name == "scaleXmin")
            {
                CharacterLightController.SCALE_X_MIN += 0.5f * scale;              
            }
            if (settingsElement.name == "scaleYmax")
            {
                CharacterLightController.SCALE_Y_MAX += 0.5f * scale;               
            }
            if (settingsElement.name == "scaleYmin")
            {
                CharacterLightController.SCALE_Y_MIN += 0.5f * scale;              
            }
            if (settingsElement.name == "minLevel")
            {
                CharacterLightController.MIN_LEVEL += 5 * scale;               
            }
            if (settingsElement.name == "maxLevel")
            {
                CharacterLightController.FULL_LEVEL += 5 * scale;               
            }
        }
        else if (settingsElement.transform.parent.name == "Misc")
        {
            if (settingsElement.name == "maxAnimSpeed")
            {
                logic.maxAnimationSpeedAtRun += 0.2f * scale;
            }
            // WaitForTime copies waitTime only when it starts, so a change mid-countdown alters
            // the bar fraction but not the remaining seconds.
            if (settingsElement.name == "saveTime")
            {
                Game.instance.guiController.SaveMeWindow.GetComponent<SaveMeWindowController>().waitTime += 0.5f * scale;
            }
            if (settingsElement.name == "invulnerTime")
            {
				logic.invulnerableTime += 0.2f * scale;
            }

        }
		// Refreshes every displayed value so the clicked row shows its new number.
		Start();
	}
	
	/// <summary>
	/// Hides the whole panel; each click has already applied its value.
	/// </summary>
	public void onApply()
	{	
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Wraps from page 0 to the last page: with three pages, left from 0 shows page 2.
	/// </summary>
	public void onLeft()
	{
		int num = windowNum - 1;
		if (num < 0) num = windows.Count - 1;
		showWindow(num);
	}
	
	/// <summary>
	/// Wraps back to page 0 after the last page.
	/// </summary>
	public void onRight()
	{
		int num = windowNum + 1;
		if (num >= windows.Count) num = 0;
		showWindow(num);
	}
}
