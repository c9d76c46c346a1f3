/*
 * Drives a portal that scrolls toward the player and, on contact, moves play to the next location
 * behind a screen fade. Start picks the sprites and particle texture from UIManager's
 * teleportType. Update pins the portal's height to the character's lane and scrolls it left with
 * the current speed unless the buy-full-version window is up. It also grows TeleportLabel's final
 * line as the portal nears and destroys the portal past x = -2000. Fade blacks out the screen, may
 * stop for the full-version offer, advances the location, resets the label, containers and speed,
 * and then fades back.
 */
using UnityEngine;
using System.Collections;

public class Teleport : MonoBehaviour
{
    public SpriteRenderer sprite1;
    public SpriteRenderer sprite2;
    public ParticleSystem particles;

    public Sprite[] sprites1;
    public Sprite[] sprites2;
    public Texture[] particleTextures;

    SpriteRenderer fade;

    void Start()
    {
        fade = UIManager.instant.teleportFade.GetComponent<SpriteRenderer>();

        sprite1.sprite = sprites1[UIManager.instant.teleportType];
        sprite2.sprite = sprites2[UIManager.instant.teleportType];
        particles.renderer.material.mainTexture = particleTextures[UIManager.instant.teleportType];
    }

    void Update()
    {
        if (Game.instance.position == Game.CharacterPosition.UP)
            transform.localPosition = new Vector3(transform.localPosition.x, 430.0f, transform.localPosition.z);
        else
            transform.localPosition = new Vector3(transform.localPosition.x, 130.0f, transform.localPosition.z);

        if ( !UIManager.instant.buyFullVersion.activeSelf )
            transform.position -= Vector3.right * Time.deltaTime * Logic.main._currentSpeed * 5f;
    
        if ( TeleportLabel.instance.teleportSpawned ){
            // The distance is normalised against 5350 and scaled to at most 4.76. For example, a
            // portal 2675 units ahead of the character gives (5350 - 2675) / 5350 = 0.5, which is
            // an x scale of 2.38.
            float dist = 5350 - ( transform.position.x - Game.instance.character.transform.position.x ); 
            dist /= 5350;
            dist = Mathf.Clamp( dist, 0.0f, 1.0f );
            dist *= 4.76f;
            TeleportLabel.instance.finalLine.transform.localScale = new Vector3( dist, 2, 1 );
        }
    
        if (transform.position.x < -2000)
            Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Character")
        {
            // The collider is disabled so that one contact starts only one Fade.
            collider2D.enabled = false;

            StartCoroutine(Fade());
        }
    }

    public IEnumerator Fade()
    {
        fade.gameObject.SetActive(true);
        
        SoundManager.main.PlayPortal();
        
        fade.color = new Color(0, 0, 0, 0);

        // Alpha rises by 4 per second and is clamped to exactly 1, so the loop ends after about a
        // quarter second.
        while (fade.color.a != 1.0f)
        {
            float alpha = fade.color.a;
            alpha += Time.deltaTime * 4;
            if (alpha > 1.0f)
                alpha = 1.0f;
            fade.color = new Color(0, 0, 0, alpha);
            yield return null;
        }

        // Only in the free build without the full version, and only when leaving the cave, does
        // the game pause and offer the full version. The loop below then waits until that window
        // closes.
        if (!ShopManager.IsPaidAppVersion && !ShopManager.main.fullVersionBought
            && LocationsController.instance.currentLocation == LocationsController.LocationType.CAVE)
        {
            Game.instance.Pause();
            UIManager.instant.ShowBuyFullVersion();
        }

        while (UIManager.instant.buyFullVersion.activeSelf)
            yield return null;

        LocationsController.LocationType nextLocation = LocationsController.LocationType.FOREST;

        // The cemetery wraps back to the forest, and every other location steps to the next enum
        // value.
        if (LocationsController.instance.currentLocation == LocationsController.LocationType.CEMETERY)
        {
        	nextLocation = LocationsController.LocationType.FOREST;
        }
        else
            nextLocation = (LocationsController.LocationType)((int)LocationsController.instance.currentLocation + 1);

        LocationsController.instance.SetLocation(nextLocation);
        
        #region Analitycs
        AnalyticsTracker.Instance.LocationReached( nextLocation );
        #endregion

        TeleportLabel.instance.teleportSpawned = false;
        TeleportLabel.instance.NextLocation();

        PlayDirector.main.CleanContainersForTeleport();

        Logic.main._currentSpeed = 100f;
        transform.localEulerAngles = new Vector3(0, 0, 180);

        while (fade.color.a != 0.0f)
        {
            float alpha = fade.color.a;
            alpha -= Time.deltaTime * 4;
            if (alpha < 0.0f)
                alpha = 0.0f;
            // Fading out also shifts the colour from black toward white as alpha drops.
            fade.color = new Color(1.0f - alpha, 1.0f - alpha, 1.0f - alpha, alpha);
            yield return null;
        }
       
        fade.gameObject.SetActive(false);
    }
}
