/*
 * Runs a one-time animated splash. After a delay sprite2 fades in and sprite1 is hidden, then
 * sprite2 scales up and fades out, after which the splash deactivates itself and shows the UI and,
 * if enabled, the loader. Each stage reschedules itself with Invoke every 0.01 seconds until it
 * reaches its threshold, then invokes the next stage after its configured delay. FadeUp waits on
 * canContinue, which GetTime sets after handing today's date to DailyRewards. The static showed
 * flag makes later loads skip the splash.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour
{
    public SpriteRenderer sprite1;
    public SpriteRenderer sprite2;
    public GameObject UI;
    public GameObject loader;
    Vector3 scale;
    /// <summary>
    /// Because the flag is static, it keeps its value across scene loads, and every later Awake
    /// hides the splash at once.
    /// </summary>
    static bool showed = false;
    public bool canContinue = false;

    public GameObject dailyRewards;
    public GameObject mainMenu;
    public GameObject light;
    public GameObject moreGames;

    public float fadeSpeed = 0.01f;
    public float scaledMaxSize = 0.01f;
    public float scaleSpeed = 0.01f;
    public float delayBeforeFadeUp = 0.5f;
    public float delayBeforeScaleUp = 0.5f;
    public float delayBeforeFadeDown = 0.5f;

    public bool enableLoader = true;

    public static SplashScreen instance = null;

    private void FadeUp()
    {
        if (canContinue)
        {
            // With fadeSpeed 0.01, alpha reaches 1 after about 100 steps spaced at least 0.01
            // seconds apart.
            if (sprite2.color.a < 1.0f)
            {
                sprite2.color = new Color(1, 1, 1, sprite2.color.a + fadeSpeed);
            }
            if (sprite2.color.a < 1.0f)
            {
                Invoke("FadeUp", 0.01f);
            }
            else
            {
                sprite1.gameObject.SetActive(false);
                Invoke("ScaleUp", delayBeforeScaleUp);
            }
        }
        else
        {
            // Keeps polling without changing alpha until GetTime has set canContinue.
            Invoke("FadeUp", 0.01f);
        }
    }

    private void FadeDown()
    {
        if (sprite2.color.a > 0f)
        {
            sprite2.color = new Color(1, 1, 1, sprite2.color.a - fadeSpeed);
        }
        if (sprite2.color.a > 0)
        {
            Invoke("FadeDown", 0.01f);
        }
        else
        {
            gameObject.SetActive(false);
            if (UI)
            {
                UI.SetActive(true);
            }
            if (loader && enableLoader)
            {
                loader.SetActive(true);
            }
        }
    }

    private void ScaleUp()
    {
        if (sprite2.transform.localScale.x < scaledMaxSize)
        {
            // The sprite grows from the cached scale, which is refreshed right after, so each step
            // adds scaleSpeed to both axes.
            sprite2.gameObject.transform.localScale = new Vector3(scale.x + scaleSpeed,
                scale.y + scaleSpeed, 1);
            scale = sprite2.gameObject.transform.localScale;
        }
        if (sprite2.transform.localScale.x < scaledMaxSize)
        {
            Invoke("ScaleUp", 0.01f);
        }
        else
        {
            Invoke("FadeDown", delayBeforeFadeDown);
        }
    }

    void Awake()
    {
        instance = this;
        if (showed)
        {
            gameObject.SetActive(false);
            canContinue = true;
        }
        Debug.Log("Splash screen awake");
    }

    void Start()
    {
        if (!showed)
        {
            showed = true;
        }else
        {
            return;
        }

        // Sprite2 starts fully transparent, and its starting scale is cached for ScaleUp.
        sprite2.color = new Color(1, 1, 1, 0);
        scale = sprite2.transform.localScale;
        if (UI)
        {
          UI.SetActive(false);
        }
        Invoke("FadeUp", delayBeforeFadeUp);
        StartCoroutine(GetTime());
    }

    /// <summary>
    /// Gives DailyRewards today's date and marks it checked, then unblocks FadeUp.
    /// </summary>
    private IEnumerator GetTime()
    {
      
      DailyRewards.currentDate = System.DateTime.Today;
      
      DailyRewards.dateChecked = true;
      canContinue = true;
      yield break;
    }
}
