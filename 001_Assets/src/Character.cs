/*
 * Drives the player character's visuals and its death fall. Start registers every child Animator
 * with the shared animation controller and makes all listed sprites opaque. While Logic.main
 * reports invulnerability, Update makes the sprites blink, and afterwards fades them back to full
 * alpha. chengeRunAnimationSpeed scales the run animators, with hands at half rate. ThrowCharacter
 * removes the collider, lets gravity pull the character off-screen and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class Character : MonoBehaviour
{
    public Animator animator;
    public CharacterLightController lightController;
    public SpriteRenderer speedDefence;

    /// <summary>
    /// sprites[0] must exist: its alpha is the master value for the blink, and the other sprites
    /// are set from it.
    /// </summary>
    public SpriteRenderer[] sprites;
    /// <summary>
    /// True while the blink is fading down, false while fading back up.
    /// </summary>
    private bool invulnerableAnimationDirection;
    float handScale = 0.5f;

    void Awake()
    {
        lightController = GetComponent<CharacterLightController>();
    }

    void Start()
    {
        foreach(Animator a in GetComponentsInChildren<Animator>())
        {
            Game.instance.animationController.Register(a);
        }

        foreach(SpriteRenderer s in sprites)
        {
            s.color = new Color(1, 1, 1, 1);
        }

        invulnerableAnimationDirection = true;

        chengeRunAnimationSpeed(0);
    }

    void Update()
    {
        if(Logic.main.isInvulnerable)
        {
            // Alpha moves 2 per second between 0.5 and 1, so each half of the blink takes 0.25 s.
            float curColor = sprites[0].color.a;

            if(invulnerableAnimationDirection)
            {
                curColor -= Time.deltaTime * 2;

                if(curColor < 0.5f)
                {
                    curColor = 0.5f;
                    invulnerableAnimationDirection = false;
                }
            }
            else
            {
                curColor += Time.deltaTime * 2;

                if(curColor > 1)
                {
                    curColor = 1;
                    invulnerableAnimationDirection = true;
                }
            }

            foreach(SpriteRenderer s in sprites)
            if(ShopManager.main.choosenSkin == 2 && s.gameObject.name.Contains("Hand"))
                    s.color = new Color(1, 1, 1, 1 - (1 - curColor) * 1.8f);
            else
                s.color = new Color(1, 1, 1, curColor);
        }
        else if(sprites[0].color.a < 1)
        {
            foreach(SpriteRenderer s in sprites)
            {
                float curColor = s.color.a;
                curColor += Time.deltaTime * 2;

                if(curColor > 1)
                {
                    curColor = 1;
                    // Resetting direction makes the next invulnerable period start by fading down.
                    invulnerableAnimationDirection = true;
                }

                s.color = new Color(1, 1, 1, curColor);
            }
        }
    }

    public void chengeRunAnimationSpeed(float speed)
    {
        // Unity's equality treats a destroyed object as null, so calls after the character was
        // destroyed do nothing.
        if(this == null)
            return;

        foreach(Animator a in GetComponentsInChildren<Animator>())
        {
            CharacterOutfit co = a.GetComponent<CharacterOutfit>();
            // Outfit animators keep their own speed.
            if(co != null)
                continue;
            if(isOneOf(a.name, "back hand", "front hand"))
                a.speed = speed * 4 * handScale;
            else
                a.speed = speed * 4;
        }
    }

    /// <summary>
    /// Exact, case-sensitive match against each candidate.
    /// </summary>
    private bool isOneOf(string origin, params string[] check)
    {
        foreach(string s in check)
        {
            if(origin.Equals(s))
                return true;
        }
        return false;
    }

    public void ThrowCharacter()
    {
        StartCoroutine(ThrowCharacterCoroutine());
    }

    IEnumerator ThrowCharacterCoroutine()
    {
        // The collider is removed first so the falling body triggers no further contacts.
        Destroy(GetComponent<Collider2D>());
        // This sets the global 2D gravity for every body in the scene, not just this character.
        Physics2D.gravity = new Vector2(0, -Logic.GRAVITY);

        if(Game.instance.position == Game.CharacterPosition.UP)
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 500);

        // Polls once per frame until the character falls below y = -300, then removes it.
        while(transform.position.y > -300)
            yield return null;

        Destroy(gameObject);
    }
}
