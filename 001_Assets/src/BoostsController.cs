/*
 * Keeps the player's stock of three start boosts (red boots, blue boots, shield) and which of them
 * are active for the current run. Counts are loaded from SPlayerPrefs in Start and written back on
 * every change. Buying costs 5 coins, and a free boost comes from a rewarded video ad. Both routes
 * call AddItem and then UseItem, so the stored count ends where it began and the used flag is set.
 * SpawnFlyObjects later reads the used flags, and ResetUsingItems clears them for the next run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostsController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so another component can reach it only after this object has woken; a second
    /// instance would overwrite it.
    /// </summary>
    public static BoostsController instance = null;

    void Awake()
    {
        instance = this;
        notEnoughtMoneyWindowOpened = false;
    }

    /// <summary>
    /// Owned counts, persisted under "red_boots_count", "blue_boots_count" and "shields_count".
    /// </summary>
    public int redBootsCount = 0, blueBootsCount = 0, shieldsCount = 0;
    /// <summary>
    /// True once a boost has been applied this run; UseItem checks these so each type is consumed
    /// at most once until ResetUsingItems.
    /// </summary>
    public bool redBootsUsed = false, blueBootsUsed = false, shieldUsed = false;
    public bool notEnoughtMoneyWindowOpened = false;
    public GameObject redBootsFly, blueBootsFly, shieldFly;

    void Start()
    {
        redBootsCount = SPlayerPrefs.GetInt("red_boots_count", 0);
        blueBootsCount = SPlayerPrefs.GetInt("blue_boots_count", 0);
        shieldsCount = SPlayerPrefs.GetInt("shields_count", 0);

        redBootsUsed = blueBootsUsed = shieldUsed = false;
    }

    void Update()
    {
    }

    /// <summary>
    /// With fewer than 5 coins, the dialog states the shortfall: at 3 coins it reads "You need 2
    /// coins". Otherwise the 5 coins are taken and saved before the boost is granted and applied at
    /// once.
    /// </summary>
    public void BuyItem(string type)
    {
		if(Logic.main._money < 5)
        {
			AndroidDialog ad = AndroidDialog.Create("Not enought coins", "You need " + (5 - Logic.main._money).ToString() + " coins, do you want to buy 140?", "Buy", "Cancel");
            ad.OnComplete += onNotEnoughtMoneyDialogClose;

            notEnoughtMoneyWindowOpened = true;
            SoundManager.main.PlayBuyDeny();
        }
        else
        {
            Logic.main._money -= 5;
            SaveManager.SaveCurrentMoneyCount(Logic.main._money);
            AddItem(type);
            UseItem(type);
            SoundManager.main.PlayBuyBoost();
        }
    }

    /// <summary>
    /// "Buy" starts the purchase of product "140"; either answer clears the open-window flag.
    /// </summary>
    void onNotEnoughtMoneyDialogClose(AndroidDialogResult result)
    {
        switch(result)
        {
            case AndroidDialogResult.YES:
                ShopManager.main.BuyProduct("140");
                break;
            case AndroidDialogResult.NO:
                break;
        }

        notEnoughtMoneyWindowOpened = false;
    }

    /// <summary>
    /// Unknown type strings change no count but still save and refresh the boosts window.
    /// </summary>
    public void AddItem(string type)
    {
        if(type == "red_boots")
        {
            redBootsCount++;
            SPlayerPrefs.SetInt("red_boots_count", redBootsCount);
        }
        if (type == "blue_boots")
        {
            blueBootsCount++;
            SPlayerPrefs.SetInt("blue_boots_count", blueBootsCount);
        }
        if (type == "shield")
        {
            shieldsCount++;
            SPlayerPrefs.SetInt("shields_count", shieldsCount);
        }

        SPlayerPrefs.Save();

        UIManager.instant.UpdateBoostsWindow();
    }

    /// <summary>
    /// When the boost is already used, the early return also skips the Save and the window refresh
    /// below, so a buy on an active boost leaves the count one higher than before.
    /// </summary>
    public void UseItem(string type)
    {
        if(type == "red_boots")
        {
            if(redBootsUsed)
                return;

            redBootsCount--;
            redBootsUsed = true;
            SPlayerPrefs.SetInt("red_boots_count", redBootsCount);
            AnalyticsTracker.Instance.StartBoostClicked(AnalyticsTracker.StartBoostTypes.StartBoots);
        }
        if (type == "blue_boots")
        {
            if(blueBootsUsed)
                return;

            blueBootsCount--;
            blueBootsUsed = true;
            SPlayerPrefs.SetInt("blue_boots_count", blueBootsCount);
            AnalyticsTracker.Instance.StartBoostClicked(AnalyticsTracker.StartBoostTypes.EndBoots);
        }
        if (type == "shield")
        {
            if(shieldUsed)
                return;

            shieldsCount--;
            shieldUsed = true;
            SPlayerPrefs.SetInt("shields_count", shieldsCount);
            AnalyticsTracker.Instance.StartBoostClicked(AnalyticsTracker.StartBoostTypes.Shield);
        }

        SPlayerPrefs.Save();
        
        UIManager.instant.UpdateBoostsWindow();
    }

    /// <summary>
    /// The boost is granted only inside the ad callback, so nothing is given unless that callback
    /// runs.
    /// </summary>
    public void FreeBoost()
    {
        AnalyticsTracker.Instance.ShowVideoAdClicked(AnalyticsTracker.GamePlaceTypes.RunStart);
        AdsManager.Instance.ShowVideoAd(() =>
        {
            UIManager.instant.SetUIWithoutFree();

            List<string> availableBoosts = new List<string>();
            // Only boosts not yet active this run are candidates; if all three are active, the ad
            // grants nothing.
            if(!redBootsUsed)
                availableBoosts.Add("red_boots");
            if(!blueBootsUsed)
                availableBoosts.Add("blue_boots");
            if(!shieldUsed)
                availableBoosts.Add("shield");

            if(availableBoosts.Count > 0)
            {
                // The integer overload of Random.Range excludes its maximum, so with two
                // candidates the index is 0 or 1.
                int randomBoost = Random.Range(0, availableBoosts.Count);

                if(randomBoost >= 0 && randomBoost < availableBoosts.Count)
                {
                    string currentBoost = availableBoosts[randomBoost];

                    // Add then Use leaves the stored count unchanged and marks the boost active.
                    // Analytics records both the boost's own type and FreeBoost.
                    AddItem(currentBoost);
                    UseItem(currentBoost);

                    AnalyticsTracker.Instance.StartBoostClicked(AnalyticsTracker.StartBoostTypes.FreeBoost);
                }
            }
        });
    }

    /// <summary>
    /// Only the active flags are cleared; owned counts stay as stored.
    /// </summary>
    public void ResetUsingItems()
    {
        redBootsUsed = false;
        blueBootsUsed = false;
        shieldUsed = false;
    }

    /// <summary>
    /// Label indices 0, 1 and 2 match red boots, blue boots and shield.
    /// </summary>
    public void SpawnFlyObjects()
    {
        if(redBootsUsed)
        {
            GameObject go = Instantiate(redBootsFly) as GameObject;
            go.transform.parent = UIManager.instant.boostsLabels[0].transform;
            // Set while parented, so the point is 25 units above its boosts label.
            go.transform.localPosition =  new Vector3(0, 25, -10);
            // Assigning transform.parent keeps the world position, so unparenting leaves the
            // object where the label put it.
            go.transform.parent = null;
            // With no parent, localPosition is world space, so this lifts the object 2100 units
            // straight up from the label.
            go.transform.localPosition += Vector3.up * 2100;
        }
        if(blueBootsUsed)
        {
            GameObject go = Instantiate(blueBootsFly) as GameObject;
            go.transform.parent = UIManager.instant.boostsLabels[1].transform;
            go.transform.localPosition =  new Vector3(0, 25, -10);
            go.transform.parent = null;
            go.transform.localPosition += Vector3.up * 2100;
        }
        if(shieldUsed)
        {
            GameObject go = Instantiate(shieldFly) as GameObject;
            go.transform.parent = UIManager.instant.boostsLabels[2].transform;
            go.transform.localPosition =  new Vector3(0, 25, -10);
            go.transform.parent = null;
            go.transform.localPosition += Vector3.up * 2100;
        }
    }
}
