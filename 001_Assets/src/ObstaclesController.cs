/*
 * Tunes obstacle spawning by writing an object-count range and per-item weights into
 * PlayDirector's static fields, and keeps private copies of what it last wrote. Each frame, Update
 * first raises the difficulty tier as Logic.main._distance passes 500, 1350 and 1800 m once the
 * tutorial is done. It then turns the coin weight off while coinsCount is above zero and back on
 * when it returns to zero. InitStartObstacles applies the current tier after 0.1 s, and OnDestroy
 * zeroes every PlayDirector value.
 */
using UnityEngine;

public class ObstaclesController:MonoBehaviour {
	 
    public static ObstaclesController main;

    /// <summary>
    /// Current tier. ChangeObstaclesCountOnDistance raises it one step at a time up to 3,
    /// SetDifficult also has a case for 4, and any other value leaves PlayDirector unchanged.
    /// </summary>
    public int difficult;

	public int coinsCount { get; set; }
	public int batteryCount { get; set; }
	public int slowCount { get; set; }

    /// <summary>
    /// Copies of the values last written to PlayDirector. The W_COIN copy is what
    /// CoinsCountController restores after it has zeroed the coin weight.
    /// </summary>
    private int W_BATTERY;
    private int W_COIN;
    private int W_SLOW20;
    private int W_SLOW80;
    private int W_SPIKE;
    private int W_SAW;
    private int MIN_OBJECTS = 2;
    private int MAX_OBJECTS = 6;

	void Start ()
    {
        main = this;
	}

    private void ChangeObstaclesCountOnDistance()
    {
        if (Game.instance.TutorialCompleted == 0)
            return;

        int distance = (int)Logic.main._distance;

        // The three checks run in sequence within one call. A jump from 400 to 1400 m raises the
        // tier from 0 to 1 and then, because difficult is now 1, straight on to 2.
        if (distance > 500 && difficult == 0)
        {
            difficult++;
            SetDifficult(difficult);
            Debug.Log("difficult 1");
        }
        if (distance > 1350 && difficult == 1)
        {
            difficult++;
            SetDifficult(difficult);
            Debug.Log("difficult 2");
        }

        if (distance > 1800 && difficult == 2)
        {
            difficult++;
            SetDifficult(difficult);
            Debug.Log("difficult 3");
        }
    }

	 void SlowItemController() {

	}

	void CoinsCountController() {

        // The implicit Unity object test treats a missing or destroyed cut-scene controller as
        // false. During tutorial step 3 the restored coin weight is a fixed 5 rather than the tier
        // value.
        if (cutSceneController.main && Game.instance.TutorialCompleted == 0 && cutSceneController.main.step == 3)
        {
            // The PlayDirector checks make each branch write only when the state has to change,
            // not every frame.
            if (coinsCount > 0 && PlayDirector.W_COIN > 0)
            {
                PlayDirector.W_COIN = 0;
            }
            else if (coinsCount == 0 && PlayDirector.W_COIN == 0)
            {
                PlayDirector.W_COIN = 5;
            }
        }

        if (Game.instance.TutorialCompleted == 1)
        {
            if (coinsCount > 0 && PlayDirector.W_COIN > 0)
            {
                PlayDirector.W_COIN = 0;
            }
            else if (coinsCount == 0 && PlayDirector.W_COIN == 0)
            {
                PlayDirector.W_COIN = W_COIN;
            }
        }
	}

    private void Update()
    {
        // Order matters: a tier change rewrites W_COIN to 1, and the coin check that follows
        // zeroes it again in the same frame if coinsCount is above zero.
        ChangeObstaclesCountOnDistance();
        CoinsCountController();
    }

    public void InitStartObstacles()
    {
        // Invoke finds the method by its name string, so renaming onStartObstacles breaks this
        // call without a compile error.
        Invoke("onStartObstacles",0.1f);
    }

    private void OnDestroy()
    {
        // The PlayDirector fields are static and outlive this component, so they are cleared here.
        PlayDirector.MIN_OBJECTS = 0;
        PlayDirector.MAX_OBJECTS = 0;
        PlayDirector.W_BATTERY = 0;
        PlayDirector.W_COIN = 0;
        PlayDirector.W_SLOW20 = 0;
        PlayDirector.W_SLOW80 = 0;
        PlayDirector.W_SPIKE = 0;
        PlayDirector.W_SAW = 0;
    }

    private void onStartObstacles()
    {
        SetDifficult(difficult);
        
    }

    public void SetObstaclesAfterTutorial()
    {
        // Same as tier 0 except for spike and saw weights of 33. difficult itself is left
        // unchanged.
        PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 2;
        PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 6;
        PlayDirector.W_BATTERY = W_BATTERY = 4;
        PlayDirector.W_COIN = W_COIN = 1;
        PlayDirector.W_SLOW20 = W_SLOW20 = 4;
        PlayDirector.W_SLOW80 = W_SLOW80 = 2;
        PlayDirector.W_SPIKE = W_SPIKE = 33;
        PlayDirector.W_SAW = W_SAW = 33;
    }

    private void SetDifficult(int difficult)
    {
        // Only the count range changes between tiers: 2-6, 3-9, 4-10, 5-11 and 6-13. The weights
        // are identical, and the parameter hides the field of the same name.
        switch (difficult)
        {
            case 0:
                PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 2;
                PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 6;
                PlayDirector.W_BATTERY = W_BATTERY = 4;
                PlayDirector.W_COIN = W_COIN = 1;
                PlayDirector.W_SLOW20 =  W_SLOW20 = 4;
                PlayDirector.W_SLOW80 = W_SLOW80 = 2;
                PlayDirector.W_SPIKE = W_SPIKE = 45;
                PlayDirector.W_SAW = W_SAW = 45;
                break;
            case 1:
                PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 3;
                PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 9;
                PlayDirector.W_BATTERY = W_BATTERY = 4;
                PlayDirector.W_COIN = W_COIN = 1;
                PlayDirector.W_SLOW20 =  W_SLOW20 = 4;
                PlayDirector.W_SLOW80 = W_SLOW80 = 2;
                PlayDirector.W_SPIKE = W_SPIKE = 45;
                PlayDirector.W_SAW = W_SAW = 45;
                break;

            case 2:
                PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 4;
                PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 10;
                PlayDirector.W_BATTERY = W_BATTERY = 4;
                PlayDirector.W_COIN = W_COIN = 1;
                PlayDirector.W_SLOW20 =  W_SLOW20 = 4;
                PlayDirector.W_SLOW80 = W_SLOW80 = 2;
                PlayDirector.W_SPIKE = W_SPIKE = 45;
                PlayDirector.W_SAW = W_SAW = 45;
                break;
            case 3:
                PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 5;
                PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 11;
                PlayDirector.W_BATTERY = W_BATTERY = 4;
                PlayDirector.W_COIN = W_COIN = 1;
                PlayDirector.W_SLOW20 = W_SLOW20 = 4;
                PlayDirector.W_SLOW80 = W_SLOW80 = 2;
                PlayDirector.W_SPIKE = W_SPIKE = 45;
                PlayDirector.W_SAW = W_SAW = 45;
                break;
            case 4:
                PlayDirector.MIN_OBJECTS = MIN_OBJECTS = 6;
                PlayDirector.MAX_OBJECTS = MAX_OBJECTS = 13;
                PlayDirector.W_BATTERY = W_BATTERY = 4;
                PlayDirector.W_COIN = W_COIN = 1;
                PlayDirector.W_SLOW20 = W_SLOW20 = 4;
                PlayDirector.W_SLOW80 = W_SLOW80 = 2;
                PlayDirector.W_SPIKE = W_SPIKE = 45;
                PlayDirector.W_SAW = W_SAW = 45;
                break;
        }
    }
}
