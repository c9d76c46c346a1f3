/*
 * Flies a boost icon in a straight line toward a point fixed on screen, fades it out near the end
 * and destroys it. The object's name decides the rest: a name containing Start or End hides
 * BonusesUI slot 0 or 1 in Start and shows it again on arrival. A name containing Shield aims at
 * 80% of the screen height and, on arrival, sets Logic.sigmundDefence and shows slot 2; other
 * names aim at 110%, above the top edge.
 */
using UnityEngine;

public class FlyingBoost : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public bool startTransp;

    void Start()
    {
        if (gameObject.name.Contains("Start"))
        {
            BonusesUI.instance.showBonuse[0] = false;
        }
        else if (gameObject.name.Contains("End"))
        {
            BonusesUI.instance.showBonuse[1] = false;
        }

        startPosition = transform.position;

        if (gameObject.name.Contains("Shield"))
        {
			endPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.22f, Screen.height * 0.8f, 0));
		}
		else
		{
			endPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.22f, Screen.height * 1.1f, 0));
        }
        endPosition.z = startPosition.z;

        if (startTransp)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
    }

    void Update()
    {
        // Moves 300 units per second toward the target.
        transform.position += (endPosition - transform.position).normalized * Time.deltaTime * 300;

        // Progress along the path: 0 at the start, 1 at the target.
        float v = 1.0f - (transform.position - endPosition).magnitude / (startPosition - endPosition).magnitude;

        // Both ends of the Lerp are equal, so the scale stays at 100.
        transform.localScale = Vector3.Lerp(Vector3.one * 100, Vector3.one * 100, v);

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
           
            // Alpha falls from 1.0 at v = 0.7 to 0 at v = 0.95, where the slot updates run and the
            // object is destroyed.
            float a = (1.0f - v - 0.05f) * 4;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);

            if(a <= 0)
            {
                if (gameObject.name.Contains("Start"))
                {
                    BonusesUI.instance.showBonuse[0] = true;
                }
                else if(gameObject.name.Contains("End"))
                {
                    BonusesUI.instance.showBonuse[1] = true;
                }
				else if(gameObject.name.Contains("Shield"))
				{
					Logic.sigmundDefence = true;
					BonusesUI.instance.showBonuse[2] = true;
				}

                Destroy(gameObject);
            }
        }
    }
}
