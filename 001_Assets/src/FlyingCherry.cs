/*
 * Flies a cherry sprite toward the bottom edge near the right side of the screen, shrinks and
 * fades it, then destroys it. startTransp selects a faster variant that fades in: 1000 instead of
 * 700 units per second, scale from 0.5 to 0.6 instead of 1 to 0.6, and alpha rising over the first
 * quarter of the path.
 */
using UnityEngine;

public class FlyingCherry : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public bool startTransp;

    void Start()
    {
        startPosition = transform.position;
        endPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.96f, Screen.height * 0, 0));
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
            transform.position += (endPosition - transform.position).normalized * Time.deltaTime * 700;
        }
        else
        {
            transform.position += (endPosition - transform.position).normalized * Time.deltaTime * 1000;
        }

        // Progress from 0 at the start to 1 at the target drives the scale and the fades.
        float v = 1.0f - (transform.position - endPosition).magnitude / (startPosition - endPosition).magnitude;

        if (!startTransp)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.6f, v);
        }
        else
        {
            transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one * 0.6f, v);
        }

        if (startTransp)
        {
            if (v < 0.25f)
            {
                float a = v * 4;
                GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);
            }
        }

        if (v > 0.7f)
        {
            // Alpha falls linearly from 1.0 at v = 0.7 to 0 at v = 0.95, where the object is
            // destroyed.
            float a = (1.0f - v - 0.05f) * 4;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);

            if (a <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
