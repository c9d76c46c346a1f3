/*
 * Plays one-shot game sounds by spawning a new game object that carries a PlayAudioClip component
 * set up with a clip, a volume, a channel flag and a destroy-after-end flag. Each named Play
 * method sends its clip through CreateSoundObject as a sound effect that destroys itself after
 * playback. Because of that, the effects toggle on UIManager decides whether anything is spawned
 * at all. The static main reference is set in Start, so callers that run before this Start see no
 * instance. PauseMusic separately drives UIManager's sound flag from the pause state and the
 * SoundEnabled pref.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager main;
    public AudioClip click;
    public AudioClip okButton;
    public AudioClip startGame;
    public AudioClip flip_1;
    public AudioClip flip_2;
    public AudioClip coin;
    public AudioClip speedDown;
    public AudioClip battery;
    public AudioClip lose;
    public AudioClip start321;
    public AudioClip achivment;
    public AudioClip cherry;
    public AudioClip lighter;
    public AudioClip clon;
    public AudioClip clon_death;
    public AudioClip word;
    public AudioClip letter;
    public AudioClip stone;
    public AudioClip hand;
    public AudioClip buyUpgrade;
    public AudioClip buySkin;
    public AudioClip buyDeny;
    public AudioClip buyBoost;
    public AudioClip wings;
    public AudioClip word_completed;
    public AudioClip window_cross_click;
    public AudioClip market_tab_click;
    public AudioClip save_me_click;
    public AudioClip newLevel;
    public AudioClip everydayGift;
    public AudioClip buyCoins;
    public AudioClip diamond;
    public AudioClip portal;

    void Start()
    {
        main = this;
    }

    public void PauseMusic(bool val)
    {
        // Passing true always mutes. Passing false turns sound back on only if the SoundEnabled
        // pref (default 1) is on and the game is either not paused or has the boosts window
        // showing.
        if (val)
        {
            UIManager.instant.soundEnabled = false;
        }
        else
        {
            if (SPlayerPrefs.GetInt("SoundEnabled", 1) == 1
                && (!Game.instance.isPaused || UIManager.instant.boostsWindow.activeSelf))
                UIManager.instant.soundEnabled = true;
            else
                UIManager.instant.soundEnabled = false;
        }
    }

    public void PlayDiamond()
    {
        CreateSoundObject(diamond, true, true);
    }

    public void PlayPortal()
    {
        CreateSoundObject(portal, true, true);
    }

    public void PlayFlip(int type)
    {
        // Type 1 selects flip_1, and any other value, such as 0 or 2, selects flip_2.
        if (type == 1)
            CreateSoundObject(flip_1, true, true);
        else
            CreateSoundObject(flip_2, true, true);
    }

    public void PlayClick()
    {
        CreateSoundObject(click, true, true);
    }

    public void PlayOkButton()
    {
        CreateSoundObject(okButton, true, true);
    }

    public void PlayStartGame()
    {
        CreateSoundObject(startGame, true, true);
    }

    public void PlayLose()
    {
        CreateSoundObject(lose, true, true);
    }

    public void PlayCoin()
    {
        CreateSoundObject(coin, true, true);
    }

    public void PlayBattery()
    {
        CreateSoundObject(battery, true, true);
    }

    public void PlaySlow()
    {
        CreateSoundObject(speedDown, true, true);
    }

    public void PlayStart321()
    {
        CreateSoundObject(start321, true, true);
    }

    public void PlayAchivment()
    {
        CreateSoundObject(achivment, true, true);
    }

    public void PlayCherry()
    {
        CreateSoundObject(cherry, true, true);
    }

    public void PlayLighter()
    {
        CreateSoundObject(lighter, true, true);
    }

    public void PlayClon()
    {
        CreateSoundObject(clon, true, true);
    }

    public void PlayClonDeath()
    {
        CreateSoundObject(clon_death, true, true);
    }

    public void PlayWord()
    {
        CreateSoundObject(word, true, true);
    }

    public void PlayLetter()
    {
        CreateSoundObject(letter, true, true);
    }

    public void PlaySpecialBonus( Bonus.BonusType type )
    {
        // Plays the letter clip for every bonus type.
        CreateSoundObject( letter, true, true );
    }

    public void PlayStone()
    {
        // While boots are in use, Random.Range(0, 2) returns 0 or 1, so about half of the stone
        // sounds are dropped.
        if (Game.instance.bootsUsing && Random.Range(0, 2) == 0)
            return;

        CreateSoundObject(stone, true, true);
    }

    public void PlayHand()
    {
        // Thins hand sounds the same way as PlayStone does while boots are in use.
        if (Game.instance.bootsUsing && Random.Range(0, 2) == 0)
            return;

        CreateSoundObject(hand, true, true);
    }

    public void PlayBuyUpgrade()
    {
        CreateSoundObject(buyUpgrade, true, true);
    }

    public void PlayBuySkin()
    {
        CreateSoundObject(buySkin, true, true);
    }

    public void PlayBuyDeny()
    {
        CreateSoundObject(buyDeny, true, true);
    }

    public void PlayBuyBoost()
    {
        CreateSoundObject(buyBoost, true, true);
    }

    public void PlayWings()
    {
        CreateSoundObject(wings, true, true);
    }

    public void PlayWordCompleted()
    {
        CreateSoundObject(word_completed, true, true);
    }

    public void PlayWindowCrossClick()
    {
        CreateSoundObject(window_cross_click, true, true);
    }

    public void PlaySaveMeClick()
    {
        CreateSoundObject(save_me_click, true, true);
    }

    public void PlayMarketTabClick()
    {
        CreateSoundObject(market_tab_click, true, true);
    }

    public void PlayNewLevel()
    {
        CreateSoundObject(newLevel, true, true);
    }

    public void PlayEverydayGift()
    {
        CreateSoundObject(everydayGift, true, true);
    }

    public void PlayBuyCoins()
    {
        CreateSoundObject(buyCoins, true, true);
    }

    /// <summary>
    /// The volume parameter defaults to 1, and every caller in this class uses that default.
    /// </summary>
    public void CreateSoundObject(AudioClip clip, bool sfx, bool destroyAfterEnd, float volume = 1f)
    {
        // When effects are disabled, no object is created and the clip is skipped without notice.
        // Non-sfx sounds bypass this check.
        if (sfx && !UIManager.instant.sfxEnabled)
            return;

        // Each call makes a fresh object, and destroyAfterEnd is passed through to its component.
        var go = new GameObject();
        var comp = go.AddComponent<PlayAudioClip>();
        comp.clip = clip;
        comp.volume = volume;
        // Only one of the two channel flags, sfx or sound, is set here.
        if (sfx)
            comp.sfx = true;
        else comp.sound = true;
        comp.destroyAfterEnd = destroyAfterEnd;
    }
}
