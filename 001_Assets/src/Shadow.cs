/*
 * Shows the child sprites at alpha 0.3 while Logic.hasDefence holds. When defence ends they blink
 * and then stay hidden. While shown, each frame a raycast finds the Ground-tagged collider at the
 * object's x. The object is then kept 83 units from the hit, above or below depending on whether
 * the parent's y scale is 1.
 */
using UnityEngine;
using System.Collections;

public class Shadow : MonoBehaviour {
	int lastState;
	int currentState;
	float alpha = 0.3f;
    public SpriteRenderer[] sprites;

	/// <summary>
	/// lastState -1 marks the first frame, so an initial undefended state hides the sprites without
	/// blinking.
	/// </summary>
	void Start () 
    {
        sprites = GetComponentsInChildren<SpriteRenderer>();
		currentState = 0;
		lastState = -1;
	}
	
	void Update () 
    {
        if (Logic.hasDefence)
        {
            currentState = 1;
        }
        else
        {
            currentState = 0;
        }
	
		if (currentState != lastState)
		{
			if (currentState == 0)
			{
				if (lastState != -1)
				{
					// Started by name so StopCoroutine("Disappear") can cancel it if defence
					// returns. With 8, odd counts hide and even counts show, 0.05 s apart, so the
					// sprites end hidden after 0.4 s.
					StartCoroutine("Disappear", 8);
				}
				else
				{
                    for (int i = 0; i < sprites.Length; ++i)
						sprites[i].renderer.material.color = new Color(1f, 1f, 1f, 0f);
				}
			}
			else
			{
				StopCoroutine("Disappear");
                for (int i = 0; i < sprites.Length; ++i)
				    sprites[i].renderer.material.color = new Color(1f, 1f, 1f, alpha);
			}
		}

		lastState = currentState;

        if (currentState == 1)
        {
            // A parent y scale of 1 casts up from y -1000 and places the shadow 83 below the hit;
            // any other scale casts down from 1000 and places it 83 above.
            if (transform.parent.localScale.y == 1)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, -1000), Vector2.up);

                foreach (RaycastHit2D hit in hits)
                {
                    GameObject obj = hit.collider.gameObject;
                    if (obj.tag == "Ground")
                    {
                        transform.position = new Vector3(transform.position.x, hit.point.y - 83, transform.position.z);
                        break;
                    }
                }
            }
            else
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(transform.position.x, 1000), -Vector2.up);

                foreach (RaycastHit2D hit in hits)
                {
                    GameObject obj = hit.collider.gameObject;
                    if (obj.tag == "Ground")
                    {
                        transform.position = new Vector3(transform.position.x, hit.point.y + 83, transform.position.z);
                        break;
                    }
                }
            }
        }
	}

	IEnumerator Disappear(int blinkCount)
    {
		while (blinkCount != 0)
		{
			if (blinkCount % 2  == 1)
			{
                for (int i = 0; i < sprites.Length; ++i)
                {
                    sprites[i].renderer.material.color = new Color(1f, 1f, 1f, 0f);
                }
			}
			else
			{
                for (int i = 0; i < sprites.Length; ++i)
				    sprites[i].renderer.material.color = new Color(1f, 1f, 1f, alpha);
			}

			--blinkCount;
			yield return new WaitForSeconds(0.05f);
		}
	}
}
