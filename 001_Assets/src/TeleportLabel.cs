/*
 * Draws a progress label of diamond segments that leads to a portal icon, and spawns the teleport
 * prefab once every segment is filled. Reset and NextLocation rebuild the segments through
 * CreateSegments, starting with one segment and adding one per location up to four. NextSegment
 * animates the current segment's line and diamond, advances currentSegment and fades the label in,
 * leaving it visible once the last segment completes. Teleport shares teleportSpawned and
 * finalLine, growing the line and clearing the flag when the portal is used. The first-portal flag
 * is persisted in prefs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class TeleportLabel : MonoBehaviour
{
    private const string PREFS_FIRST_PORTAL_DONE = "frstPortalDone";

    public int segmentsCount;
    public int currentSegment;
    public GameObject segment;
    GameObject[] coloredLines;
    public GameObject finalLine;
    List<GameObject> segments;
    public SpriteRenderer[] uncoloredLines;
    public SpriteRenderer[] uncoloredDiamonds;
    public SpriteRenderer[] coloredDiamonds;
    public SpriteRenderer[] firstSegment;

    public GameObject teleport;

    public SpriteRenderer numberSpriteRenderer;
    public Sprite[] numberSprites;
    public Sprite[] teleportSprites;

    public GameObject teleportPrefab;

    public bool teleportSpawned;

    public static TeleportLabel instance = null;

    private static bool isFirstPortalDone = false;
    /// <summary>
    /// The setter writes and saves prefs only when the value actually changes.
    /// </summary>
    public static bool IsFirstPortalDone
    {
        get
        {
            return isFirstPortalDone;
        }
        private set
        {
            if (isFirstPortalDone != value)
            {
                isFirstPortalDone = value;
                SPlayerPrefs.SetInt(PREFS_FIRST_PORTAL_DONE, isFirstPortalDone ? 1 : 0);
                SPlayerPrefs.Save();
            }
        }
    }

    void Awake()
    {
        instance = this;
        // Any nonzero stored value counts as done, and a missing key reads as 0.
        isFirstPortalDone = SPlayerPrefs.GetInt(PREFS_FIRST_PORTAL_DONE, 0) == 0 ? false : true;
    }

    // Use this for initialization
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Reset()
    {
        teleportSpawned = false;
        segmentsCount = 1;
        CreateSegments();
    }

    public void NextLocation()
    {
        // Capped at 4, so the fourth location and every later one keep four segments.
        if (segmentsCount != 4)
            segmentsCount++;
        CreateSegments();
    }

    public void NextSegment()
    {
        StartCoroutine(NextSegmentAnimation());
        StartCoroutine(FadeLabel());
    }

    IEnumerator NextSegmentAnimation()
    {
        // The coloured line grows by 3.5 units per second up to 2.5, which takes about 0.7
        // seconds, and is then snapped to exactly 2.5.
        while (coloredLines[currentSegment].transform.localScale.x < 2.5f)
        {
            coloredLines[currentSegment].transform.localScale = new Vector3(coloredLines[currentSegment].transform.localScale.x + Time.deltaTime * 3.5f, 1, 1);
            yield return null;
        }

        coloredLines[currentSegment].transform.localScale = new Vector3(2.5f, 1, 1);

        // The diamond's alpha then rises by 3 per second until it is opaque, and is snapped to
        // white.
        while (coloredDiamonds[currentSegment].color.a < 1.0f)
        {
            coloredDiamonds[currentSegment].color = new Color(1.0f, 1.0f, 1.0f, coloredDiamonds[currentSegment].color.a + Time.deltaTime * 3.0f);
            yield return null;
        }

        coloredDiamonds[currentSegment].color = Color.white;

        currentSegment++;

        // When the last segment fills, the portal prefab is spawned at x 5000 and flagged as
        // spawned.
        if (currentSegment == segmentsCount)
        {
            var teleport = Instantiate(teleportPrefab) as GameObject;
            teleport.transform.localPosition = new Vector3(5000f, 0, -5f);
            teleportSpawned = true;

            if (IsFirstPortalDone == false)
            {
                IsFirstPortalDone = true;
            }
        }
    }

    IEnumerator FadeLabel()
    {
        float alpha = 0;

        while (alpha < 1)
        {
            alpha += Time.deltaTime * 2.0f;
            if (alpha > 1.0f)
                alpha = 1.0f;
            SetLabelColor(alpha);
            yield return null;
        }

        yield return new WaitForSeconds(2f);

        // After the last segment the label stays fully visible instead of fading out.
        if (currentSegment == segmentsCount)
            yield break;

        while (alpha > 0)
        {
            alpha -= Time.deltaTime * 2.0f;
            if (alpha < 0.0f)
                alpha = 0.0f;
            SetLabelColor(alpha);
            yield return null;
        }
    }

    void SetLabelColor(float alpha)
    {
        foreach (SpriteRenderer sr in uncoloredLines)
        {
            sr.color = new Color(1, 1, 1, alpha);
        }

        foreach (SpriteRenderer sr in uncoloredDiamonds)
        {
            sr.color = new Color(1, 1, 1, alpha);
        }

        foreach (SpriteRenderer sr in firstSegment)
        {
            sr.color = new Color(1, 1, 1, alpha);
        }

        // Only segments that are already filled get their coloured parts faded, and unfilled ones
        // keep their own colour.
        for (var i = 0; i < currentSegment; i++)
        {
            coloredLines[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha);
            coloredDiamonds[i].color = new Color(1, 1, 1, alpha);
        }
    }

    void CreateSegments()
    {
        currentSegment = 0;

        if ( segments == null )
            segments = new List<GameObject>();
        // Old segment objects are destroyed and the list is cleared before the arrays are rebuilt
        // at the new size.
        for (var i = 0; i < segments.Count; i++)
            Destroy(segments[i]);
        segments.Clear();

        uncoloredLines = new SpriteRenderer[segmentsCount];
        coloredLines = new GameObject[segmentsCount];
        uncoloredDiamonds = new SpriteRenderer[segmentsCount];
        coloredDiamonds = new SpriteRenderer[segmentsCount];

        for (var i = 0; i < segmentsCount; i++)
        {
            var go = Instantiate(segment) as GameObject;
            segments.Add(go);
            go.transform.parent = transform;
            // Segments sit 153 units apart starting at 153, so with three segments their x
            // positions are 153, 306 and 459.
            go.transform.localPosition = new Vector3(153 * (i + 1), 0, 0);

            // Reads the segment prefab's children by index. Child 0 is the uncoloured line, child
            // 1 the coloured line, child 2 the coloured diamond, and the root sprite is the
            // uncoloured diamond.
            uncoloredLines[i] = go.transform.GetChild(0).GetComponent<SpriteRenderer>();
            coloredLines[i] = go.transform.GetChild(1).gameObject;
            coloredDiamonds[i] = go.transform.GetChild(2).GetComponent<SpriteRenderer>();
            uncoloredDiamonds[i] = go.GetComponent<SpriteRenderer>();
        }

        // numberSprites is indexed by segmentsCount - 1, and segmentsCount runs from 1 to 4, so
        // the array needs four entries.
        numberSpriteRenderer.sprite = numberSprites[segmentsCount - 1];
		int tp = 0;
		// The forest and the cemetery share portal sprite 0, the cave uses 1 and the city uses 2.
		// Any other location keeps 0.
		if ( LocationsController.instance.currentLocation == LocationsController.LocationType.FOREST ){
			tp = 0;
		} else if ( LocationsController.instance.currentLocation == LocationsController.LocationType.CAVE ){
			tp = 1;
		} else if ( LocationsController.instance.currentLocation == LocationsController.LocationType.CITY ){
			tp = 2;
		} else if ( LocationsController.instance.currentLocation == LocationsController.LocationType.CEMETERY ){
			tp = 0;
		}
	
		teleport.GetComponent<SpriteRenderer>().sprite = teleportSprites[tp];

        SetLabelColor(0f);

        finalLine.transform.localScale = new Vector3(0, 1, 1);
        teleportSpawned = false;
        // Shifts the label left by half of 153 * (segmentsCount + 1), so with 3 segments x is
        // -306.
        transform.localPosition = new Vector3(-76.5f * (segmentsCount + 1), -334f, 0);

        // The portal icon sits 127 units past the last segment, which is x 586 with 3 segments.
        teleport.transform.localPosition = new Vector3(127 + 153 * segmentsCount, 0, 0);
    }
}
