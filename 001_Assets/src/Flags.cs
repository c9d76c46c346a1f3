/*
 * Product identifier strings for in-app purchases: four coin packs, four skins, a special offer
 * and the full version.
 */
using UnityEngine;

public class Flags
{

    /// <summary>
    /// IN APP PURCHASES
    /// </summary>
    public const string IN_APP_140_COINS = "140coins";
    public const string IN_APP_800_COINS = "800coins";
    public const string IN_APP_1700_COINS = "1700coins";
    /// <summary>
    /// Unlike the other coin packs, this identifier has no "coins" suffix.
    /// </summary>
    public const string IN_APP_4500_COINS = "4500";
    public const string IN_APP_SKIN_GROOVY = "skin.groovy";
    public const string IN_APP_SKIN_SIGMUND = "skin.sigmund";
    public const string IN_APP_SKIN_SPACE = "skin.space";
    public const string IN_APP_SKIN_SPEEDY = "skin.speedy";
    public const string IN_APP_SPECIAL_OFFER = "special.offer";
    public const string IN_APP_FULL_VERSION = "full.version";
}
