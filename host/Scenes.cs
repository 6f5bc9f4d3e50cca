// The editor's scenes and prefabs, built in code: the objects, components and serialized fields
// that the scripts read, with blank placeholder sprites and clips, and every button wired to the
// method the game wrote for it. Build order: Splash (0), Gameplay (1), Character (2).
using System;
using System.Collections.Generic;
using System.Reflection;
using BeltezaGames;
using DranoVel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Number of character prefabs; the prefab array, the restore panel's character and achievement
    /// arrays and the loop that fills them all use this size.
    /// </summary>
    public const int CharacterCount = 9;

    /// <summary>
    /// These prefabs are made once by Register and shared by every scene build that uses them.
    /// </summary>
    static GameObject[] characters;
    static GameObject[] missiles;
    static GameObject[] ghosts;
    static GameObject missileExplosion;
    static GameObject playerExplosion;
    static GameObject ghostExplosion;
    static GameObject coin;
    static GameObject shield;
    static GameObject booster;

    /// <summary>
    /// Makes the prefabs and registers the three scenes; call once after Engine.Reset.
    /// </summary>
    public static void Register()
    {
        // Prefabs are made before the scenes are added, since the scene builders read these static
        // fields.
        characters = new GameObject[CharacterCount];
        for (int i = 0; i < CharacterCount; i++)
        {
            characters[i] = Character(i);
        }

        // Three levels: missile i and ghost i share an index, and each missile's _ghostType is set
        // to that same index.
        missiles = new GameObject[3];
        ghosts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            missiles[i] = Missile(i);
            ghosts[i] = Ghost(i);
        }

        missileExplosion = Effect("MissileExplosion");
        playerExplosion = Effect("PlayerExplosion");
        ghostExplosion = Effect("GhostExplosion");
        // Each item pairs an ItemType with the indicator component added to it.
        coin = Item("Coin", ItemType.Coin, typeof(CoinIndicator));
        shield = Item("Shield", ItemType.Protector, typeof(PowerIndicator));
        booster = Item("Booster", ItemType.Booster, typeof(BoosterIndicator));

        // Only the builder methods are passed here; no scene object exists until a builder runs.
        Engine.AddScene("Splash", BuildSplash);
        Engine.AddScene("Gameplay", BuildGameplay);
        Engine.AddScene("Character", BuildCharacter);
    }

    #region Prefabs
    static GameObject Character(int i)
    {
        // For i = 3 this gives price 300, speed 3, turn 30, a collider triangle of size 1.8 and
        // not free; only index 0 is free, at price 0.
        var go = Engine.Prefab("Char_" + i);
        go.AddComponent<SpriteRenderer>().sprite = Blank(go.name);
        go.AddComponent<PolygonCollider2D>().points = Outline(1.5f + 0.1f * i);
        var info = go.AddComponent<CharacterInfo>();
        info.characterSequenceNumber = i;
        info.isFree = i == 0;
        info.characterPrice = 100 * i;
        info.speed = i;
        info.turn = 10 * i;
        // Three frame sprites and a dead sprite named after the prefab, so character 3 gets
        // "Char_3_0" to "Char_3_2" and "Char_3_dead".
        info._sprites = new[] { Blank(go.name + "_0"), Blank(go.name + "_1"), Blank(go.name + "_2") };
        info._dead = Blank(go.name + "_dead");
        return go;
    }

    /// <summary>
    /// Missiles fly faster than the player can and turn slower, as their headers ask.
    /// </summary>
    static GameObject Missile(int i)
    {
        var go = Engine.Prefab("Missile_" + i);
        // The "Enemy" tag sets missiles apart from the "DeadGhost" and "Item" tags on the other
        // prefabs.
        go.tag = "Enemy";
        go.AddComponent<SpriteRenderer>().sprite = Blank(go.name);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 1;
        // For i = 2 the moving speed runs from 56 to 59 with difficultyIndex 2; the turning speed
        // is 20 to 30 at every level.
        Set(go.AddComponent<MissileController>(), ("difficultyIndex", i), ("_ghostType", i),
            ("minMovingSpeed", 52f + 2 * i), ("maxMovingSpeed", 55f + 2 * i),
            ("minRotatingSpeed", 20f), ("maxRotatingSpeed", 30f));
        go.AddComponent<EnemyIndicator>();
        return go;
    }

    static GameObject Ghost(int i)
    {
        var go = Engine.Prefab("Ghost_" + i);
        go.tag = "DeadGhost";
        go.AddComponent<SpriteRenderer>().sprite = Blank(go.name);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 1;
        go.AddComponent<DeadGhostController>();
        return go;
    }

    static GameObject Effect(string name)
    {
        var go = Engine.Prefab(name);
        // A one-second particle lifetime, the same length as the ObjectTimer's _duration below.
        go.AddComponent<ParticleSystem>().main.startLifetimeMultiplier = 1;
        go.AddComponent<ParticleController>();
        Set(go.AddComponent<ObjectTimer>(), ("_duration", 1f));
        return go;
    }

    static GameObject Item(string name, ItemType type, Type indicator)
    {
        var go = Engine.Prefab(name);
        go.tag = "Item";
        go.AddComponent<SpriteRenderer>().sprite = Blank(name);
        // Items get a collider of radius 2, twice the radius 1 of missiles and ghosts.
        go.AddComponent<CircleCollider2D>().radius = 2;
        go.AddComponent<ItemController>().itemType = type;
        // Added by Type, since the indicator class differs from item to item.
        go.AddComponent(indicator);
        return go;
    }
    #endregion

    #region Scenes
    static void BuildSplash()
    {
        new GameObject("logo").AddComponent<SpriteRenderer>().sprite = Blank("logo");
        new GameObject("InitializeMaster").AddComponent<InitializeMaster>();

        var sound = new GameObject("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<AudioSource>();
        var sm = sound.AddComponent<SoundManager>();
        // Every public field of type SoundManager.Sound gets a blank clip named after the field:
        // "background" lasts 60 seconds, any other 2.
        foreach (var field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(SoundManager.Sound))
            {
                field.SetValue(sm, new SoundManager.Sound { clip = Clip(field.Name, field.Name == "background" ? 60 : 2) });
            }
        }

        new GameObject("ScoreManager").AddComponent<ScoreManager>();
        new GameObject("CoinManager").AddComponent<CoinManager>();
        new GameObject("DailyRewardManager").AddComponent<DailyRewardManager>();
        // CharacterManager receives the same prefab array that the restore panel and the player's
        // sprites read from.
        new GameObject("CharacterManager").AddComponent<CharacterManager>().characters = characters;
        new GameObject("AdsManager").AddComponent<AdsManager>();
        new GameObject("AdmobManager").AddComponent<AdmobManager>();
        new GameObject("ChartboostAds").AddComponent<ChartboostAds>();
        new GameObject("FacebookManager").AddComponent<FacebookManager>();
    }

    static void BuildGameplay()
    {
        // Declared early as null so the testBtn lambda can capture it; the lambda reads it only
        // when clicked, after gm is assigned near the end of this method.
        GameManager gm = null;
        var camera = MainCamera();
        var canvas = Ui("Canvas", null).transform;
        var bg = Ui("background", canvas).AddComponent<RawImage>();

        // The player, with its protector, trail and the dead body shown when it dies.
        var player = new GameObject("player");
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<PolygonCollider2D>().points = Outline(1.5f);
        // The player's frame sprites are taken from character 0's prefab when the scene is built.
        Set(player.AddComponent<ChangeSprite>(), ("_sprites", characters[0].GetComponent<CharacterInfo>()._sprites));
        var pc = player.AddComponent<PlayerController>();
        var flying = player.AddComponent<AudioSource>();
        flying.clip = Clip("flying", 1);
        flying.loop = true;
        // The flying sound loops from the moment the scene is built.
        flying.Play();
        player.AddComponent<FlyingSound>();
        // The Fly clip fires UpdateSprite 0.1 seconds into each 0.3-second clip.
        var fly = new AnimationClip { name = "Fly", length = 0.3f };
        fly.AddEvent(new AnimationEvent { functionName = "UpdateSprite", time = 0.1f });
        player.AddComponent<Animator>().clips = new List<AnimationClip> { fly };
        var protector = Child("protector", player.transform);
        protector.AddComponent<SpriteRenderer>().sprite = Blank("protector");
        var trail = Child("trail", player.transform);
        trail.AddComponent<ParticleSystem>();
        var deadBody = Child("deadBody", player.transform);
        deadBody.AddComponent<Rigidbody2D>();
        deadBody.AddComponent<SpriteRenderer>();
        deadBody.AddComponent<Deadbody>();
        // The dead body starts hidden under the player and is handed to PlayerController as
        // _deadBody.
        deadBody.SetActive(false);
        // CameraController gets the player object and the background RawImage.
        Set(camera.AddComponent<CameraController>(), ("player", player), ("_bg", bg));

        // UIManager comes before GameManager, so its Start runs first.
        var ui = Ui("UIManager", canvas).AddComponent<UIManager>();

        var coinDisplay = Ui("_coinDisplay", canvas);
        var bestScoreTxt = Label("bestScoreTxt", coinDisplay);
        var mainMenuCoinsTxt = Label("_mainMenuCoinsTxt", coinDisplay);
        Btn("coinShopBtn", coinDisplay, ui.OpenCoinShop);
        var playBtn = Btn("playBtn", canvas, ui.PlayBtn);
        // The restart button passes 0.5 to RestartBtn; both menu ad buttons pass 0 to
        // WatchAdforCoinsBtn, while the coin shop's watch button passes 1.
        var restartBtn = Btn("restartBtn", canvas, () => ui.RestartBtn(0.5f));
        var watchAdBtn = Btn("watchAdforCoinsBtn", canvas, () => ui.WatchAdforCoinsBtn(0));
        var dailyRewardUI = Btn("dailyRewardUI", canvas, ui.DailyRewardBtn);
        var rewardText = Label("rewardText", dailyRewardUI);
        var watchAdBtn2 = Btn("watchAdforCoinsBtn2", dailyRewardUI, () => ui.WatchAdforCoinsBtn(0));

        var gameplayUI = Ui("gameplayUI", canvas);
        var scoreTxt = Label("scoreTxt", gameplayUI);
        var coinsTxt = Label("coinsTxt", gameplayUI);
        Btn("pauseBtn", gameplayUI, ui.PauseBtn);

        // A false third argument to Ui creates the window inactive, so this popup starts hidden.
        var pauseWindow = Ui("_pauseWindow", canvas, false);
        Btn("resumeBtn", pauseWindow, ui.PlayBtn);

        // The menu's buttons: shown at the start and at game over, hidden while playing.
        var gameOverUI = Ui("gameOverUI", canvas);
        Btn("characterBtn", gameOverUI, ui.CharacterBtn);
        Btn("leaderboardBtn", gameOverUI, ui.ShowLeaderboard);
        Btn("settingBtn", gameOverUI, ui.SettingBtn);
        Btn("testBtn", gameOverUI, () => gm.Test());
        var gameOverWindow = Ui("_gameOverWindow", canvas, false);
        // The six score labels follow the order of scoreNames, which the UIManager wiring below
        // relies on: scores[0] is _missileCount through scores[5], _totalScore.
        var scores = new Text[6];
        string[] scoreNames = { "_missileCount", "_itemCount", "_missileScore", "_itemScore", "_timeScore", "_totalScore" };
        for (int i = 0; i < scores.Length; i++)
        {
            scores[i] = Label(scoreNames[i], gameOverWindow);
        }
        Btn("homeBtn", gameOverWindow, ui.HomeOnGameOver);
        var shareBtn = Btn("_shareScButton", gameOverWindow, ui.ScreenshotAndScore, false);

        // The joystick's rect: 400 pixels square from (140, 140), its pivot at the bottom left.
        var joystickContainer = Ui("virtualJoystickContainer", canvas);
        var joystickObj = Ui("joystick", joystickContainer);
        var joystickRect = (RectTransform)joystickObj.transform;
        joystickRect.pivot = Vector2.zero;
        joystickRect.sizeDelta = new Vector2(400, 400);
        joystickRect.position = new Vector3(140, 140, 0);
        joystickObj.AddComponent<Image>();
        Ui("knob", joystickObj).AddComponent<Image>();
        var joystick = joystickObj.AddComponent<VirtualJoystick>();

        var settingUI = Ui("settingUI", canvas);
        // The same two clips are handed to UIManager as settingUI_Hide and settingUI_Show.
        var hide = new AnimationClip { name = "SettingUI_Hide", length = 0.5f };
        var show = new AnimationClip { name = "SettingUI_Show", length = 0.5f };
        settingUI.AddComponent<Animator>().clips = new List<AnimationClip> { hide, show };
        var soundOnBtn = Btn("soundOnBtn", settingUI, ui.ToggleSound);
        var soundOffBtn = Btn("soundOffBtn", settingUI, ui.ToggleSound);
        var musicOnBtn = Btn("musicOnBtn", settingUI, ui.ToggleMusic);
        var musicOffBtn = Btn("musicOffBtn", settingUI, ui.ToggleMusic);
        Btn("rateBtn", settingUI, ui.RateAppBtn);
        Btn("moreAppsBtn", settingUI, ui.MoreAppsBtn);
        var settingsLogin = Btn("_settingsLogin", settingUI, ui.LogInToFB);
        var settingsLogout = Btn("_settingsLogout", settingUI, ui.LogoutToFB, false);
        // Made with no listener because the restore panel it opens is created afterwards; its
        // listener is added once restoreInfo exists.
        var restoreButton = Btn("_RestoreButton", settingUI, null);
        Btn("backBtn", settingUI, ui.BackBtn);

        var restore = new GameObject("RestoreCharacters").AddComponent<RestoreCharacters>();
        var restoreInfo = Ui("_RestoreInfo", canvas, false);
        restoreButton.GetComponent<Button>().onClick.AddListener(() => restoreInfo.SetActive(true));
        var restoreInfoText = Label("_restoreInfoText", restoreInfo);
        Btn("gameCenterTestBtn", restoreInfo, restore.Test);
        Btn("fetchAchievementsBtn", restoreInfo, restore.FetchAchievements);
        Btn("restoreCharactersBtn", restoreInfo, restore.RestorChars);
        Btn("showAchievementsBtn", restoreInfo, restore.ShowAchievements);
        Btn("resetAchievementsBtn", restoreInfo, restore.Reset);
        Btn("closeRestoreInfoBtn", restoreInfo, ui.CloseRestoreInfo);
        // Restore gets each character's CharacterInfo and one achievement id per index, so index 4
        // pairs with "achievement_char_4".
        var chars = new CharacterInfo[CharacterCount];
        var achievements = new string[CharacterCount];
        for (int i = 0; i < CharacterCount; i++)
        {
            chars[i] = characters[i].GetComponent<CharacterInfo>();
            achievements[i] = "achievement_char_" + i;
        }
        Set(restore, ("_chars", chars), ("_text", restoreInfoText), ("_achievements", achievements));

        var loginPopup = Ui("_LoginPopup", canvas, false);
        Btn("loginBtn", loginPopup, ui.LogInToFB);
        Btn("closeLoginPopupBtn", loginPopup, () => loginPopup.SetActive(false));

        var coinShop = Ui("_coinShop", canvas, false);
        var coinShopWatch = Btn("_coinShopWatchButton", coinShop, () =>
        {
            ui.OnWatchVideo();
            ui.WatchAdforCoinsBtn(1);
        });
        Btn("closeCoinShopBtn", coinShop, ui.CloseCoinShop);

        var topScores = Ui("_topScores", canvas, false);
        var highscoresTxt = Label("highscoresTxt", topScores);
        Btn("closeTopScoresBtn", topScores, () => topScores.SetActive(false));
        Set(new GameObject("AndroidLeaderboard").AddComponent<AndroidLeaderboard>(), ("_highscoresText", highscoresTxt));

        var rewardedCoinsUI = RewardedCoinsPanel(canvas);
        Set(Ui("Debugger", canvas).AddComponent<Debugger>(), ("_text", Label("debugText", canvas)));

        // The controllers are wired after every object exists, since several fields refer to
        // objects made further down.
        Set(pc, ("virtualJoystick", joystick), ("playerExplosionPrefab", playerExplosion), ("protector", protector),
            ("trail", trail), ("_deadBody", deadBody));
        // UIManager's fields are matched by exact name; a name found neither on UIManager nor on
        // its base classes makes Set throw.
        Set(ui, ("soundOnBtn", soundOnBtn), ("soundOffBtn", soundOffBtn), ("musicOnBtn", musicOnBtn),
            ("musicOffBtn", musicOffBtn), ("playBtn", playBtn), ("restartBtn", restartBtn), ("settingUI", settingUI),
            ("gameOverUI", gameOverUI), ("rewardText", rewardText), ("dailyRewardUI", dailyRewardUI),
            ("rewardedCoinsUI", rewardedCoinsUI), ("watchAdforCoinsBtn", watchAdBtn), ("watchAdforCoinsBtn2", watchAdBtn2),
            ("gameplayUI", gameplayUI), ("_pauseWindow", pauseWindow), ("_RestoreButton", restoreButton),
            ("_RestoreInfo", restoreInfo), ("_LoginPopup", loginPopup), ("_coinShop", coinShop),
            ("_coinShopWatchButton", coinShopWatch.GetComponent<Button>()), ("bestScoreTxt", bestScoreTxt),
            ("scoreTxt", scoreTxt), ("coinsTxt", coinsTxt), ("_mainMenuCoinsTxt", mainMenuCoinsTxt),
            ("_restoreInfoText", restoreInfoText), ("virtualJoystickContainer", joystickContainer),
            ("_gameOverWindow", gameOverWindow), ("_coinDisplay", coinDisplay), ("_topScores", topScores),
            ("_settingsLogin", settingsLogin), ("_settingsLogout", settingsLogout), ("_missileCount", scores[0]),
            ("_itemCount", scores[1]), ("_missileScore", scores[2]), ("_itemScore", scores[3]),
            ("_timeScore", scores[4]), ("_totalScore", scores[5]), ("settingUI_Hide", hide), ("settingUI_Show", show));

        // Off-screen indicators: one per object that can be tracked at once, pointing at the centre.
        var indicators = Ui("OffscreenIndicator", canvas);
        var center = Ui("center", indicators);
        center.transform.position = new Vector3(540, 960, 0);
        // Each indicator kind gets its own five inactive rects, named "enemyIndicator_0" to
        // "enemyIndicator_4" and so on.
        Set(indicators.AddComponent<OffscreenIndicator>(), ("EnemyIndicator", Indicators("enemyIndicator", indicators)),
            ("_coinIndicator", Indicators("coinIndicator", indicators)), ("_powerIndicator", Indicators("powerIndicator", indicators)),
            ("_boosterIndicator", Indicators("boosterIndicator", indicators)), ("center", center.transform));

        gm = new GameObject("GameManager").AddComponent<GameManager>();
        // GameManager gets three background colors, the explosion and item prefabs, the three
        // missile prefabs, the joystick and the share button.
        Set(gm, ("backgroundColors", new[] { new Color(0.1f, 0.1f, 0.3f), new Color(0.3f, 0.1f, 0.2f), new Color(0.1f, 0.3f, 0.2f) }),
            ("missileExplosionPrefab", missileExplosion), ("coinPrefab", coin), ("protectorPrefab", shield),
            ("boosterPrefab", booster), ("missiles", missiles), ("_virtualJoystick", joystick), ("_shareScButton", shareBtn));

        // One pool per ghost prefab, so deadGhostPools[i] copies ghost i; Pool sets each to five
        // copies.
        var deadGhostPools = new PoolManager[ghosts.Length];
        for (int i = 0; i < ghosts.Length; i++)
        {
            deadGhostPools[i] = Pool("deadGhostPool_" + i, ghosts[i]);
        }
        Set(new GameObject("PoolDeadGhosts").AddComponent<PoolDeadGhosts>(), ("_poolDeadClone", deadGhostPools));
        // Ghost explosions come from a single pool of the ghost explosion prefab.
        Set(new GameObject("GhostExplode").AddComponent<GhostExplode>(), ("_ghostExplode", Pool("ghostExplosionPool", ghostExplosion)));
        new GameObject("CoinOnGameplay").AddComponent<CoinOnGameplay>();
        new GameObject("GoToURL").AddComponent<GoToURL>();
        new GameObject("UniShare").AddComponent<UniShare>();
        new GameObject("BackgroundControl").AddComponent<BackgroundControl>();
    }

    static void BuildCharacter()
    {
        // The character scene makes its own camera, canvas and UIManager, and wires only three
        // UIManager fields.
        MainCamera();
        var canvas = Ui("Canvas", null).transform;
        var ui = Ui("UIManager", canvas).AddComponent<UIManager>();
        var scroller = new GameObject("CharacterScroller").AddComponent<CharacterScroller>();

        var coinStore = Ui("_coinStore", canvas, false);
        Btn("closeCoinStoreBtn", coinStore, () => coinStore.SetActive(false));
        var totalCoinsTxt = Label("totalCoinsTxt", canvas);
        // The scroller's fields are matched by name, "selectButon" included as spelled; the fade
        // color is white at 0.3 alpha and the full color opaque white.
        Set(scroller, ("totalCoinsTxt", totalCoinsTxt), ("characterPriceTxt", Label("characterPriceTxt", canvas)),
            ("speedBonus", Label("speedBonus", canvas)), ("turnBonus", Label("turnBonus", canvas)),
            ("priceImg", Ui("priceImg", canvas).AddComponent<Image>()),
            ("selectButon", Btn("selectButon", canvas, scroller.SelectButton).GetComponent<Button>()),
            ("unlockButton", Btn("unlockButton", canvas, scroller.UnlockButton).GetComponent<Button>()),
            ("_coinStore", coinStore), ("_previous", Ui("previousArrow", canvas).AddComponent<Image>()),
            ("_next", Ui("nextArrow", canvas).AddComponent<Image>()), ("_fade", new Color(1, 1, 1, 0.3f)),
            ("_fullColor", Color.white));
        Btn("backBtn", canvas, scroller.Back);
        Btn("testBtn", canvas, scroller.Test);

        // dailyRewardUI here is a bare panel with no buttons or label.
        Set(ui, ("dailyRewardUI", Ui("dailyRewardUI", canvas)), ("rewardedCoinsUI", RewardedCoinsPanel(canvas)),
            ("_mainMenuCoinsTxt", totalCoinsTxt));
    }
    #endregion

    #region Helpers
    static GameObject MainCamera()
    {
        // The camera sits at z = -10 in front of the z = 0 plane, with an orthographic half-height
        // of 50 units.
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 50;
        return camera;
    }

    /// <summary>
    /// Used by both the gameplay and the character scene: a panel, its coin label and a close
    /// button that hides the panel.
    /// </summary>
    static GameObject RewardedCoinsPanel(Transform canvas)
    {
        var panel = Ui("rewardedCoinsUI", canvas);
        Set(panel.AddComponent<RewardedCoinsController>(), ("rewardedCoinsTxt", Label("rewardedCoinsTxt", panel)));
        Btn("closeRewardedCoinsBtn", panel, () => panel.SetActive(false));
        return panel;
    }

    static PoolManager Pool(string name, GameObject prefab)
    {
        // Every pool is set to five copies of its prefab.
        return Set(new GameObject(name).AddComponent<PoolManager>(), ("_prefab", prefab), ("_count", 5));
    }

    static RectTransform[] Indicators(string name, GameObject parent)
    {
        // Five rects per kind, all created inactive.
        var list = new RectTransform[5];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = (RectTransform)Ui(name + "_" + i, parent, false).transform;
        }
        return list;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static GameObject Ui(string name, object parent, bool active = true)
    {
        // UI objects carry a RectTransform from the start.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            // The parent may be a Transform or a GameObject; any other type fails the cast.
            go.transform.parent = parent as Transform ?? ((GameObject)parent).transform;
        }
        // Inactive objects are still made and parented, so they can be shown later with
        // SetActive(true).
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, object parent, string text = "")
    {
        var label = Ui(name, parent).AddComponent<Text>();
        // Labels start with empty text unless a text is passed.
        label.text = text;
        return label;
    }

    static GameObject Btn(string name, object parent, UnityAction onClick, bool active = true)
    {
        var go = Ui(name, parent, active);
        // Each button gets an Image alongside its Button.
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // A null action leaves the button without a listener, so one can be added later.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return go;
    }

    static Sprite Blank(string name)
    {
        // A placeholder sprite carries only its name.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name, float length)
    {
        // The clip's length is in seconds; its name is the only other data it holds.
        return new AudioClip { name = name, length = length };
    }

    static Vector2[] Outline(float size)
    {
        // An upward triangle: for size 1.5 the points are (0, 1.5), (-1.2, -1.5) and (1.2, -1.5).
        return new[] { new Vector2(0, size), new Vector2(-0.8f * size, -size), new Vector2(0.8f * size, -size) };
    }

    /// <summary>
    /// Sets serialized fields by name, as the editor's inspector does.
    /// </summary>
    static T Set<T>(T target, params (string name, object value)[] fields) where T : Component
    {
        foreach (var (name, value) in fields)
        {
            FieldInfo field = null;
            // Walks from the runtime type up through its base classes, so private fields declared
            // on a base class are found too; if no class has the name, type becomes null after
            // object and the next GetField throws.
            for (var type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // The value is stored as given; if its type does not fit the field, SetValue throws.
            field.SetValue(target, value);
        }
        return target;
    }
    #endregion
}
