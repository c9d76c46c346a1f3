using UnityEngine;
using System.Collections;

/// <summary>
/// The popup on UIManager.instant.collectableSkin. Bonus sets the statics and switches the popup
/// on; each time it comes on it shows the collected item and how far its count has got (cherries
/// and lighters towards the 20 that unlock a skin, special bonuses towards their maximum), then
/// hides itself.
/// </summary>
public class CollectableSkin : MonoBehaviour
{
    /// <summary>
    /// 0 cherry, 1 lighter, 2 special bonus.
    /// </summary>
    public static int type;
    public static Sprite specialSprite;
    public static Bonus.BonusType specialBonusType;

    public SpriteRenderer icon;
    public Sprite cherrySprite;
    public Sprite lighterSprite;
    public TextMesh countText;
    public float showTime = 2f;

    void OnEnable()
    {
        if (type == 0)
        {
            icon.sprite = cherrySprite;
            countText.text = ShopManager.main.cherriesNumber + "/20";
        }
        else if (type == 1)
        {
            icon.sprite = lighterSprite;
            countText.text = ShopManager.main.lightersNumber + "/20";
        }
        else
        {
            icon.sprite = specialSprite;
            countText.text = ShopManager.main.GetSpecialBonusCount(specialBonusType) + "/" + ShopManager.main.GetSpecialBonusMaxCount(specialBonusType);
        }

        StartCoroutine(HideAfterTime());
    }

    private IEnumerator HideAfterTime()
    {
        yield return new WaitForSeconds(showTime);
        gameObject.SetActive(false);
    }
}
