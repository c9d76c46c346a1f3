// The main scene's content: the objects the code looks up by component or by name, which of them
// are children of which, the prefabs it instantiates, the windows that start off, and the
// inspector numbers a job reads. Everything else is a placeholder (MainScene.cs).
using System.Collections.Generic;
using Assets.ZenraNo.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    // Skin order of Game.MakeCharacter and ShopManager.Skins.
    static readonly string[] Skins = { "Default", "Ammon", "Furer", "Groovy", "Speedy", "Sigmund", "Space", "Funny" };

    /// <summary>
    /// One hero prefab per entry of Skins, in the same order, so heroes[i] wears Skins[i];
    /// heroes[0] is the Default skin.
    /// </summary>
    static GameObject[] heroes;
    /// <summary>
    /// Made once by MakePrefabs when Register runs and reused by every Build of the scene, so these
    /// are prefab assets rather than scene objects.
    /// </summary>
    static GameObject spike, saw, coin, batteryOne, batteryTwo, slow20, slow80;
    /// <summary>
    /// The coin prefab fills four of the ten valuables slots, and it is the same object each time,
    /// not four copies.
    /// </summary>
    static GameObject[] valuables, specials;
    /// <summary>
    /// Must exist before any MakeBonus call, because each bonus copies these references when it is
    /// made.
    /// </summary>
    static GameObject flyingCoin, flyingCherry, flyingLighter, flyingDiamond, coinReward;
    static GameObject redBootsFly, blueBootsFly, shieldFly, segment, teleport;

    static void MakePrefabs()
    {
        // Register calls MakePrefabs before Build has created placeUnder, and FillPlaceholders
        // looks bonuses up in it, so it needs an empty dictionary here; Build replaces it with a
        // fresh one later.
        placeUnder = new Dictionary<Component, GameObject>();
        // Sized from Skins, so adding a skin name adds a hero slot.
        heroes = new GameObject[Skins.Length];
        for (int i = 0; i < Skins.Length; i++)
        {
            // For example, Skins[1] gives a prefab named "HeroAmmon".
            heroes[i] = Hero("Hero" + Skins[i]);
        }
        // The flying prefabs come first because MakeBonus copies them into each Bonus; made later,
        // those bonus fields would still be unset and would get placeholders instead.
        flyingCoin = SpritePrefab<FlyingCoin>("FlyingCoin");
        flyingCherry = SpritePrefab<FlyingCherry>("FlyingCherry");
        // The lighter reuses the FlyingCherry behaviour, with its own prefab and name.
        flyingLighter = SpritePrefab<FlyingCherry>("FlyingLighter");
        flyingDiamond = SpritePrefab<FlyingDiamond>("FlyingDiamond");
        // With T as SpriteRenderer, SpritePrefab adds only the renderer, so the reward carries no
        // behaviour.
        coinReward = SpritePrefab<SpriteRenderer>("CoinReward");
        // FlyingBoost tells the boosts apart by name.
        redBootsFly = SpritePrefab<FlyingBoost>("RedBootsStart");
        blueBootsFly = SpritePrefab<FlyingBoost>("BlueBootsEnd");
        shieldFly = SpritePrefab<FlyingBoost>("Shield");

        // Each obstacle gets an EnemyCollider, an "animation" child holding an Animator, and a 60
        // by 60 trigger.
        spike = Obstacle("Spike");
        saw = Obstacle("Saw");
        // Every bonus shares the same four flying prefabs and differs only by its BonusType.
        coin = MakeBonus("Coin", Bonus.BonusType.COIN);
        batteryOne = MakeBonus("BatteryOnePart", Bonus.BonusType.BATTERY_One_part);
        batteryTwo = MakeBonus("BatteryTwoPart", Bonus.BonusType.BATTERY_Two_part);
        slow20 = MakeBonus("Slow20", Bonus.BonusType.SLOW_20);
        slow80 = MakeBonus("Slow80", Bonus.BonusType.SLOW_80);
        // The coins' slots: mostly coins, now and then another valuable. Logic reads a letter's
        // character from its first child.
        GameObject letter = MakeBonus("Letter", Bonus.BonusType.LETTER);
        // SpritePrefab adds no children, so "letter" is the first child; the Letter behaviour sits
        // beside its TextMesh.
        Child<TextMesh>(letter, "letter").gameObject.AddComponent<Letter>();
        // The first four slots all hold the single coin prefab, followed by six other valuables,
        // one per BonusType.
        valuables = new[] { coin, coin, coin, coin, letter, MakeBonus("Cherry", Bonus.BonusType.CHERRY),
            MakeBonus("Lighter", Bonus.BonusType.LIGHTER), MakeBonus("Diamond", Bonus.BonusType.DIAMOND),
            MakeBonus("Speed", Bonus.BonusType.SPEED), MakeBonus("Clone", Bonus.BonusType.DEF) };
        // One prefab per special type, in order 1 to 4.
        specials = new[] { MakeBonus("Special1", Bonus.BonusType.SPECIAL_BONUS_1), MakeBonus("Special2", Bonus.BonusType.SPECIAL_BONUS_2),
            MakeBonus("Special3", Bonus.BonusType.SPECIAL_BONUS_3), MakeBonus("Special4", Bonus.BonusType.SPECIAL_BONUS_4) };

        // TeleportLabel reads the segment's children in this order.
        segment = SpritePrefab<SpriteRenderer>("Segment");
        // Children are appended in call order, so these become sibling indexes 0, 1 and 2;
        // reordering the calls changes what TeleportLabel reads.
        Child<SpriteRenderer>(segment, "uncoloredLine");
        Child<SpriteRenderer>(segment, "coloredLine");
        Child<SpriteRenderer>(segment, "coloredDiamond");

        teleport = Prefab("Teleport");
        // Its 100 by 100 trigger is larger than a bonus's 50 or an obstacle's 60.
        var portal = teleport.AddComponent<Teleport>();
        teleport.AddComponent<GameplaySoundVolumeController>();
        Trigger(teleport, 100);
        // One entry per UIManager.teleportType.
        portal.sprites1 = Blanks<Sprite>("sprites1_", 3);
        portal.sprites2 = Blanks<Sprite>("sprites2_", 3);
        portal.particleTextures = Blanks<Texture>("particleTexture", 3);

        // Prefabs are not in the scene, so linkInScene is false and no field links to a scene
        // singleton; the hero list is written out by index, so it has to match the eight entries
        // of Skins.
        FillPlaceholders(new[] { heroes[0], heroes[1], heroes[2], heroes[3], heroes[4], heroes[5], heroes[6], heroes[7],
            batteryOne, batteryTwo, slow20, slow80, teleport }, false);
        // The coin appears four times, so its Bonus is queued four times; after the first pass its
        // fields are set, and the later passes leave them as they are.
        FillPlaceholders(valuables, false);
        FillPlaceholders(specials, false);
    }

    /// <summary>
    /// Builds a hero with a "body" sprite child, the Character behaviour and its helpers, and a
    /// physics body for trigger contacts.
    /// </summary>
    static GameObject Hero(string name)
    {
        GameObject hero = Prefab(name);
        hero.tag = "Character";
        // This body renderer is the only entry in character.sprites.
        var body = Child<SpriteRenderer>(hero, "body");
        var character = hero.AddComponent<Character>();
        hero.AddComponent<CharacterLightController>();
        // MoveTo starts disabled and does nothing until some other code turns it on.
        hero.AddComponent<MoveTo>().enabled = false;
        character.animator = hero.AddComponent<Animator>();
        character.sprites = new[] { body };
        // No floor or ceiling colliders here, so the body does not fall; it only carries the
        // triggers of obstacles and bonuses.
        hero.AddComponent<Rigidbody2D>().gravityScale = 0;
        // A solid 80 by 100 box; Unity sends trigger messages only when one of the two colliders
        // has a Rigidbody2D, and the bonus and obstacle triggers have none.
        hero.AddComponent<BoxCollider2D>().size = new Vector2(80, 100);
        return hero;
    }

    /// <summary>
    /// Every sprite prefab gets a SpriteRenderer; T is added as well unless T is the renderer
    /// itself, which the object already has.
    /// </summary>
    static GameObject SpritePrefab<T>(string name) where T : Component
    {
        GameObject go = Prefab(name);
        go.AddComponent<SpriteRenderer>();
        if (typeof(T) != typeof(SpriteRenderer))
        {
            go.AddComponent<T>();
        }
        return go;
    }

    /// <summary>
    /// A square trigger, size units on each side, centred on the object.
    /// </summary>
    static void Trigger(GameObject go, float size)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(size, size);
    }

    static GameObject Obstacle(string name)
    {
        GameObject go = SpritePrefab<EnemyCollider>(name);
        Child<Animator>(go, "animation");
        Trigger(go, 60);
        return go;
    }

    /// <summary>
    /// Reads the flying prefab fields as they are at this moment, so it depends on the order of
    /// MakePrefabs.
    /// </summary>
    static GameObject MakeBonus(string name, Bonus.BonusType type)
    {
        GameObject go = SpritePrefab<Bonus>(name);
        // Fetches the Bonus that SpritePrefab has just added.
        var bonus = go.GetComponent<Bonus>();
        bonus.type = type;
        bonus.flyingCoin = flyingCoin;
        bonus.flyingCherry = flyingCherry;
        bonus.flyingLighter = flyingLighter;
        bonus.flyingDiamond = flyingDiamond;
        Trigger(go, 50);
        return go;
    }

    /// <summary>
    /// Each Root is created inactive and queued in roots, so no Awake runs while components are
    /// being added; Build switches the roots on in creation order once the placeholders are filled.
    /// </summary>
    static void BuildObjects()
    {
        // Roots in Awake and Start order: services and singletons first (LeaderBoardManager's
        // Start before Logic's, LocationsController's before TeleportLabel's, ShopManager's Awake
        // before the main menu's OnEnable), the splash before Game.
        Root("SaveManager").AddComponent<SaveManager>();
        Root("FacebookManager").AddComponent<FacebookManager>();
        Root("AdsManager").AddComponent<AdsManager>();
        Root("PluginsManager").AddComponent<PluginsManager>();
        // This machine is the device's network.
        Root("TestNetworckConnetion").AddComponent<TestNetworckConnetion>().hostName = "localhost";
        Root("GoogleServices").AddComponent<GoogleServices>();
        // The push message's button stays hidden until a push with an alert arrives.
        var push = Root("PushBehaviour").AddComponent<PushBehaviour>();
        // The button is an inactive child, so it stays hidden even when PushBehaviour's own object
        // is active.
        push.button = Child(push.gameObject, "pushButton", false).transform;
        Root("LeaderBoardManager").AddComponent<LeaderBoardManager>();
        Root("SoundManager").AddComponent<SoundManager>();
        Root("LivesManager").AddComponent<LivesManager>();
        Root("LifesMeter").AddComponent<LifesMeter>();
        Root("UpgradesManager").AddComponent<UpgradesManager>();
        Root("ObstaclesController").AddComponent<ObstaclesController>();
        // These roots are made here to fix their place in the wake order, and their components are
        // added further down; because the roots are still inactive, that later AddComponent does
        // not move them ahead.
        GameObject boostsObject = Root("BoostsController");
        GameObject locationsObject = Root("LocationsController");
        GameObject directorObject = Root("PlayDirector");
        GameObject cameraObject = Root("Main Camera");
        // Sends OnPress, OnDrag and OnTap to what the mouse presses.
        Root("TouchDispatcher").AddComponent<TouchDispatcher>();
        Root("SplashScreen").AddComponent<SplashScreen>();

        // Windows the code opens; they start off.
        GameObject shopWindow = Root("ShopWindow", false);
        GameObject pauseWindow = Root("PauseWindow", false);
        GameObject boostsWindow = Root("BoostsWindow", false);
        GameObject missionWindow = Root("MissionWindow", false);
        GameObject rankingWindow = Root("RankingWindow", false);
        GameObject rateUsWindow = Root("RateUsWindow", false);
        GameObject saveMeWindow = Root("SaveMeWindow", false);
        GameObject cutSceneWindow = Root("CutSceneWindow", false);

        // Created after the windows, so UIManager and the roots after it wake later in Start
        // order.
        GameObject uiObject = Root("UIManager");
        GameObject achivmentsObject = Root("Achivments");
        GameObject gameObject = Root("Game");
        GameObject shopObject = Root("ShopManager");
        GameObject menuObject = Root("MainMenu");
        GameObject dailyObject = Root("DailyRewards");
        GameObject labelObject = Root("TeleportLabel");
        Root("OutrunFriend").AddComponent<OutrunFriend>();
        // The word's letter slots, as many as its longest word has letters.
        var word = Root("word").AddComponent<Word>();
        word.letters = Children<TextMesh>(word.gameObject, "wordLetter", 5);
        GameObject bonusesObject = Root("BonusesUI");
        GameObject settingsObject = Root("Settings");

        var boosts = boostsObject.AddComponent<BoostsController>();
        boosts.redBootsFly = redBootsFly;
        boosts.blueBootsFly = blueBootsFly;
        boosts.shieldFly = shieldFly;

        // One entry per LocationType up to CEMETERY; the forest's objects are on at the start.
        var locations = locationsObject.AddComponent<LocationsController>();
        // Four slots, from the enum's value 0 to 3.
        locations.locationsObjects = new LocationsController.MultiDimensionalGameObject[4];
        for (int i = 0; i < 4; i++)
        {
            locations.locationsObjects[i] = new LocationsController.MultiDimensionalGameObject();
            // The child is named after the enum member, e.g. (LocationType)0 gives its first name,
            // and only i == 0 starts active.
            locations.locationsObjects[i].locationObjects = new[] { Child(locationsObject, ((LocationsController.LocationType)i).ToString(), i == 0) };
        }

        var director = directorObject.AddComponent<PlayDirector>();
        director.spikes = new[] { spike };
        director.saws = new[] { saw };
        // The tutorial waits for a BATTERY_Two_part.
        director.batteries = new[] { batteryTwo, batteryOne };
        // The same valuables array MakePrefabs built, with the coin in four slots.
        director.coins = valuables;
        director.specials = specials;
        director.slow20 = new[] { slow20 };
        director.slow80 = new[] { slow80 };

        // Sets Unity's built-in MainCamera tag on this object; FlexibleCamera is the only
        // component added to it here.
        cameraObject.tag = "MainCamera";
        var flexibleCamera = cameraObject.AddComponent<FlexibleCamera>();

        boostsWindow.AddComponent<Anchor>();
        missionWindow.AddComponent<UIWindow>();
        // The friends tab's two hints to log in to Facebook (title and line); the tab shows them
        // without a login.
        rankingWindow.AddComponent<RankingWindowNew>().whenNotLoggedFriends = new[]
        {
            Child<Text>(rankingWindow, "loginHintTitle", false), Child<Text>(rankingWindow, "loginHintLine", false)
        };
        // The SaveMe window gets its controller, an Anchor and a UIWindow, and the controller's
        // win field points at that UIWindow.
        var saveMe = saveMeWindow.AddComponent<SaveMeWindowController>();
        saveMeWindow.AddComponent<Anchor>();
        saveMe.win = saveMeWindow.AddComponent<UIWindow>();
        cutSceneWindow.AddComponent<cutSceneController>();

        var ui = uiObject.AddComponent<UIManager>();
        ui.shopWindow = shopWindow;
        ui.pauseWindow = pauseWindow;
        ui.boostsWindow = boostsWindow;
        // The UIWindow was added to missionWindow earlier in this method; without that step
        // GetComponent would return null.
        ui.missionWindowOnStartScript = missionWindow.GetComponent<UIWindow>();
        // Placeholder children under UIManager start inactive, so they stay hidden until the code
        // shows them.
        ui.livesCounter = Child<Anchor>(uiObject, "livesCounter", false).gameObject;
        ui.teleportFade = Child<SpriteRenderer>(uiObject, "teleportFade", false).gameObject;
        // Only the first gameplay track starts active; the second is made inactive.
        ui.GameplaySound = Music(uiObject, "BGSound_Gameplay", true);
        ui.GameplaySound2 = Music(uiObject, "BGSound_Gameplay2", false);
        // 0 red boots, 1 blue boots, 2 shield.
        ui.boostsLabels = Children(boostsWindow, "boostLabel", 3);
        ui.boostsCounts = Children<TextMesh>(boostsWindow, "boostCount", 3);
        ui.freeBoostButton = Child(boostsWindow, "freeBoostButton");
        ui.collectableSkin = Child<CollectableSkin>(uiObject, "collectableSkin", false).gameObject;
        // Uses the prefab's Transform, not the GameObject.
        ui.flyingCoinPrefab = coinReward.transform;
        // Music first, then sfx, both children of the pause window.
        ui.soundSwitches = new[] { SoundSwitch(pauseWindow, "musicSwitch"), SoundSwitch(pauseWindow, "sfxSwitch") };

        // The missions window shows the current tasks.
        var achivments = achivmentsObject.AddComponent<Achivments>();
        // The placeholders for Achivments' other fields go under the mission window rather than
        // under the Achivments root.
        placeUnder[achivments] = missionWindow;
        // Makes TASKS_COUNT TextMesh children in the mission window, named "task0" upwards.
        achivments.taskTexts = Children<TextMesh>(missionWindow, "task", Achivments.TASKS_COUNT);

        var game = gameObject.AddComponent<Game>();
        gameObject.AddComponent<Logic>();
        var gui = gameObject.AddComponent<GuiController>();
        var parallax = gameObject.AddComponent<ParallaxController>();
        game.animationController = gameObject.AddComponent<AnimationController>();
        // These indexes follow the Skins order: 0 Default through 7 Funny.
        game._characterPrefab = heroes[0];
        game._characterAmmonPrefab = heroes[1];
        game._characterFurerPrefab = heroes[2];
        game._characterGroovyPrefab = heroes[3];
        game._characterSpeedyPrefab = heroes[4];
        game._characterSigmundPrefab = heroes[5];
        game._characterSpacePrefab = heroes[6];
        game._characterFunnyPrefab = heroes[7];
        game.boostsWindow = boostsWindow;
        game.cameraFlex = flexibleCamera;
        game.speedEffect = Child<ParticleSystem>(gameObject, "speedEffect").gameObject;
        game.lightPart = Child<Animator>(gameObject, "lightPart").gameObject;
        // Game and ParallaxController hold the same FieldMover.
        game._ground = parallax._ground = Ground(gameObject);

        gui.battery = Child<SpriteRenderer>(gameObject, "battery").gameObject;
        // Six blank sprites named "battery0" to "battery5", wrapped in a new list.
        gui.batteryLevels = new List<Sprite>(Blanks<Sprite>("battery", 6));
        gui.HeartsController = Child<HeartController>(gameObject, "Hearts");
        // These two texts are children of the main menu, not of Game.
        gui.moneyCopy = Child<TextMesh>(menuObject, "moneyCopy");
        gui.bonusLifeTimerInMenu = Child<TextMesh>(menuObject, "bonusLifeTimerInMenu");
        gui.pauseWindow = pauseWindow;
        gui.settingsWindow = settingsObject;
        gui.MainMenu = menuObject;
        gui.SaveMeWindow = saveMeWindow;
        gui.MissionWindow = missionWindow;
        gui.RankingWindow = rankingWindow;
        gui.CutSeneWindow = cutSceneWindow;

        // The shop's items and labels are in the shop window.
        var shop = shopObject.AddComponent<ShopManager>();
        // The shop's remaining placeholders are created under the shop window instead of the
        // ShopManager root.
        placeUnder[shop] = shopWindow;
        // One entry per skin, eight with the current Skins array, named "skinState0" onward.
        shop.skinsState = Children<Image>(shopWindow, "skinState", Skins.Length);
        shop.buttons = Children(shopWindow, "buySkinButton", Skins.Length);
        shop.useButtons = Children(shopWindow, "useButton", Skins.Length, false);
        shop.usedButtons = Children(shopWindow, "usedButton", Skins.Length, false);
        shop.skinsPanels = Children(shopWindow, "skinPanel", Skins.Length, false);
        // Tabs: coins, hearts, free, skins, upgrades.
        shop.underlines = Children(shopWindow, "underline", 5);
        // Five levels per upgrade.
        shop.redBootsPrices = new[] { 50, 100, 200, 400, 800 };
        shop.blueBootsPrices = new[] { 50, 100, 200, 400, 800 };
        // Coins upgrades follow the same doubling from 30, shields from 40.
        shop.coinsPrices = new[] { 30, 60, 120, 240, 480 };
        shop.shieldPrices = new[] { 40, 80, 160, 320, 640 };
        // Each bar array has five inactive children, one per upgrade level.
        shop.redBootsProgress = Children(shopWindow, "redBootsBar", 5, false);
        shop.redBootsProgressExtra = Children(shopWindow, "redBootsExtraBar", 5, false);
        shop.blueBootsProgress = Children(shopWindow, "blueBootsBar", 5, false);
        shop.blueBootsProgressExtra = Children(shopWindow, "blueBootsExtraBar", 5, false);
        shop.coinsProgress = Children(shopWindow, "coinsBar", 5, false);
        shop.shieldProgress = Children(shopWindow, "shieldBar", 5, false);

        var menu = menuObject.AddComponent<MainMenuController>();
        menu._MainMenuMissionWindow = missionWindow;
        menu._MainMenuRankingWindow = rankingWindow;
        menu._MainMenuShopWindow = shopWindow;
        menu._MainMenuRateUsWindow = rateUsWindow;
        // A single close button and a single open button, named "closeButton0" and "openButton0".
        menu.closeButtons = Children(menuObject, "closeButton", 1);
        menu.openButtons = Children(menuObject, "openButton", 1);

        // The daily rewards share the menu object and the same FlexibleCamera that Game uses.
        BuildDailyRewards(dailyObject, menuObject, flexibleCamera);

        var label = labelObject.AddComponent<TeleportLabel>();
        label.segment = segment;
        label.teleportPrefab = teleport;
        // The label keeps the teleport prefab and also its own inactive-free "teleport" sprite
        // child.
        label.teleport = Child<SpriteRenderer>(labelObject, "teleport").gameObject;
        // Up to four segments; a portal sprite per forest, cave, city.
        label.numberSprites = Blanks<Sprite>("number", 4);
        label.teleportSprites = Blanks<Sprite>("portal", 3);

        var bonuses = bonusesObject.AddComponent<BonusesUI>();
        // Three bonus slots, "bonus0" to "bonus2", each a SpriteRenderer child.
        bonuses.bonusesObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            bonuses.bonusesObjects[i] = Child<SpriteRenderer>(bonusesObject, "bonus" + i).gameObject;
        }

        // Settings comes last, so its pages are the final children added before the scene is
        // filled.
        BuildSettings(settingsObject);
    }

    /// <summary>
    /// The tuning panel: one page per group, each group named as Settings.onClick matches it and
    /// holding the rows the code names. The parallax pages stay empty: their rows read
    /// backgrounds this scene does not have.
    /// </summary>
    static void BuildSettings(GameObject parent)
    {
        var settings = parent.AddComponent<Settings>();
        // In each group the first string names the page and the rest name its rows.
        string[][] groups =
        {
            new[] { "Speed", "start", "max", "delta" }, new[] { "Battery", "delta" }, new[] { "Gravity", "value" },
            new[] { "Bonus", "battery", "coin", "slow20", "slow80" }, new[] { "Weights", "battery", "coin", "slow20", "slow80", "spike", "saw" },
            new[] { "LObjects", "min", "max" }, new[] { "Parallax1" }, new[] { "Parallax2" },
            new[] { "LightMask", "scaleXmax", "scaleXmin", "scaleYmax", "scaleYmin", "minLevel", "maxLevel" },
            new[] { "Misc", "maxAnimSpeed", "invulnerTime", "saveTime" },
        };
        settings.windows = new List<GameObject>();
        foreach (string[] group in groups)
        {
            // One page child per group, all starting active.
            GameObject page = Child(parent, group[0]);
            for (int i = 1; i < group.Length; i++)
            {
                // Each row becomes a child with a SettingsElement, named exactly as the string.
                Child<SettingsElement>(page, group[i]);
            }
            // windows keeps the groups' order, which the fixed indexes below rely on.
            settings.windows.Add(page);
        }
        // These indexes must match the groups array; for example, index 4 is "Weights", which
        // becomes levelWeights.
        settings.charSpeed = settings.windows[0];
        settings.battery = settings.windows[1];
        settings.gravity = settings.windows[2];
        settings.bonuses = settings.windows[3];
        settings.levelWeights = settings.windows[4];
        settings.levelObjects = settings.windows[5];
        settings.parallax1 = settings.windows[6];
        settings.parallax2 = settings.windows[7];
        settings.lightMask = settings.windows[8];
        settings.misc = settings.windows[9];
    }

    /// <summary>
    /// A looping music object that follows the music setting.
    /// </summary>
    static GameObject Music(GameObject parent, string name, bool active)
    {
        // The active flag only decides whether the object starts on; sound and loop are set either
        // way.
        var music = Child<PlayAudioClip>(parent, name, active);
        music.sound = true;
        music.loop = true;
        return music.gameObject;
    }

    static SoundOffEffect SoundSwitch(GameObject parent, string name)
    {
        var soundSwitch = Child<SoundOffEffect>(parent, name);
        // The off effect is an active child of the switch.
        soundSwitch.offEffect = Child<SpriteRenderer>(soundSwitch.gameObject, "offEffect").gameObject;
        return soundSwitch;
    }

    /// <summary>
    /// Three ground fields, fieldWidth apart; each holds the spawn lines at the hero's heights.
    /// </summary>
    static FieldMover Ground(GameObject game)
    {
        // Three fields are created and spaced by fieldWidth as the freshly added FieldMover holds
        // it, so a width of 1000 would put them at x 0, 1000 and 2000.
        var ground = Child<FieldMover>(game, "Ground");
        ground.fields = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject field = Child(ground.gameObject, "field" + i);
            // The spacing comes from the component's starting value; nothing in this scene sets
            // fieldWidth.
            field.transform.localPosition = new Vector3(i * ground.fieldWidth, 0, 0);
            field.AddComponent<SpriteRenderer>();
            var container = Child<SpawnContainer>(field, "SpawnContainer");
            container.top = Child(container.gameObject, "top");
            // Both lines sit in the container's local space: top at y 390, bottom at y 165.
            container.top.transform.localPosition = new Vector3(0, 390, 0);
            container.bottom = Child(container.gameObject, "bottom");
            container.bottom.transform.localPosition = new Vector3(0, 165, 0);
            ground.fields[i] = field;
        }
        return ground;
    }

    /// <summary>
    /// Four islands (a glow as child 1, the day number as child 4), four gifts with their reward
    /// sprite, the seven rewards.
    /// </summary>
    static void BuildDailyRewards(GameObject parent, GameObject menu, FlexibleCamera flexibleCamera)
    {
        var daily = parent.AddComponent<DailyRewards>();
        daily.cameraFlex = flexibleCamera;
        daily.mainMenu = menu;
        // Four islands named "island0" to "island3".
        daily.islands = Children(parent, "island", 4);
        foreach (GameObject island in daily.islands)
        {
            // Child order island, glow, gift, shadow, day puts the glow at index 1 and the day
            // text at index 4, as the summary states, so the order of these calls matters.
            Child(island, "island");
            Child<SpriteRenderer>(island, "glow");
            Child(island, "gift");
            Child(island, "shadow");
            Child<TextMesh>(island, "day");
        }
        // Four gift objects, each with an Animator and a "reward" sprite child.
        daily.giftObjects = Children(parent, "giftObject", 4);
        foreach (GameObject gift in daily.giftObjects)
        {
            gift.AddComponent<Animator>();
            Child<SpriteRenderer>(gift, "reward");
        }
        // Seven sprites, matched by index to the seven texts below.
        daily.rewardsImages = Blanks<Sprite>("reward", 7);
        daily.rewardsTexts = new[] { "3 coins", "5 coins", "7 coins", "10 coins", "15 coins", "20 coins", "25 coins" };
        daily.light = Child<SpriteRenderer>(parent, "light").gameObject;
        daily.claimButton = Child<Animator>(parent, "claimButton").gameObject;
        // The congratulations window starts inactive, with a reward sprite and a text as its
        // children.
        daily.congratulationsWindow = Child(parent, "congratulationsWindow", false);
        Child<SpriteRenderer>(daily.congratulationsWindow, "reward");
        Child<TextMesh>(daily.congratulationsWindow, "text");
    }
}
