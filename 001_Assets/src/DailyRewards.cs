/*
 * Runs a seven-stage daily gift screen. Start waits until the static dateChecked is true, then
 * compares the saved last-reward date with currentDate: it either tears the screen down or picks
 * which gift to open. Update bobs the islands along a sine path and pulses the tap prompt until
 * OpenGift marks the gift opened, after which it fades those prompts out. Claim grants coins for
 * the stage, saves currentDate and the stage in SPlayerPrefs, and fades over to the main menu and
 * congratulations window. CloseCongWindow then calls DisableDailyRewards, which shows the menu,
 * sets dateChecked and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewards : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened component.
    /// </summary>
    public static DailyRewards instance;

    public Assets.ZenraNo.UI.FlexibleCamera cameraFlex;

    [HideInInspector]
    public static System.DateTime currentDate;
    [HideInInspector]
    public static bool dateChecked = false;

    /// <summary>
    /// Start writes islandPositions for each island, and that array has only four slots.
    /// </summary>
    public GameObject[] islands;
    /// <summary>
    /// A window of four gifts: stages 0-3 use giftObjects[stage], and stages 4-6 use
    /// giftObjects[stage - 3].
    /// </summary>
    public GameObject[] giftObjects;

    /// <summary>
    /// Indexed by stage 0-6, and so is rewardsTexts.
    /// </summary>
    public Sprite[] rewardsImages;
    public string[] rewardsTexts;

    /// <summary>
    /// Half the vertical band, e.g. (-850 - -900) / 2 = 25 with the default borders.
    /// </summary>
    private float islandDelta;
    private float deltaToMove;
    private int openingGiftIndex;
    private bool giftOpened;

    /// <summary>
    /// Each island's sine phase, which Update advances every frame.
    /// </summary>
    private float[] islandPositions = new float[4];
    private bool[] orientations = new bool[4];

    public float bottomIslandBorder = -900;
    public float topIslandBorder = -850;

    public GameObject tapTitle;
    public GameObject light;

    public GameObject tapCatcher;

    public GameObject claimButton;

    /// <summary>
    /// Accumulated angles for the pulse animations in Update.
    /// </summary>
    private float tapTitleScale;
    private float claimButtonScale;
    private float lightIntense;

    public GameObject congratulationsWindow;

    public SpriteRenderer fade;

    public GameObject moreGames;

    public GameObject mainMenu;

    public Animator camerasAnimator;

    void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        if (Game.instance.TutorialCompleted == 0)
        {
            DisableDailyRewards();

            yield break;
        }

        while (!dateChecked)
        {
            yield return null;
        }

        // The light is inactive once DisableDailyRewards has run, so there is nothing left to
        // show.
        if (!light.activeSelf)
        {
            yield break;
        }

        // -1 means no reward has been saved yet.
        int lastRewardDay = SPlayerPrefs.GetInt("last_reward_day", -1);
        int lastRewardMonth = SPlayerPrefs.GetInt("last_reward_month", -1);
        int lastRewardYear = SPlayerPrefs.GetInt("last_reward_year", -1);
        int lastRewardStage = SPlayerPrefs.GetInt("last_reward_stage", -1);

        bool nextDay = false;

        if (lastRewardDay != -1)
        {
            System.DateTime lastDateTime = new System.DateTime(lastRewardYear, lastRewardMonth, lastRewardDay);

            // Already claimed today, so the screen is removed without offering a gift.
            if (lastDateTime == new System.DateTime(currentDate.Year, currentDate.Month, currentDate.Day))
            {
                DisableDailyRewards();

                yield break;
            }

            // A claim dated exactly yesterday keeps the streak going.
            lastDateTime = lastDateTime.AddDays(1);

            if (lastDateTime == new System.DateTime(currentDate.Year, currentDate.Month, currentDate.Day))
            {
                nextDay = true;
            }
        }

        // A first run or any gap of more than a day restarts the streak at stage 0.
        if (!nextDay || lastRewardDay == -1)
        {
            openingGiftIndex = 0;
            nextDay = true;
        }
        else
        {
            // Wraps after the seventh stage, e.g. stage 6 yesterday gives (6 + 1) % 7 = 0 today.
            openingGiftIndex = (lastRewardStage + 1) % 7;
        }

        giftOpened = false;

        islandDelta = topIslandBorder - bottomIslandBorder;
        islandDelta /= 2;

        // Stages 0-3: every earlier gift is shown already opened with its reward image.
        if (openingGiftIndex < 4)
        {
            for (int i = 0; i < openingGiftIndex; i++)
            {
                giftObjects[i].GetComponent<Animator>().SetBool("AlreadyOpened", true);
                giftObjects[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rewardsImages[i];
            }

            giftObjects[openingGiftIndex].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rewardsImages[openingGiftIndex];
        }
        else
        {
            // Relabels the four islands as days 4-7 for the second half of the week.
            for (int i = 0; i < 4; i++)
            {
                islands[i].transform.GetChild(4).GetComponent<TextMesh>().text = (i + 4).ToString();
            }

            // e.g. stage 5: giftObjects[0] and [1] are shown opened with images 3 and 4, and
            // giftObjects[2] gets image 5.
            for (int i = 3; i < openingGiftIndex; i++)
            {
                giftObjects[i - 3].GetComponent<Animator>().SetBool("AlreadyOpened", true);
                giftObjects[i - 3].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rewardsImages[i];
            }

            giftObjects[openingGiftIndex - 3].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rewardsImages[openingGiftIndex];
        }

        camerasAnimator.SetTrigger("daily_rewards_start");

        for (int i = 0; i < islands.Length; ++i)
        {
            // Re-rolls the height until it is at least 10 units from the previous island; island 0
            // breaks out without that check.
            do
            {
                islands[i].transform.localPosition = new Vector3(islands[i].transform.localPosition.x, Random.Range(bottomIslandBorder, topIslandBorder), islands[i].transform.localPosition.z);

                if (i == 0)
                {
                    break;
                }
            }
            while (Mathf.Abs(islands[i].transform.localPosition.y - islands[i - 1].transform.localPosition.y) < 10);

            // Normalises y to -1..1: the bottom border gives -1, the middle gives 0 and the top
            // gives 1, e.g. y = -875 gives (25 - 25) / 25 = 0.
            islandPositions[i] = (islands[i].transform.localPosition.y - bottomIslandBorder - islandDelta) / islandDelta;

            if (Random.Range(0, 2) == 0)
            {
                orientations[i] = true;
            }
            else
            {
                orientations[i] = false;
            }
        } 
    }

    void Update()
    {
        for (int i = 0; i < islands.Length; ++i)
        {
            // The phase rises by 0.6 per second, and sin(phase·π/2) repeats every 4 phase units,
            // so one bob takes about 6.7 s. The value from Start is used directly as the phase,
            // e.g. 0.5 places the island at sin(π/4) ≈ 0.71 of the half-range above the middle.
            islandPositions[i] += Time.deltaTime / 2f * 1.2f;

            islands[i].transform.localPosition = new Vector3(islands[i].transform.localPosition.x, Mathf.Sin(islandPositions[i] * Mathf.PI / 2f) * islandDelta + bottomIslandBorder + islandDelta, islands[i].transform.localPosition.z);
        }

        if (!giftOpened)
        {
            tapTitleScale += Time.deltaTime * 1.4f;

            // Scale pulses between 0.9 and 1.1.
            tapTitle.transform.localScale = new Vector3(1 + Mathf.Sin(tapTitleScale) * 0.1f, 1 + Mathf.Sin(tapTitleScale) * 0.1f, 1);

            lightIntense += Time.deltaTime;

            // a lies in -0.3..0.3, so the light alpha ranges from 0.4 to 1.0 and the island glow
            // from 0.1 to 1.0.
            float a = Mathf.Sin(lightIntense) * 0.3f;

            light.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.7f + a);

            foreach (GameObject island in islands)
            {
                island.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.55f + a * 1.5f);
            }
        }
        else
        {
            claimButtonScale += Time.deltaTime * 3.5f;

            claimButton.transform.localScale = new Vector3(1.2f + Mathf.Sin(claimButtonScale) * 0.02f, 1.2f + Mathf.Sin(claimButtonScale) * 0.02f, 1);

            // Shrinks the prompt by 1.8 per second, snapping it to zero once it is smaller than
            // one frame's deltaTime.
            if (tapTitle.transform.localScale.x > 0)
            {
                if (tapTitle.transform.localScale.x < Time.deltaTime)
                {
                    tapTitle.transform.localScale = new Vector3(0, 0, 1);
                }
                else
                {
                    tapTitle.transform.localScale = new Vector3(tapTitle.transform.localScale.x - Time.deltaTime * 1.8f, tapTitle.transform.localScale.y - Time.deltaTime * 1.8f, 1);
                }
            }

            // Fades the light by 0.5 alpha per second, clamped at 0.
            if (light.GetComponent<SpriteRenderer>().color.a > 0)
            {
                float c = light.GetComponent<SpriteRenderer>().color.a - Time.deltaTime / 2;

                if (c < 0)
                {
                    c = 0;
                }

                light.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, c);
            }

            // Island 0's glow alpha stands for all islands, since they are set together.
            if (islands[0].transform.GetChild(1).GetComponent<SpriteRenderer>().color.a > 0)
            {
                float c = islands[0].transform.GetChild(1).GetComponent<SpriteRenderer>().color.a - Time.deltaTime / 2;

                if (c < 0)
                {
                    c = 0;
                }

                foreach (GameObject island in islands)
                {
                    island.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, c);
                }
            }
        }
    }

    public void OpenGift()
    {
        // Switches Update from the pulsing branch to the fading branch.
        giftOpened = true;

        // Uses the same stage-to-gift mapping as Start.
        if (openingGiftIndex >= 4)
        {
            giftObjects[openingGiftIndex - 3].GetComponent<Animator>().SetBool("Opened", true);
        }
        else
        {
            giftObjects[openingGiftIndex].GetComponent<Animator>().SetBool("Opened", true);
        }

        congratulationsWindow.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = rewardsImages[openingGiftIndex];
        congratulationsWindow.transform.GetChild(1).GetComponent<TextMesh>().text = "you recieved " + rewardsTexts[openingGiftIndex];
        // Hides the tap catcher so the gift cannot be opened a second time.
        tapCatcher.SetActive(false);
        claimButton.GetComponent<Animator>().SetBool("Opened", true);

        SoundManager.main.PlayEverydayGift();
    }

    public void Claim()
    {
        // The fade runs over the next frames, while the coins and the save below happen
        // immediately. Stages 0-6 give 3, 5, 7, 10, 15, 20 and 25 coins.
        StartCoroutine(MoveWorldFromRewards());

        if (openingGiftIndex == 0)
        {
            ShopManager.main.AddCoins(3);
        }
        else if (openingGiftIndex == 1)
        {
            ShopManager.main.AddCoins(5);
        }
        else if (openingGiftIndex == 2)
        {
            ShopManager.main.AddCoins(7);
        }
        else if (openingGiftIndex == 3)
        {
            ShopManager.main.AddCoins(10);
        }
        else if (openingGiftIndex == 4)
        {
            ShopManager.main.AddCoins(15);
        }
        else if (openingGiftIndex == 5)
        {
            ShopManager.main.AddCoins(20);
        }
        else if (openingGiftIndex == 6)
        {
            ShopManager.main.AddCoins(25);
        }

        // Saving today's date makes Start disable the screen on any later launch the same day.
        SPlayerPrefs.SetInt("last_reward_day", currentDate.Day);
        SPlayerPrefs.SetInt("last_reward_month", currentDate.Month);
        SPlayerPrefs.SetInt("last_reward_year", currentDate.Year);
        SPlayerPrefs.SetInt("last_reward_stage", openingGiftIndex);
        SPlayerPrefs.Save();
    }

    private IEnumerator MoveWorldFromRewards()
    {
        // Fades to black at 2.4 alpha per second, about 0.42 s, clamping at 1.
        while (fade.color.a < 1)
        {
            if (fade.color.a + Time.deltaTime * 2.4f < 1)
            {
                fade.color = new Color(0, 0, 0, fade.color.a + Time.deltaTime * 2.4f);
            }
            else
            {
                fade.color = new Color(0, 0, 0, 1);
            }

            yield return null;
        }

        // The scene is switched while the screen is fully black.
        camerasAnimator.SetTrigger("daily_rewards_end");

        mainMenu.SetActive(true);
        congratulationsWindow.SetActive(true);

        // Waits one frame before fading back in.
        yield return null;

        while (fade.color.a > 0)
        {
            if (fade.color.a - Time.deltaTime * 2.4f > 0)
            {
                fade.color = new Color(0, 0, 0, fade.color.a - Time.deltaTime * 2.4f);
            }
            else
            {
                fade.color = new Color(0, 0, 0, 0);
            }

            yield return null;
        }
    }

    public void Share()
    {
        PluginsManager.instant.ShareWP8("I recieved " + rewardsTexts[openingGiftIndex]);
    }

    public void CloseCongWindow()
    {
        congratulationsWindow.SetActive(false);

        // Counts closes of this window; the full-version prompt appears on the first close and on
        // the eleventh.
        int day = SPlayerPrefs.GetInt("launch_count_coming_soon", 0);

        if (day == 0 || day == 10)
        {
            UIManager.instant.ShowBuyFullVersion();
        }

        SPlayerPrefs.SetInt("launch_count_coming_soon", day + 1);

        DisableDailyRewards();
    }

    /// <summary>
    /// Also reached from Start when the tutorial is unfinished or today's gift is already claimed.
    /// Setting dateChecked releases any Start still waiting.
    /// </summary>
    public void DisableDailyRewards()
    {
        moreGames.SetActive(true);

        mainMenu.SetActive(true);

        light.SetActive(false);

        dateChecked = true;

        Destroy(gameObject);
    }
}
