/*
 * Shows the closest rival above the player's best distance and the running gap to that rival's
 * score. SetFriend resets the display and asks Parse for the lowest-scoring user with a facebookId
 * above max(100, best distance). When offline or on failure it falls back to the player's own
 * best. The query callback only sets fields and raises needDownload; Update then starts the avatar
 * download, refreshes the gap text and plays the animator triggers, paying one flying coin the
 * first time the rival is passed.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class OutrunFriend : MonoBehaviour
{
    private static readonly string ANIM_TRIGGER_RESET = "reset";
    private static readonly string ANIM_TRIGGER_BUMP = "bump";
    private static readonly string ANIM_TRIGGER_BUMP_NOT_CHECKED = "bump_not_checked";

    public static OutrunFriend main;

    [SerializeField]
    private Transform flyingCoinPrefab;
    [SerializeField]
    private Transform coinFlyTarget;
    [SerializeField]
    private AnimationCurve coinAlphaAnimationCurve;
    [SerializeField]
    private AnimationCurve coinScaleAnimationCurve;


    public GameObject window;
	public TextMesh textMesh;
	public SpriteRenderer picture;
    public Sprite defaultPicture;
    /// <summary>
    /// -1 means the rival's score is not known yet, and Update shows "..." until the query callback
    /// or a fallback sets it.
    /// </summary>
    public int friendsRecord;
    private string pictureUrl = string.Empty;

    private bool needDownload;
    private UserRank friendUserRank;
    private bool isFriendBeaten;
    private int prev500Count;

    /// <summary>
    /// Captured in Awake so avatar resizing is relative to the prefab scale and SetFriend can
    /// restore it.
    /// </summary>
    private Vector3 initialAvatarImageScale = Vector3.one;

    private Animator selfAnimator;

    void Awake()
    {
        main = this;
        needDownload = false;
        friendsRecord = -1;
        initialAvatarImageScale = picture.transform.localScale;
        selfAnimator = GetComponent<Animator>();
    }

    void Start()
    {
        SetFriend();
    }

    private void PlayIconAnimation(string trigger)
    {
        if (selfAnimator != null)
        {
            // All three triggers are cleared first so one left pending from an earlier call cannot
            // fire after the new one. With no Animator, nothing plays.
            selfAnimator.ResetTrigger(ANIM_TRIGGER_BUMP);
            selfAnimator.ResetTrigger(ANIM_TRIGGER_BUMP_NOT_CHECKED);
            selfAnimator.ResetTrigger(ANIM_TRIGGER_RESET);

            selfAnimator.SetTrigger(trigger);
        }
    }

    void Update()
    {
        if (needDownload)
        {
            // Cleared before starting, so the download coroutine starts once per request.
            needDownload = false;
            if (friendUserRank != null)
            {
                Debug.Log("Start download.");
                StartCoroutine(WaitAvatarDownloading(LeaderBoardManager.Instance.DownloadPicture(friendUserRank)));
            }
        }

        if (friendsRecord == -1)
        {
            textMesh.text = "...";
        }
        else
        {
            // Example: distance 1234.7 with record 1000 gives 234, shown as "+ 234 m". Record 1300
            // gives "- 66 m", and a gap of 0 shows "- 0 m".
            int meters = (int)Logic.main._distance - friendsRecord;
            textMesh.text = (meters > 0 ? "+ " : "- ") + Mathf.Abs(meters) + " m";
            if (!isFriendBeaten && friendsRecord < Logic.main._distance)
            {
                // Latched until the next SetFriend, so the bump and the coin reward happen once
                // per rival.
                isFriendBeaten = true;

                PlayIconAnimation(ANIM_TRIGGER_BUMP);

                FlyingCoin.TakeCoinReward(1, transform, coinFlyTarget, flyingCoinPrefab, coinAlphaAnimationCurve, coinScaleAnimationCurve, new Vector3(0, -300), new Vector3(0, -500), 0, true);
            }

            if (!isFriendBeaten)
            {
                // 500 m buckets: 0 below 500, 1 from 500 to 999, and so on. prev500Count starts at
                // 0, so the first pulse comes at 500 m.
                int count500m = (int)(Logic.main._distance / 500f);
                if (count500m != prev500Count)
                {
                    prev500Count = count500m;
                    PlayIconAnimation(ANIM_TRIGGER_BUMP_NOT_CHECKED);
                }
            }
        }
    }

    public void SetFriend()
    {
        PlayIconAnimation(ANIM_TRIGGER_RESET);

        isFriendBeaten = false;
        prev500Count = 0;
        friendsRecord = -1;
        picture.sprite = defaultPicture;
        picture.transform.localScale = initialAvatarImageScale;

        if (friendsRecord == -1)
        {
            if (TestNetworckConnetion.isConnected)
            {
                // Ascending order plus FirstAsync picks the smallest score above the threshold. A
                // best of 80 still uses 100 as the threshold.
                ParseQuery<ParseUser> query = ParseUser.Query.WhereGreaterThan("score", Mathf.Max(100f, Logic._bestDistance)).WhereExists("facebookId").OrderBy("score");
                query.FirstAsync().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        friendsRecord = (int)Logic._bestDistance;
                        return;
                    }

                    // Any exception while reading the result or building the rank falls back to
                    // the player's own best.
                    try
                    {
                        friendUserRank = LeaderBoardManager.Instance.RetrieveUserRankData(t.Result);
                        friendsRecord = friendUserRank.Score;
                        needDownload = true;
                    }
                    catch
                    {
                        friendUserRank = null;
                        friendsRecord = (int)Logic._bestDistance;
                    }
                });
            }
            else
            {
                friendsRecord = (int)Logic._bestDistance;
            }
        }
    }

    private IEnumerator WaitAvatarDownloading(IEnumerator downloadProcess)
    {
        // Advances the download one MoveNext per frame. What it yields is not handed to Unity, so
        // this loop only waits frame by frame.
        while (downloadProcess.MoveNext())
        {
            yield return null;
        }

        if (friendUserRank != null && friendUserRank.Image != null && friendUserRank.Image.texture != null)
        {
            picture.sprite = friendUserRank.Image;

            // Matches the avatar to the default sprite's size: a 256 px wide avatar against a 128
            // px default gives scaleX 0.5.
            float scaleX = (float)defaultPicture.texture.width / (float)picture.sprite.texture.width;
            float scaleY = (float)defaultPicture.texture.height / (float)picture.sprite.texture.height;

            picture.transform.localScale = new Vector3(scaleX * initialAvatarImageScale.x, scaleY * initialAvatarImageScale.y, initialAvatarImageScale.z);
        }
        else
        {
            Debug.LogWarning("Cannot fetch friend avatar because is NULL");
        }
    }
}
