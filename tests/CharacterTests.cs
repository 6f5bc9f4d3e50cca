/*
 * Drives the character-selection scene with taps, touches and frame steps, then checks the row
 * positions, labels, sounds, coins and saved state that the game shows. X, Alpha, OpenCharacters
 * and Swipe are the shared probes and gestures. Each fact starts from the menu that the GameTest
 * constructor leaves after its 3.5-second start. A swipe moves the row by whole character slots 5
 * units apart, and Swipe waits out the snap that follows it. Unlocks are checked again after a
 * second engine start that reuses the same prefs file.
 */
using System.IO;
using BeltezaGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : GameTest
{
    /// <summary>
    /// One frame at 60 frames per second, so the touch, the drag and the release in Swipe each land
    /// on a frame of their own.
    /// </summary>
    const float F = 1f / 60f;

    static AudioSource Effects => SoundManager.Instance.GetComponent<AudioSource>();

    /// <summary>
    /// Reads the world x of the clone made from prefab Char_&lt;character&gt;. A value of 0 is
    /// where the row puts the character it shows, as X(1) becomes 0 after one swipe left.
    /// </summary>
    static float X(int character)
    {
        return Find("Char_" + character + "(Clone)").transform.position.x;
    }

    /// <summary>
    /// The tests expect an end arrow at alpha 0.3 when the row is at that end, and at 1 otherwise.
    /// </summary>
    static float Alpha(string arrow)
    {
        return Find(arrow).GetComponent<Image>().color.a;
    }

    /// <summary>
    /// The scene switch lands between 0.45 and 0.55 seconds after the tap, so 0.6 seconds is enough
    /// before asserting the active scene.
    /// </summary>
    static void OpenCharacters()
    {
        Tap("characterBtn");
        Engine.Run(0.6f);
        Assert.Equal("Character", Engine.ActiveScene);
    }

    /// <summary>A horizontal flick of dx pixels in one frame, released, then the snap.</summary>
    static void Swipe(float dx)
    {
        Engine.Touch(540, 960);
        Engine.Frame(F);
        Engine.Drag(540 + dx, 960);
        Engine.Frame(F);
        Engine.Release();
        Engine.Run(0.5f);
    }

    /// <summary>
    /// A Space press in the menu must leave the time scale at 1 when the character button is
    /// tapped. The scene is still Gameplay at 0.45 seconds and is Character by 0.55 seconds.
    /// </summary>
    [Fact]
    public void CharacterButtonOpensTheRowAndASwipeSnapsTheNextOne()
    {
        Engine.Press(KeyCode.Space);
        Engine.Frame(F);
        Tap("characterBtn");
        Assert.Equal(1, Time.timeScale);
        Engine.Run(0.45f);
        Assert.Equal("Gameplay", Engine.ActiveScene);
        Engine.Run(0.1f);

        Assert.Equal("Character", Engine.ActiveScene);
        // Before any swipe the clones are 5 units apart starting at x 0, so Char_3 sits at 15. The
        // third argument compares to three decimals.
        for (int i = 0; i < Scenes.CharacterCount; i++)
        {
            Assert.Equal(5 * i, X(i), 3);
        }
        Assert.Equal("0", TextOf("totalCoinsTxt"));
        Assert.Equal("+0", TextOf("speedBonus"));
        Assert.True(Shown("selectButon") && !Shown("unlockButton") && !Shown("characterPriceTxt"));
        Assert.Equal(0.3f, Alpha("previousArrow"), 3);

        // A 200-pixel flick to the left advances exactly one slot to Char_1. It plays the tick,
        // shows the price 100 and the +1 bonuses, and swaps the select button for the unlock
        // button.
        Swipe(-200);
        Assert.Equal(0, X(1), 3);
        Assert.Contains(SoundManager.Instance.tick.clip, Effects.oneShots);
        Assert.Equal("100", TextOf("characterPriceTxt"));
        Assert.Equal("+1", TextOf("speedBonus"));
        Assert.Equal("+1", TextOf("turnBonus"));
        Assert.True(Shown("unlockButton") && !Shown("selectButon"));
        Assert.Equal(1, Alpha("previousArrow"), 3);

        // From Char_1, a 2000-pixel flick stops at Char_8 rather than running past it, and the
        // dimmed next arrow marks that end of the row.
        Swipe(-2000);
        Assert.Equal(0, X(8), 3);
        Assert.Equal("800", TextOf("characterPriceTxt"));
        Assert.Equal(0.3f, Alpha("nextArrow"), 3);

        // A swipe while the last snap still runs: only the new snap moves the row.
        Engine.Touch(540, 960);
        // An 80-pixel drag and release starts a snap, and only one frame later Swipe begins a new
        // flick before that snap has finished.
        Engine.Frame(F);
        Engine.Drag(620, 960);
        Engine.Frame(F);
        Engine.Release();
        Engine.Frame(F);
        Swipe(200);
        // Rounding X(0)/5 and multiplying by 5 gives back X(0) only when Char_0 sits on a whole
        // slot. A row left halfway, say at -37.5, rounds to -40 and fails.
        Assert.Equal(System.Math.Round(X(0) / 5) * 5, X(0), 3);
    }

    /// <summary>
    /// The 777 coins from the test button fall short of Char_8's 800, so the tap plays the error
    /// sound, opens the coin store and keeps the coins. A 1400-pixel flick back then reaches a
    /// character costing 100, which unlocks and leaves 677.
    /// </summary>
    [Fact]
    public void UnlockPaysWhenCoinsAreEnoughAndLastsAcrossARestart()
    {
        string prefs = Path.GetTempFileName();
        Engine.PrefsFile = prefs;
        OpenCharacters();
        Tap("testBtn");
        Engine.Run(0.6f);
        Swipe(-2000);
        Tap("unlockButton");
        Assert.Contains(SoundManager.Instance.error.clip, Effects.oneShots);
        Assert.True(Shown("_coinStore") && Shown("unlockButton"));
        Assert.Equal(777, CoinManager.Instance.Coins);

        Swipe(1400);
        Tap("unlockButton");
        Assert.Contains(SoundManager.Instance.unlock.clip, Effects.oneShots);
        Assert.Equal(677, CoinManager.Instance.Coins);
        Assert.True(Shown("selectButon") && !Shown("unlockButton"));

        // The first run's exceptions are checked before the engine is reset. The lines that follow
        // repeat the GameTest startup with the same prefs file, so the unlock and the 677 coins
        // must come back from that file.
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        Engine.PrefsFile = prefs;
        Scenes.Register();
        Engine.Start();
        Engine.Run(3.5f);
        OpenCharacters();
        Swipe(-200);
        Assert.True(Shown("selectButon") && !Shown("unlockButton"));
        Assert.Equal("677", TextOf("totalCoinsTxt"));
        // PrefsFile is cleared before the temporary file is deleted.
        Engine.PrefsFile = null;
        File.Delete(prefs);
    }

    /// <summary>
    /// The selected Char_2 must carry over to the player's sprite, collider points and animation
    /// frames, and to its dead-body sprite. Its speed must be 50 + 2, matching the +2 speed bonus
    /// the row shows for it. A one-frame touch at (540, 340) must set the angular velocity to
    /// exactly -(200 + 20).
    /// </summary>
    [Fact]
    public void SelectStartsPlayAtOnceWithThatCharacter()
    {
        BuyAndSelectTheThirdCharacter();
        Engine.Frame(F);
        var player = Find("player");
        player.transform.position = new Vector3(1000, 1000, 0); // away from the items
        Engine.Frame(F);

        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        var prefab = CharacterManager.Instance.characters[2];
        Assert.Equal("Char_2", player.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(prefab.GetComponent<PolygonCollider2D>().points, player.GetComponent<PolygonCollider2D>().points);
        Engine.Run(0.2f);
        Assert.Equal("Char_2_1", player.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(50 + 2, player.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Engine.Touch(540, 340);
        Engine.Frame(F);
        Engine.Release();
        Assert.Equal(-(200 + 20), player.GetComponent<Rigidbody2D>().angularVelocity, 3);

        Die();
        Assert.Equal("Char_2_dead", Find("deadBody").GetComponent<SpriteRenderer>().sprite.name);
    }

    /// <summary>Pays 777 through the test button, then unlocks and selects Char_2.</summary>
    static void BuyAndSelectTheThirdCharacter()
    {
        OpenCharacters();
        Tap("testBtn");
        Engine.Run(0.6f);
        // A 400-pixel flick advances two slots, from Char_0 to Char_2, which the 777 coins can pay
        // for. Tapping select then starts play at once.
        Swipe(-400);
        Tap("unlockButton");
        Tap("selectButon");
    }

    /// <summary>Puts missiles on the player until it dies (a shield takes one); the menu comes back at game over.</summary>
    static void Die()
    {
        // The loop stops as soon as the state leaves Playing. Its cap of 600 frames of 1/60 second
        // is ten seconds, so a player that never dies fails the assertion below instead of
        // hanging.
        for (int i = 0; i < 600 && GameManager.Instance.GameState == GameState.Playing; i++)
        {
            Engine.Frame(F);
            var missile = Object.FindObjectOfType<MissileController>();
            if (missile != null)
            {
                missile.transform.position = Find("player").transform.position;
            }
        }
        Assert.Equal(GameState.GameOver, GameManager.Instance.GameState);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// After one game and its game-over wait, tapping back from the row must land on the Gameplay
    /// scene in Prepare with the play button shown, not in a new game.
    /// </summary>
    [Fact]
    public void BackReturnsToTheMenuWithoutTheQuickStart()
    {
        OpenCharacters();
        Tap("selectButon");
        Engine.Run(0.1f);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        Die();
        Engine.Run(3);

        OpenCharacters();
        Tap("backBtn");
        Engine.Run(0.1f);
        Assert.Equal("Gameplay", Engine.ActiveScene);
        Assert.Equal(GameState.Prepare, GameManager.Instance.GameState);
        Assert.True(Shown("playBtn"));
    }

    /// <summary>
    /// Only the completed achievement_char_3 unlocks its character here, while achievement_char_5
    /// at 50 percent leaves Char_5 locked. The fetched info lists unlocked IDs 3 and 0. After a
    /// reset of achievements, a new fetch returns none and Char_3 is locked again.
    /// </summary>
    [Fact]
    public void RestoreUnlocksTheCharactersOfCompletedAchievements()
    {
        var chars = CharacterManager.Instance.characters;
        Tap("_RestoreButton");
        Tap("gameCenterTestBtn");
        Assert.EndsWith("Reported achievement1", TextOf("_restoreInfoText"));
        Social.ReportProgress("achievement_elsewhere", 100, null);
        Social.ReportProgress("achievement_char_5", 50, null);

        Tap("fetchAchievementsBtn");
        string info = TextOf("_restoreInfoText");
        Assert.Contains("achievement_char_3 100 True", info);
        Assert.Contains("Unlocked ID: 3\n\nUnlocked ID: 0\n", info);
        Assert.DoesNotContain("Unlocked ID: 5", info);
        Tap("restoreCharactersBtn");
        Assert.True(chars[3].GetComponent<CharacterInfo>().IsUnlocked);
        Assert.False(chars[5].GetComponent<CharacterInfo>().IsUnlocked);

        Tap("showAchievementsBtn");
        Assert.Contains("Game Center: achievements", Printed);
        Tap("resetAchievementsBtn");
        Tap("fetchAchievementsBtn");
        Assert.EndsWith("Reset done.\nNo achievements returned", TextOf("_restoreInfoText"));
        Assert.False(chars[3].GetComponent<CharacterInfo>().IsUnlocked);

        Tap("closeRestoreInfoBtn");
        // Closing the info hides both the info panel and the restore button.
        Assert.False(Shown("_RestoreInfo") || Shown("_RestoreButton"));
    }

    [Fact]
    public void TestButtonPaysSevenHundredSeventySevenThroughTheRewardPanel()
    {
        OpenCharacters();
        Tap("testBtn");
        Engine.Run(0.6f);

        Assert.True(Shown("rewardedCoinsUI"));
        Assert.Equal("+777", TextOf("rewardedCoinsTxt"));
        Assert.Equal("777", TextOf("totalCoinsTxt"));
    }

    /// <summary>
    /// After a game with Char_2, the row opens on it, with Char_0 at -10, two slots to the left.
    /// From Char_3, neither a held touch with no movement nor a 200-by-200 diagonal drag may move
    /// the row or play a sound.
    /// </summary>
    [Fact]
    public void RowStartsAtTheSelectedCharacterAndOnlyHorizontalSwipesScroll()
    {
        BuyAndSelectTheThirdCharacter();
        Engine.Run(0.1f);
        Die();
        Engine.Run(3);
        OpenCharacters();
        Assert.Equal(-10, X(0), 3);
        Assert.Equal(0, X(2), 3);
        Assert.True(Shown("selectButon"));
        Assert.Equal("+2", TextOf("speedBonus"));

        Swipe(-200);
        // The one-shot count is taken after the tick, so any further tick from the tap or the
        // diagonal drag would raise it.
        int played = Effects.oneShots.Count;
        Engine.Touch(540, 960);
        Engine.Run(0.1f);
        Engine.Release();
        Engine.Run(0.5f);
        Engine.Touch(540, 960);
        Engine.Frame(F);
        Engine.Drag(740, 1160);
        Engine.Frame(F);
        Engine.Release();
        Engine.Run(0.5f);
        Assert.Equal(0, X(3), 3);
        Assert.Equal(played, Effects.oneShots.Count);
    }
}
