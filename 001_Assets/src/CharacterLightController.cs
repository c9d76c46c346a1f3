using UnityEngine;
using System.Collections;

/// <summary>
/// The lamp around the hero: the light mask grows with the battery level, from its smallest size
/// at MIN_LEVEL and below to its largest at FULL_LEVEL and above. Battery pickups raise the level
/// through FadeUpOnBonus; while that runs, lightUpdate is true and Logic does not drain it.
/// </summary>
public class CharacterLightController : MonoBehaviour
{
    public static CharacterLightController instance;

    public static float SCALE_X_MAX = 3f;
    public static float SCALE_X_MIN = 1f;
    public static float SCALE_Y_MAX = 3f;
    public static float SCALE_Y_MIN = 1f;
    public static float MIN_LEVEL = 10f;
    public static float FULL_LEVEL = 90f;

    public Transform lightMask;
    /// <summary>
    /// Battery units per second while a pickup fills the lamp.
    /// </summary>
    public float fadeUpSpeed = 100f;

    public bool lightUpdate = false;

    void Awake()
    {
        instance = this;
    }

    public void start()
    {
        StopAllCoroutines();
        lightUpdate = false;
    }

    public void stop()
    {
        StopAllCoroutines();
        lightUpdate = false;
    }

    public void setLightLevel(float level)
    {
        float t = (level - MIN_LEVEL) / (FULL_LEVEL - MIN_LEVEL);
        lightMask.localScale = new Vector3(Mathf.Lerp(SCALE_X_MIN, SCALE_X_MAX, t), Mathf.Lerp(SCALE_Y_MIN, SCALE_Y_MAX, t), 1);
    }

    public void FadeUpOnBonus(int targetLevel)
    {
        StopAllCoroutines();
        StartCoroutine(FadeUp(targetLevel));
    }

    IEnumerator FadeUp(float targetLevel)
    {
        lightUpdate = true;
        while (Logic.main.batteryLevel < targetLevel)
        {
            Logic.main.batteryLevel = Mathf.Min(targetLevel, Logic.main.batteryLevel + fadeUpSpeed * Time.deltaTime);
            yield return null;
        }
        lightUpdate = false;
    }
}
