/*
 * Animates coin sprites flying toward a point near the top-left of the screen, and separately
 * tweens reward coins along a curve before crediting them. A FlyingCoin instance records its start
 * and target in Start. Each Update then moves it, derives a progress fraction, and scales and
 * fades it, destroying itself near the end after calling OnFlyEnd. TakeCoinReward instead drives a
 * spawned prefab from a coroutine for one second, then adds the amount to the money, coin and
 * achievement counters.
 */
using System;
using System.Collections;
using UnityEngine;

public class FlyingCoin : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;

    /// <summary>
    /// When true the coin starts invisible, fades in over the first quarter of the flight, moves
    /// faster and grows from half scale.
    /// </summary>
    public bool startTransp = false;

    public Action OnFlyEnd;

    void Start()
    {
        startPosition = transform.position;
        // The target is 4% from the left and 95% up the screen; copying the start z keeps the
        // movement in the sprite's plane.
        endPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.04f, Screen.height * 0.95f));
        endPosition.z = startPosition.z;

        if (startTransp)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
    }

    void Update()
    {
        if (!startTransp)
        {
            transform.position += (endPosition - transform.position).normalized * Time.deltaTime * 700f;
        }
        else
        {
            transform.position += (endPosition - transform.position).normalized * Time.deltaTime * 1000f;
        }

        // Progress runs from 0 at the start to 1 at the target by remaining distance, e.g. 25
        // units left of 100 gives 0.75.
        float flyingCompleteFactor = 1f - ((transform.position - endPosition).magnitude / (startPosition - endPosition).magnitude);

        if (!startTransp)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.6f, flyingCompleteFactor);
        }
        else
        {
            transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one * 0.6f, flyingCompleteFactor);
        }

        if (startTransp && flyingCompleteFactor < 0.25f)
        {
            float alpha = flyingCompleteFactor * 4;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
        }

        if (flyingCompleteFactor > 0.7f)
        {
            // Fades from 1 at progress 0.7 to 0 at 0.95, e.g. 0.8 gives (1-0.8-0.05)*4 = 0.6, so
            // the coin is removed once progress reaches 0.95.
            float alpha = (1f - flyingCompleteFactor - 0.05f) * 4; // 1-0

            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);

            if (alpha <= 0)
            {
                if (OnFlyEnd != null)
                    try { OnFlyEnd(); } catch { }

                Destroy(gameObject);
            }
        }
    }

    public static void TakeCoinReward(int coinRewardAmount, Transform fromPoint, Transform toPoint, Transform flyingCoinPrefab, AnimationCurve alphaCurve, AnimationCurve scaleCurve, Vector3 bezierStart, Vector3 bezierEnd, float delay = 0.0f, bool playSound = true)
    {
        if (playSound)
            SoundManager.main.PlayBuyCoins();

        var spawnPosition = fromPoint.position;
        spawnPosition.z -= 4f;
        // Hosted on GlobalCoroutiner.Instance because this static method has no component of its
        // own to run the coroutine.
        GlobalCoroutiner.Instance.StartCoroutine(TweenFlyingCoin(spawnPosition, coinRewardAmount, flyingCoinPrefab, toPoint.position, alphaCurve, scaleCurve, bezierStart, bezierEnd, delay));
    }

    private static IEnumerator TweenFlyingCoin(Vector3 spawnPosition, int coinRewardAmount, Transform flyingCoinPrefab, Vector3 targetPosition, AnimationCurve alphaCurve, AnimationCurve scaleCurve, Vector3 bezierStart, Vector3 bezierEnd, float delay)
    {
        yield return new WaitForSeconds(delay);

        var coin = (Transform)GameObject.Instantiate(flyingCoinPrefab, spawnPosition, Quaternion.identity);
        float time = 0.0f;
        float flyTime = 1f;

        var startPosition = coin.position;
        var startScale = coin.localScale;
        var coinSprite = coin.GetComponent<SpriteRenderer>();

        while (time <= flyTime)
        {
            time += Time.deltaTime;
            float t = time / flyTime;
            // Clamping makes the last frame evaluate the path and curves at exactly t = 1 before
            // the loop exits.
            if (t > 1.0f) t = 1.0f;

            coin.position = BezierTool.CalculateBezier(startPosition, startPosition + bezierStart, targetPosition + bezierEnd, targetPosition, t);

            if (coinSprite != null && alphaCurve != null)
            {
                var color = coinSprite.color;
                color.a = alphaCurve.Evaluate(t);
                coinSprite.color = color;
            }

            if (scaleCurve != null)
            {
                coin.localScale = startScale * scaleCurve.Evaluate(t);
            }

            yield return null;
        }

        GameObject.Destroy(coin.gameObject);

        // The reward is credited only after the flight finishes and the coin is destroyed.
        Logic.main._money += coinRewardAmount;
        Logic.main.coinsCount += coinRewardAmount;
        Game.instance.guiController.setMoney(Logic.main._money);
        if (Achivments.main)
        {
            Achivments.main.coins += coinRewardAmount;
        }
    }
}
