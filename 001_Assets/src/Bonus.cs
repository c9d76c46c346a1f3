/*
 * Drives a collectible that bobs between start height ± moveRange. On trigger contact it hands
 * itself to Game.instance.logic.onBonusCollide, spawns a flying effect for some types and destroys
 * itself. Tutorial items share static flags that record which of coin, two-part battery and
 * SLOW_20 have been picked up. A tutorial item of an already-picked type destroys itself on Start.
 */
using UnityEngine;

public class Bonus : MonoBehaviour 
{
	public enum BonusType
	{
		SLOW_20,
		SLOW_30,
		SLOW_40,
		SLOW_50,
		SLOW_60,
		SLOW_70,
		SLOW_80,
		SLOW_90,
		COIN,
		BATTERY,
		BATTERY_One_part,
		BATTERY_Two_part,
		DEF,
		LETTER,
        CHERRY,
        LIGHTER,
        SPEED,
        DIAMOND,
        SPECIAL_BONUS_1,
        SPECIAL_BONUS_2,
        SPECIAL_BONUS_3,
        SPECIAL_BONUS_4,
        UNKNOWN
	}
	public bool tutorialItem;
	public BonusType type;
	public float moveRange = 15;
	public float speed = 50;
	bool move;
	float top;
	float bot;
	float moveTo;
	Transform _transform;
    /// <summary>
    /// Static, so the flags are shared by every bonus instance. In this file they are only ever set
    /// to true, by OnTriggerEnter2D.
    /// </summary>
    public static bool tutorBattery;
    public static bool tutorCoin ;
    public static bool tutorSlow;
    public GameObject flyingCoin;
    public GameObject flyingCherry; 
    public GameObject flyingLighter;
    public GameObject flyingDiamond;

    void CheckTutor()
    {
        // Called from Start. Destroy takes effect at the end of the frame, so Start still finishes
        // setting up an item removed here.
        if (!tutorialItem) { return; }
if (tutorCoin && type == BonusType.COIN)
{
    Debug.LogError("Destroy " + this.name);
    
    Destroy(gameObject);
}
if (tutorBattery && type == BonusType.BATTERY_Two_part)
{
    Debug.LogError("Destroy " + this.name);
    
    Destroy(gameObject);
}
if (tutorSlow && type == BonusType.SLOW_20)
{
    Debug.LogError("Destroy " + this.name);
    
    Destroy(gameObject);
}

    }
    
	private void Start () 
	{

        CheckTutor();
		_transform = transform;
		// Example: a start y of 100 with moveRange 15 gives top 115 and bot 85, a 30-unit bob.
		top = _transform.position.y + moveRange;
		bot = _transform.position.y - moveRange;
		if (Random.Range(0, 2) == 1)
		{
			moveTo = top;
		}
		else
		{
			moveTo = bot;
		}
	}


	private void Update () 
	{
		if (Game.instance.isPaused)
			return;

		Move(moveTo);
	}


	private void Move (float y)
	{
		Vector3 pos = new Vector3(_transform.position.x, y, _transform.position.z);
		// MoveTowards lands exactly on the target instead of overshooting, so the equality test
		// below is met and the target switches ends.
		_transform.position = Vector3.MoveTowards(_transform.position, pos, speed * Time.deltaTime);
		
		if (_transform.position.y == y)
		{
			if (moveTo == top)
			{
				moveTo = bot;
			}
			else
			{
				moveTo = top;
			}
		}
	}


	private void OnBecameInvisible() 
	{
		if (Camera.main)
		{
			// Only an object that leaves view left of x -600 resets its counter. A coin, battery
			// or SLOW_20 that vanishes anywhere else leaves the counter unchanged.
			if (-600 > transform.position.x && type == BonusType.COIN)
				ObstaclesController.main.coinsCount = 0;

			if (-600 > transform.position.x && type == BonusType.BATTERY)
				ObstaclesController.main.batteryCount = 0;

			if (-600 > transform.position.x && type == BonusType.SLOW_20)
				ObstaclesController.main.slowCount = 0;
		}
	}


	private void OnTriggerEnter2D(Collider2D other) 
	{
        // Tutorial picks are recorded only while TutorialCompleted is 0. The three types can be
        // collected in any order.
        if (Game.instance.TutorialCompleted == 0 && tutorialItem)
        {

            if (type == BonusType.COIN)
            {
                tutorCoin = true;
            }
            if (type == BonusType.BATTERY_Two_part)
            {
                tutorBattery = true;
            }
            if (type == BonusType.SLOW_20)
            {
                tutorSlow = true;
            }

            if (tutorSlow && tutorCoin && tutorBattery)
            {
                cutSceneController.main.skipTutorial.SetActive(false);
                cutSceneController.main.FadeDownText();
            }
        }
		// Logic sees the bonus before the effects below are spawned and before the object is
		// destroyed.
		Game.instance.logic.onBonusCollide(this);

        if (type == BonusType.COIN)
        {
            ObstaclesController.main.coinsCount = 0;
            Instantiate(flyingCoin, transform.position, transform.rotation);
        }

        if (type == BonusType.CHERRY)
        {
            Instantiate(flyingCherry, transform.position, transform.rotation);
         
            // CollectableSkin.type is 0 for the cherry, 1 for the lighter and 2 for the special
            // bonuses.
            CollectableSkin.type = 0;
            UIManager.instant.collectableSkin.SetActive(true);
        }
        if (type == BonusType.LIGHTER)
        {
            Instantiate(flyingLighter, transform.position, transform.rotation);
          
            CollectableSkin.type = 1;
            UIManager.instant.collectableSkin.SetActive(true);

        }
        if (type == BonusType.DIAMOND)
        {
            Instantiate(flyingDiamond, transform.position, transform.rotation);
           
        }
        if (type == BonusType.SPECIAL_BONUS_1 || type == BonusType.SPECIAL_BONUS_2 || type == BonusType.SPECIAL_BONUS_3 || type == BonusType.SPECIAL_BONUS_4)
        {
            Instantiate(flyingCherry, transform.position, transform.rotation);
            CollectableSkin.type = 2;
            CollectableSkin.specialSprite = GetComponent<SpriteRenderer>().sprite;
            CollectableSkin.specialBonusType = type;
            // Turning the panel off first makes SetActive(true) a real activation, so its enable
            // callbacks run again for the new sprite even if it was already showing.
            if (UIManager.instant.collectableSkin.activeSelf)
                UIManager.instant.collectableSkin.SetActive(false);
            UIManager.instant.collectableSkin.SetActive(true);
        }

		Destroy(gameObject);
	}
}
