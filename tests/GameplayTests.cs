/*
 * Plays the main game through the engine's touches, frames and timed runs, and checks movement,
 * the camera, missiles, items, ghosts, deaths, scores and pausing. Each fact begins at the menu
 * that GameTest leaves. PlayAway, Select, PickUp and RunSafely set positions or state directly and
 * then step the engine, so only the behaviour under test can happen. Missiles are looked up by
 * type each time, since they spawn and burst as play runs. Effects and Music are the first and
 * second AudioSource on the SoundManager object.
 */
using System;
using System.Linq;
using BeltezaGames;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    /// <summary>
    /// After 3.5 seconds of play the score text reads 3, the background music is playing, and the
    /// camera's background colour changes between 3 and 3.5 seconds.
    /// </summary>
    [Fact]
    public void PlayStartsTheGameAndCountsTheScore()
    {
        Tap("playBtn");
        Engine.Run(3);
        Color before = Camera.main.backgroundColor;
        Engine.Run(0.5f);

        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Assert.True(Shown("gameplayUI") && Shown("joystick"));
        Assert.False(Shown("playBtn") || Shown("_coinDisplay"));
        Assert.Equal("3", TextOf("scoreTxt"));
        Assert.True(Music.isPlaying && Music.clip == SoundManager.Instance.background.clip);
        Assert.NotEqual(before, Camera.main.backgroundColor);
    }

    [Fact]
    public void DragSteersThePlayerAndTheCameraFollows()
    {
        Select(3);
        Tap("playBtn");
        // The drag goes 200 pixels right along one row of the screen, and the turn sound must play
        // within 0.1 seconds.
        Engine.Touch(340, 340);
        Engine.Drag(540, 340);
        Engine.Run(0.1f);
        Assert.True(Played(SoundManager.Instance.turn));

        Engine.Release();
        // After the release the player may keep turning for 1.5 seconds. The next 0.2 seconds must
        // add no turn sounds, and the player's up must then be within 2 degrees of world right.
        Engine.Run(1.5f);
        Transform player = PlayerController.Instance.transform;
        int turns = Effects.oneShots.Count(c => c == SoundManager.Instance.turn.clip);
        Engine.Run(0.2f);

        Assert.True(Vector3.Angle(player.up, Vector3.right) < 2);
        // The speed expected for Char_3 is 53 plus the _boost field, to a tenth.
        Assert.Equal(53 + PlayerController.Instance._boost, player.GetComponent<Rigidbody2D>().velocity.magnitude, 0.1);
        Assert.Equal(turns, Effects.oneShots.Count(c => c == SoundManager.Instance.turn.clip));
        Assert.Equal(player.position.x, Camera.main.transform.position.x, 0.01);
        Assert.Equal(player.position.y, Camera.main.transform.position.y, 0.01);
        // The background texture scrolls with the player at 0.005 UV per world unit, so a player
        // at x 400 gives a uvRect.x of 2.
        Assert.Equal(player.position.x * 0.005f, Find("background").GetComponent<UnityEngine.UI.RawImage>().uvRect.x, 0.01);
    }

    [Fact]
    public void MissilesComeOffScreenHomeInAndBurstWhenOld()
    {
        // The test waits frame by frame for the first spawn. The spawn point must be more than 0.2
        // viewport widths or heights beyond the screen, and the missile's indicator is then pinned
        // to a screen edge.
        Tap("playBtn");
        Engine.Run(1);
        while (Missiles().Length == 0)
        {
            Engine.Frame(1 / 60f);
        }
        MissileController missile = Missiles()[0];
        Vector3 seen = Camera.main.WorldToViewportPoint(missile.transform.position);
        Assert.True(seen.x < -0.2f || seen.y < -0.2f || seen.x > 1.2f || seen.y > 1.2f);
        Engine.Run(0.1f);
        Assert.True(OnEdge(Find("enemyIndicator_0").transform));

        // A missile set 60 units to the player's right must turn its nose to within 5 degrees of
        // the player in 0.3 seconds.
        missile.transform.position = PlayerController.Instance.transform.position + new Vector3(60, 0, 0);
        Engine.Run(0.3f);
        Vector3 toPlayer = PlayerController.Instance.transform.position - missile.transform.position;
        Assert.True(Vector3.Angle(missile.transform.up, toPlayer) < 5);

        // 10.5 seconds of RunSafely, which is 42 quarters, must yield exactly five missiles, all
        // at difficulty 0, each with an indicator on the edge.
        RunSafely(10.5f);
        Assert.Equal(5, Missiles().Length);
        Assert.All(Missiles(), m => Assert.Equal(0, m.difficultyIndex));
        Assert.All(Enumerable.Range(0, 5), i => Assert.True(OnEdge(Find("enemyIndicator_" + i).transform)));

        // After 3.75 more seconds the first missile's last placed position is kept. Within the
        // next 0.5 seconds the missile must burst into an active GhostExplosion within 30 units of
        // that point.
        RunSafely(3.75f);
        Vector3 last = missile.transform.position;
        RunSafely(0.5f);
        Assert.Contains(Engine.Objects, o => o.name == "GhostExplosion(Clone)" && o.activeSelf
            && Vector3.Distance(o.transform.position, last) < 30);
    }

    [Fact]
    public void ItemsAppearAndWorkWhenPickedUp()
    {
        // 5.5 seconds of play must spawn five each of coins, shields and boosters within 50 units
        // of the origin, with indicators up to index 4 pinned to the edges.
        Transform player = PlayAway();
        RunSafely(5.5f);
        var items = UnityEngine.Object.FindObjectsOfType<ItemController>();
        Assert.All(new[] { ItemType.Coin, ItemType.Protector, ItemType.Booster }, t => Assert.Equal(5, items.Count(i => i.itemType == t)));
        Assert.All(items, i => Assert.True(i.transform.position.magnitude <= 50));
        Assert.All(new[] { "coin", "power", "booster" }, n => Assert.True(OnEdge(Find(n + "Indicator_4").transform)));

        // A coin adds 10 coins and counts as one collected item.
        PickUp(items.First(i => i.itemType == ItemType.Coin), player);
        Assert.Equal(10, CoinManager.Instance.Coins);
        Assert.Equal("10", TextOf("coinsTxt"));
        Assert.Equal(1, ScoreManager.Instance.ItemCollected);

        PickUp(items.First(i => i.itemType == ItemType.Booster), player);
        Engine.Run(1);
        // A booster lifts the speed to 59 within a second.
        Assert.Equal(59, player.GetComponent<Rigidbody2D>().velocity.magnitude, 0.1);

        PickUp(items.First(i => i.itemType == ItemType.Protector), player);
        // RunSafely rounds up to whole quarters, so the shield is checked between protectTime -
        // 0.5 and protectTime - 0.25 seconds after pickup, and again one second later, when it has
        // run out.
        RunSafely(GameManager.Instance.protectTime - 0.5f);
        Assert.True(Shown("protector"));
        RunSafely(1);
        Assert.False(Shown("protector"));

        // A second shield takes a missile hit: the shield goes and the game keeps playing.
        PickUp(items.Last(i => i.itemType == ItemType.Protector), player);
        Missiles()[0].transform.position = player.position;
        Engine.Run(0.1f);
        Assert.False(Shown("protector"));
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    /// <summary>
    /// The shield picked up after 4.25 seconds is the one the ghost hit later removes. Two missiles
    /// put on one point 30 units below the player must both vanish in one frame and count as two
    /// explosions. They leave two Ghost_0 clones that rotate every frame.
    /// </summary>
    [Fact]
    public void MissilesThatMeetBurstIntoGhosts()
    {
        Transform player = PlayAway();
        RunSafely(4.25f);
        var shield = UnityEngine.Object.FindObjectsOfType<ItemController>().First(i => i.itemType == ItemType.Protector);
        PickUp(shield, player);
        MissileController a = Missiles()[0], b = Missiles()[1];
        a.transform.position = b.transform.position = player.position - new Vector3(0, 30, 0);
        Engine.Frame(1 / 60f);

        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
        Assert.Equal(2, ScoreManager.Instance.MissileExploded);
        var ghosts = Engine.Objects.Where(o => o.name == "Ghost_0(Clone)" && o.activeSelf).ToArray();
        Assert.Equal(2, ghosts.Length);
        Quaternion turned = ghosts[0].transform.rotation;
        Engine.Frame(1 / 60f);
        Assert.NotEqual(turned, ghosts[0].transform.rotation);

        ghosts[0].transform.position = player.position;
        Engine.Frame(1 / 60f);
        Assert.False(Shown("protector"));
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        PickUp(UnityEngine.Object.FindObjectsOfType<ItemController>().First(i => i.itemType == ItemType.Protector), player);

        // Within 3 seconds the ghosts are gone and a GhostExplosion is active.
        RunSafely(3);
        Assert.DoesNotContain(ghosts, g => g.activeSelf);
        Assert.Contains(Engine.Objects, o => o.name == "GhostExplosion(Clone)" && o.activeSelf);
        // The shield taken after the ghost's hit lasts its full time.
        RunSafely(GameManager.Instance.protectTime - 3.5f);
        // RunSafely(3) is exactly 12 quarters, and the later run rounds up by at most a quarter.
        // The shield is therefore checked at most protectTime - 0.25 seconds after it was taken.
        Assert.True(Shown("protector"));
    }

    [Fact]
    public void AMissileHitKillsThePlayerAndShowsTheScores()
    {
        // The login tap takes the name and id from these variables, and no last name is set here.
        Environment.SetEnvironmentVariable("FB_FIRST_NAME", "Six");
        Environment.SetEnvironmentVariable("FB_USER_ID", "6");
        Tap("_settingsLogin");
        Select(4);
        PlayAway();
        Engine.Run(2.1f);
        Missiles()[0].transform.position = PlayerController.Instance.transform.position;
        Engine.Frame(1 / 60f);
        // The frame of the hit is recorded, since sharing later prints it as the screenshot's
        // frame.
        int frame = Time.frameCount;

        Assert.True(Played(SoundManager.Instance.death));
        Assert.True(Find("PlayerExplosion(Clone)").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Shown("deadBody"));
        Assert.Equal("Char_4_dead", Find("deadBody").GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(Music.isPlaying && Music.clip == SoundManager.Instance.gameOver.clip);

        Engine.Run(3);
        Assert.True(Shown("_gameOverWindow") && Shown("_shareScButton"));
        int missiles = ScoreManager.Instance.MissileExploded, items = ScoreManager.Instance.ItemCollected;
        // The total is ten points per exploded missile and per collected item, plus the time
        // score. For 2 missiles, 1 item and a time score of 4 it is 34, and every window label
        // must match these numbers.
        int total = 10 * (missiles + items) + int.Parse(TextOf("_timeScore"));
        Assert.Equal(new[] { missiles, items, 10 * missiles, 10 * items, total }.Select(n => n.ToString()),
            new[] { "_missileCount", "_itemCount", "_missileScore", "_itemScore", "_totalScore" }.Select(TextOf));
        Assert.Equal(total, ScoreManager.Instance.BestScore);
        Tap("_shareScButton");
        Assert.Contains("Share: screenshot of frame " + frame, Printed);
        Tap("leaderboardBtn");
        // The leaderboard lists the logged-in user under _userID_ with id 6 next to this total.
        Assert.Contains("_userID_6 " + total, TextOf("highscoresTxt"));
    }

    [Fact]
    public void PauseStopsTimeAndPlayResumes()
    {
        // A second spent paused leaves the score at 1. Losing focus pauses the game like the
        // button does, and each Space press toggles the time scale between 1 and 0.
        Tap("playBtn");
        Engine.Run(1.5f);
        Tap("pauseBtn");
        Engine.Run(1);
        Assert.True(Shown("_pauseWindow"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, ScoreManager.Instance.Score);

        Tap("resumeBtn");
        Engine.Run(0.1f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("gameplayUI"));

        Engine.Focus(false);
        Assert.True(Shown("_pauseWindow"));
        Assert.Equal(0, Time.timeScale);

        Engine.Press(KeyCode.Space);
        Engine.Frame(1 / 60f);
        Assert.Equal(1, Time.timeScale);
        Engine.Press(KeyCode.Space);
        Engine.Frame(1 / 60f);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void TryAgainStartsPlayAtOnce()
    {
        PlayAway();
        Engine.Run(2.1f);
        Missiles()[0].transform.position = PlayerController.Instance.transform.position;
        Engine.Run(3.1f);
        // Splitting on "Ad:" gives one more piece than there are ads, and only equality matters
        // here. The restart must show no new ad and must be playing within 0.6 seconds.
        int ads = Printed.Split("Ad:").Length;
        Tap("restartBtn");
        Engine.Run(0.6f);

        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Assert.True(Shown("gameplayUI") && Shown("joystick"));
        Assert.False(Shown("playBtn") || Shown("_gameOverWindow"));
        Assert.Equal(ads, Printed.Split("Ad:").Length);
    }

    [Fact]
    public void ThePlayerCyclesThroughTheCharactersSprites()
    {
        // Sampling six times, 0.15 seconds apart, must see exactly Char_2's three animation frames
        // and no other sprite.
        Select(2);
        Tap("playBtn");
        var seen = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 6; i++)
        {
            Engine.Run(0.15f);
            seen.Add(PlayerController.Instance.GetComponent<SpriteRenderer>().sprite.name);
        }

        Assert.Equal(new[] { "Char_2_0", "Char_2_1", "Char_2_2" }, seen.OrderBy(n => n));
    }

    [Fact]
    public void PlayMissileExplosionPlaysAPooledExplosionThere()
    {
        // Exactly one active MissileExplosion clone must sit at the given point, with z 0, and be
        // playing.
        GameManager.Instance.PlayMissileExplosion(new Vector2(5, 7));

        var explosion = Engine.Objects.Single(o => o.name == "MissileExplosion(Clone)" && o.activeSelf);
        Assert.Equal(new Vector3(5, 7, 0), explosion.transform.position);
        Assert.True(explosion.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ItemsMissilesGhostsAndFocusThatChangeNothing()
    {
        // Losing focus in the menu neither pauses the game nor changes its state.
        Engine.Focus(false);
        Assert.Equal(GameState.Prepare, GameManager.Instance.GameState);
        Assert.Equal(1, Time.timeScale);

        Transform player = PlayAway();
        RunSafely(4.25f);
        MissileController a = Missiles()[0], b = Missiles()[1];
        var coin = UnityEngine.Object.FindObjectsOfType<ItemController>().First(i => i.itemType == ItemType.Coin);
        // A missile and a coin on one point leave each other alone. A second missile on the first
        // then makes a ghost, and that ghost on the unshielded player must not end the game.
        a.transform.position = coin.transform.position = player.position - new Vector3(0, 30, 0);
        Engine.Frame(1 / 60f);
        Assert.True(a.gameObject.activeSelf && coin.gameObject.activeSelf);

        b.transform.position = a.transform.position;
        Engine.Frame(1 / 60f);
        Engine.Objects.First(o => o.name == "Ghost_0(Clone)" && o.activeSelf).transform.position = player.position;
        Engine.Run(0.1f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    // Helpers

    static AudioSource Effects => SoundManager.Instance.GetComponents<AudioSource>()[0];

    /// <summary>
    /// Effects and Music are told apart only by component order, first and second.
    /// </summary>
    static AudioSource Music => SoundManager.Instance.GetComponents<AudioSource>()[1];

    static bool Played(SoundManager.Sound sound)
    {
        return Effects.oneShots.Contains(sound.clip);
    }

    static MissileController[] Missiles()
    {
        return UnityEngine.Object.FindObjectsOfType<MissileController>();
    }

    /// <summary>
    /// True when the indicator is active and one anchorMin coordinate is 0 or 1, which puts it on a
    /// screen border.
    /// </summary>
    static bool OnEdge(Transform indicator)
    {
        Vector2 anchor = ((RectTransform)indicator).anchorMin;
        return indicator.gameObject.activeSelf && (anchor.x == 0 || anchor.x == 1 || anchor.y == 0 || anchor.y == 1);
    }

    /// <summary>Plays from far above the items, so that none is picked up on the way.</summary>
    static Transform PlayAway()
    {
        PlayerController.Instance.transform.position = new Vector3(0, 500, 0);
        Tap("playBtn");
        return PlayerController.Instance.transform;
    }

    static void PickUp(ItemController item, Transform player)
    {
        // The item must be gone after a single frame on the player.
        item.transform.position = player.position;
        Engine.Frame(1 / 60f);
        Assert.False(item.gameObject.activeSelf);
    }

    /// <summary>Picks a character as the character scene does, and comes back to the menu.</summary>
    static void Select(int index)
    {
        // Running for one second outlasts the switch to the character scene before back is tapped.
        var info = CharacterManager.Instance.characters[index].GetComponent<CharacterInfo>();
        CharacterManager.Instance.SelectedCharacterIndex = index;
        CharacterManager.Instance.SelectedCharacterSpeed = info.speed;
        CharacterManager.Instance.SelectedCharacterTurn = info.turn;
        Tap("characterBtn");
        Engine.Run(1);
        Tap("backBtn");
        Engine.Run(0.1f);
    }

    /// <summary>Runs in quarter seconds, putting the missiles 300 units from the player after each.</summary>
    static void RunSafely(float seconds)
    {
        // The loop runs whole quarters until t reaches seconds, so 0.6 seconds runs three
        // quarters, or 0.75 seconds. Missile k is put 300 units from the player at 72·k degrees.
        // Five missiles fill the circle, and a sixth would land on the first one's spot at 360
        // degrees.
        for (float t = 0; t < seconds; t += 0.25f)
        {
            Engine.Run(0.25f);
            int k = 0;
            foreach (var m in Missiles())
            {
                m.transform.position = PlayerController.Instance.transform.position + Quaternion.Euler(0, 0, 72 * k++) * new Vector3(0, 300, 0);
            }
        }
    }
}
