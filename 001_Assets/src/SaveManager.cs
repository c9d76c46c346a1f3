/*
 * Keeps the player's profile values (name, country, object id, temp username, best score) in
 * fields loaded from SPlayerPrefs in Awake, and each property setter writes its change back under
 * the same key. Static helpers read and write other keys straight to SPlayerPrefs, several of them
 * saving at once. Awake publishes the instance and creates the queue that Update drains one action
 * per frame, which SaveSPlayerPrefs uses to defer a save. DeleteSaves wipes all prefs, resets
 * static game flags and reloads the scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Time of day split into parts as SetLifesDate stores them; it holds no month or year.
/// </summary>
public class LifesDate
{
	public int day {set;get;}
	public int hour {set;get;}
	public int minute {set;get;}
	public int second {set;get;}
}

public class SaveManager : MonoBehaviour
{
    private string _name;
    private string _country;
    private string _objectId;
    private string _username;
    private static SaveManager _instance;
    private Queue<Action> queue;
	public static Sprite UserAvatar { get; set; }
    private int _score;
    private int _countOfStarts;
    
    

    /////////		Main		/////////

    void Awake()
    {
        _instance = this;
        // Created in Awake because Update and SaveSPlayerPrefs both use it.
        queue = new Queue<Action>();
        LoadData();
    }

    void Update()
    {
        if (queue.Count > 0)
        {
            queue.Dequeue().Invoke();
        }
    }

    /// <summary>
    /// Returns the stored storage score, or 0 if none is stored; the cached best distance is
    /// returned only when the read throws.
    /// </summary>
    public int GetStorageScore()
    {
        try
        {
            return SPlayerPrefs.GetInt("storage_score", 0);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return _score;
    }

    public void SaveSPlayerPrefs()
    {
        // Defers the save to the next Update instead of running it inside the caller.
        queue.Enqueue(() =>
        {
            SPlayerPrefs.Save();
        });
    }

    /// <summary>
    /// Re-read from prefs on every get, and the last cached value is returned if the read throws.
    /// The setter writes without calling Save.
    /// </summary>
    public int CountOfStarts
    {
        get
        {
            try
            {
                _countOfStarts = SPlayerPrefs.GetInt("countOfStarts", 0);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            
            return _countOfStarts;
        }

        set
        {
            _countOfStarts = value;
            SPlayerPrefs.SetInt("countOfStarts", _countOfStarts);
        }
    }

    /////////		Getters		/////////

    private void LoadData()
    {
        // Fills the cache once; later reads of these properties use the fields, not prefs.
        _name = SPlayerPrefs.GetString("name");
        _country = SPlayerPrefs.GetString("country");
        _objectId = SPlayerPrefs.GetString("objectId");
        _score = SPlayerPrefs.GetInt("BestDistance", 0);
        _username = SPlayerPrefs.GetString("tempUsername");
    }


    /////////		Properties		/////////

    public static SaveManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public string Name
    {
        get
        {
            // Falls back to ME when the cached name is null.
            return _name == null ? "ME" : _name;
        }

        set
        {
            _name = value;
            SPlayerPrefs.SetString("name", _name);
        }
    }

    public string TempUsername
    {
        get
        {
            return _username == null ? string.Empty : _username;
        }

        set
        {
            _username = value;
            SPlayerPrefs.SetString("tempUsername", _username);
        }
    }

    /// <summary>
    /// Shares the BestDistance key with SaveBestDistance and GetBestDistance. The static save does
    /// not touch _score, so Score keeps its old value until the next LoadData.
    /// </summary>
    public int Score
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;                       
            SPlayerPrefs.SetInt("BestDistance", _score);
        }
    }
	
	public string ObjectId
    {
        get
        {
            return _objectId;
        }

        set
        {
            _objectId = value;                       
			SPlayerPrefs.SetString("objectId", _objectId);
        }
    }

    public string Country
    {
        get
        {
            return _country;
        }

        set
        {
            _country = value;
			Debug.LogError("set country: " + _country);
			SPlayerPrefs.SetString("country", _country);
        }
    }

    
	#region Other
	
    public static void SetLifesDate()
    {
        // Stores the current day of month, hour, minute and second under four keys, then saves.
        int day = DateTime.Now.Day;
        int hour = DateTime.Now.Hour;
        int minute = DateTime.Now.Minute;
        int second = DateTime.Now.Second;

        SPlayerPrefs.SetInt("lifes_date_day", day);
        SPlayerPrefs.SetInt("lifes_date_hour", hour);
        SPlayerPrefs.SetInt("lifes_date_minute", minute);
        SPlayerPrefs.SetInt("lifes_date_second", second);
        SPlayerPrefs.Save();
    }

    public static LifesDate GetLifesDate()
    {
        LifesDate lifesDate = new LifesDate();
        // Missing keys default to the matching part of the current time, so with nothing stored
        // the result is the present moment.
        lifesDate.day = SPlayerPrefs.GetInt("lifes_date_day", DateTime.Now.Day);
        lifesDate.hour = SPlayerPrefs.GetInt("lifes_date_hour", DateTime.Now.Hour);
        lifesDate.minute = SPlayerPrefs.GetInt("lifes_date_minute", DateTime.Now.Minute);
        lifesDate.second = SPlayerPrefs.GetInt("lifes_date_second", DateTime.Now.Second);

        return lifesDate;
    }

    public static void SaveBestDistance(int distance)
    {
        SPlayerPrefs.SetInt("BestDistance", distance);
        SPlayerPrefs.Save();
    }

    public static int GetBestDistance()
    {
        int distance = SPlayerPrefs.GetInt("BestDistance", 0);
        Debug.Log("<color=green>Best distance is: </color>" + distance);
        return distance;
    }

    public static void SaveCurrentMoneyCount(int count)
    {
        // Updates the money display through the game's GUI controller before storing the count, so
        // Game.instance must already exist.
        Game.instance.guiController.setMoney(count);
        SPlayerPrefs.SetInt("MoneyCount", count);
        SPlayerPrefs.Save();
    }

    public static int GetMoneyCount()
    {
        return SPlayerPrefs.GetInt("MoneyCount", 0);
    }

    public static void SaveLivesCount(int count)
    {
        SPlayerPrefs.SetInt("LivesCount", count);
        SPlayerPrefs.Save();
    }

    public static int GetLivesCount()
    {
      // Nine lives when nothing has been stored.
      return SPlayerPrefs.GetInt("LivesCount", 9);
    }
    #endregion

    /////////		Delete all datas		/////////

    public void DeleteSaves()
    {
        // Clears all prefs and achievements, resets the tutorial flags and the avoided-enemy
        // counter, then reloads the level 0.2 s later through Invoke.
        SPlayerPrefs.DeleteAll();
        Achivments.main.FullReset();

        #region Tutorial
        Game.enableUI = true;
        Bonus.tutorBattery = false;
        Bonus.tutorCoin = false;
        Bonus.tutorSlow = false;
        #endregion

        EnemyCollider.avoidedEnemy = 0;

        Invoke("ReloadLevel", 0.2f);
    }

    public void AddCoinsTest()
    {
        ShopManager.main.AddCoins(300);
    }

    /////////		Reload App		/////////
    void ReloadLevel()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
}
