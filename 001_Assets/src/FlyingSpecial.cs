/*
 * Moves a special-item sprite at constant speed toward the bottom-right corner of the screen,
 * shrinking it and fading it out near the end. Start records the endpoints, and each Update
 * derives progress from the remaining distance, then sets scale and alpha from it.
 */
using UnityEngine;

public class FlyingSpecial : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;

    public bool startTransp = false;

    void Start()
    {
        startPosition = transform.position;
        // The target is 96% across the screen at its bottom edge; z is matched to the start so
        // movement stays in one plane.
        endPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.96f, Screen.height * 0.0f));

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
            // Alpha falls from 1 at progress 0.7 to 0 at 0.95, e.g. 0.8 gives 0.6; the object is
            // destroyed once it reaches 0.
            float alpha = (1f - flyingCompleteFactor - 0.05f) * 4; // 1-0

            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);

            if (alpha <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
