/*
 * Shows bonus icons in the bonusesObjects slots. Each frame every icon is made transparent, then
 * active bonuses are packed from the first slot in a fixed order: shield, red boots, blue boots.
 * An icon turns opaque only if showBonuse is set for its kind. Red boots, a fading-out shield, and
 * blue boots during final boots pulse in scale.
 */
using UnityEngine;

public class BonusesUI : MonoBehaviour 
{
	public static BonusesUI instance;
	public GameObject[] bonusesObjects;
	private SpriteRenderer[] bonusesSprites;
	public Sprite shield;
	public Sprite redBoots;
	public Sprite blueBoots;
	public bool[] showBonuse;
    private float timer;
    /// <summary>
    /// Starting at -2 keeps the shield window closed at launch: at Time.time 0 the gap is exactly
    /// 2, which is not under 2.
    /// </summary>
    private float shieldLastTime = -2;

	private void Awake()
	{
		instance = this;
		showBonuse = new bool[3];
	}

	private void Start()
	{
		bonusesSprites = new SpriteRenderer[bonusesObjects.Length];
		// Update can fill three slots in one frame, so bonusesObjects needs at least three
		// entries.
		for (int i = 0; i < bonusesObjects.Length; i++)
		{
			bonusesSprites[i] = bonusesObjects[i].GetComponent<SpriteRenderer>();
			bonusesObjects[i].transform.localScale = new Vector3(80, 80, 1);
		}
	}

	void Update ()
	{
        // timer grows by 4 per second, so Sin(timer) × 8 swings the scale between 72 and 88 about
        // every 1.57 seconds.
        timer += Time.deltaTime * 4;

		foreach(SpriteRenderer spr in bonusesSprites)
		{
			spr.color = new Color(1, 1, 1, 0);
		}
		
		int index = 0;
		// showBonuse is kept per kind (0 red boots, 1 blue boots, 2 shield); kinds[i] is the kind in slot i.
		int[] kinds = new int[3];

		// The shield stays two seconds after defence ends, pulsing in size; it is still visible
		// only if showBonuse is set for it.
		if (Logic.sigmundDefence || Time.time - shieldLastTime < 2)
		{
			bonusesSprites[index].sprite = shield;
            if (Logic.sigmundDefence) shieldLastTime = Time.time;
            else
            bonusesObjects[index].transform.localScale = new Vector3(80 + Mathf.Sin(timer) * 8, 80 + Mathf.Sin(timer) * 8, 1);
			kinds[index] = 2;
			index++;

		}
		if (Game.instance.startBootsUsing)
		{
			bonusesSprites[index].sprite = redBoots;
            bonusesObjects[index].transform.localScale = new Vector3(80 + Mathf.Sin(timer) * 8, 80 + Mathf.Sin(timer) * 8, 1);
            kinds[index] = 0;
            index++;

		}
		if (Game.instance.finalBootsUsing || BoostsController.instance.blueBootsUsed)
		{
			bonusesSprites[index].sprite = blueBoots;
            if (Game.instance.finalBootsUsing) bonusesObjects[index].transform.localScale = new Vector3(80 + Mathf.Sin(timer) * 10, 80 + Mathf.Sin(timer) * 10, 1);
            kinds[index] = 1;
            index++;
		}

		for (int i = 0; i < index; i++)
		{
			if (showBonuse[kinds[i]])
			{
				bonusesSprites[i].color = new Color(1, 1, 1, 1);
			}
		}
	}
}
