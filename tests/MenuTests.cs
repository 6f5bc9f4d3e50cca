/*
 * Checks the menu side of the game: the start screen, ads, music and sound toggles, settings,
 * sharing, rewarded videos, the coin shop, the Facebook login and the leaderboard. Everything is
 * read back from texts, shown objects, audio state and what was printed. PlayAndDie, Restart and
 * LogIn give tests a finished game, a second engine start and a login under a chosen name. Restart
 * carries Engine.PrefsFile across Engine.Reset, so saved settings can be checked on the next
 * start.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BeltezaGames;
using DranoVel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static AudioSource Effects => SoundManager.Instance.GetComponents<AudioSource>()[0];

    static AudioSource Music => SoundManager.Instance.GetComponents<AudioSource>()[1];

    /// <summary>
    /// Counts the printed lines that begin with "Ad: ", one per ad shown.
    /// </summary>
    int Ads => Regex.Matches(Printed, "^Ad: ", RegexOptions.Multiline).Count;

    /// <summary>
    /// Plays, puts a missile on the player until it dies, and waits out the game-over window.
    /// </summary>
    static void PlayAndDie()
    {
        Tap("playBtn");
        Engine.Run(2.1f);
        // Twenty half-second tries cap the wait at ten seconds. The final 3.1 seconds outlast the
        // 3 seconds before the game-over window shows.
        for (int i = 0; i < 20 && GameManager.Instance.GameState == GameState.Playing; i++)
        {
            var missile = UnityEngine.Object.FindObjectOfType<MissileController>();
            if (missile != null)
            {
                missile.transform.position = Find("player").transform.position;
            }
            Engine.Run(0.5f);
        }
        Engine.Run(3.1f);
    }

    /// <summary>
    /// Starts the game again, as the host's next run does, keeping the prefs file and the login.
    /// </summary>
    static void Restart()
    {
        // The first run's exceptions are checked before the reset.
        Assert.Empty(Engine.Exceptions);
        string prefs = Engine.PrefsFile;
        Engine.Reset();
        Engine.PrefsFile = prefs;
        Scenes.Register();
        Engine.Start();
        Engine.Run(3.5f);
    }

    static void LogIn(string first, string last, string id)
    {
        // These variables stay set, so a later login tap in the same test logs in again as the
        // same user.
        Environment.SetEnvironmentVariable("FB_FIRST_NAME", first);
        Environment.SetEnvironmentVariable("FB_LAST_NAME", last);
        Environment.SetEnvironmentVariable("FB_USER_ID", id);
        Tap("_settingsLogin");
    }

    [Fact]
    public void StartShowsTheMenuWithMusicAnAdAndTheLogin()
    {
        Assert.Equal("Gameplay", Engine.ActiveScene);
        Assert.True(Shown("playBtn"));
        Assert.Equal("0", TextOf("bestScoreTxt"));
        Assert.Equal("0", TextOf("_mainMenuCoinsTxt"));
        Assert.Equal("background", Music.clip.name);
        Assert.True(Music.isPlaying);
        // Exactly one ad is printed at start.
        Assert.Equal(1, Ads);
        Assert.True(Shown("_LoginPopup") && Shown("_settingsLogin"));
        Assert.False(Shown("_settingsLogout"));
    }

    [Fact]
    public void HomeLeavesTheGameOverWindowWithAnAdAndMenuMusic()
    {
        PlayAndDie();
        Tap("homeBtn");
        Engine.Run(0.1f);

        Assert.False(Shown("_gameOverWindow") || Shown("gameplayUI"));
        // Home prints a second ad.
        Assert.Equal(2, Ads);
        Assert.Equal("background", Music.clip.name);
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void SoundAndMusicTogglesMuteSwapIconsAndAreKept()
    {
        string prefs = Path.GetTempFileName();
        Engine.PrefsFile = prefs;
        // The player's own AudioSource must be muted along with the effects. After Restart the
        // toggles and mutes come back from the prefs file, which is deleted once the second start
        // has run.
        var flying = Find("player").GetComponent<AudioSource>();
        Tap("playBtn");
        Engine.Run(0.6f);
        Assert.False(Effects.mute || flying.mute || Music.mute);

        Tap("soundOnBtn");
        Tap("musicOnBtn");
        Engine.Run(0.1f);
        Assert.True(Shown("soundOffBtn") && Shown("musicOffBtn"));
        Assert.False(Shown("soundOnBtn") || Shown("musicOnBtn"));
        Assert.True(Effects.mute && flying.mute && Music.mute);

        Restart();
        File.Delete(prefs);
        Assert.True(Shown("soundOffBtn") && Shown("musicOffBtn"));
        Assert.True(Effects.mute && Music.mute);
    }

    [Fact]
    public void SettingsAnimateAndOpenTheStoreAndMoreAppsPages()
    {
        var animator = Find("settingUI").GetComponent<Animator>();
        Tap("settingBtn");
        // Each tap sets the settings panel's animator state at once.
        Assert.Equal("SettingUI_Show", animator.state);
        Tap("backBtn");
        Assert.Equal("SettingUI_Hide", animator.state);

        Tap("rateBtn");
        Tap("moreAppsBtn");
        Assert.Contains("Browser: https://play.google.com/store/apps/details?id=com.teldero.missiles", Printed);
        Assert.Contains("Browser: http://moreapps.example/more-app/", Printed);
    }

    [Fact]
    public void ShareSendsTheGameOverScreenshotWithTheScore()
    {
        PlayAndDie();
        Tap("_shareScButton");

        // The frame must be a positive number with no leading zero, and the score must equal the
        // game-over total.
        Assert.Matches("Share: screenshot of frame [1-9][0-9]*, score " + TextOf("_totalScore") + "\n", Printed);
    }

    [Fact]
    public void RewardedVideoPaysOnceADayAndTheTestButtonPays777()
    {
        Assert.True(Shown("watchAdforCoinsBtn") && Shown("watchAdforCoinsBtn2"));
        Tap("watchAdforCoinsBtn2");
        // The reward panel is not yet shown at 0.4 seconds but is shown by 0.6 seconds. After the
        // 100-coin reward a countdown of close to 24 hours starts. The second button then hides,
        // and the first plays the error sound without paying.
        Engine.Run(0.4f);
        Assert.False(Shown("rewardedCoinsUI"));
        Engine.Run(0.2f);

        Assert.Contains("Ad: rewarded video", Printed);
        Assert.True(Shown("rewardedCoinsUI"));
        Assert.Equal("+100", TextOf("rewardedCoinsTxt"));
        Assert.Equal("100", TextOf("_mainMenuCoinsTxt"));
        Assert.Matches("^23 Hours 59 Minutes [0-9]+ Seconds$", TextOf("rewardText"));
        Assert.False(Shown("watchAdforCoinsBtn2"));

        Tap("watchAdforCoinsBtn");
        Engine.Run(0.6f);
        Assert.Equal("error", Effects.oneShots.Last().name);
        Assert.Equal(100, CoinManager.Instance.Coins);

        Tap("testBtn");
        Engine.Run(0.6f);
        Assert.Equal("+777", TextOf("rewardedCoinsTxt"));
        // 100 plus the test button's 777 gives 877.
        Assert.Equal("877", TextOf("_mainMenuCoinsTxt"));
    }

    [Fact]
    public void CoinShopWatchesOnlyWhenAVideoIsDue()
    {
        var watch = Find("_coinShopWatchButton").GetComponent<Button>();
        Tap("coinShopBtn");
        Assert.True(Shown("_coinShop") && watch.interactable);

        Tap("_coinShopWatchButton");
        // The watch button is disabled after one video. It stays disabled on reopening even though
        // ChartboostAds reports a rewarded video.
        Assert.False(watch.interactable);
        Assert.Contains("Ad: rewarded video", Printed);
        Tap("closeCoinShopBtn");
        Assert.False(Shown("_coinShop"));

        Tap("coinShopBtn");
        Assert.True(ChartboostAds.instance.hasRewardedVideo);
        Assert.False(watch.interactable);
    }

    [Fact]
    public void FacebookLoginShowsTheNameAndLogoutBringsTheLoginBack()
    {
        // With no variables set, the login is cancelled and the stored name stays empty.
        Tap("loginBtn");
        Assert.Contains("Cancelled by user", TextOf("debugText"));
        Assert.True(Shown("_settingsLogin"));
        Assert.False(Shown("_settingsLogout"));
        Assert.Equal("", FacebookManager.instance._dreamloName);

        LogIn("First", "Last", "42");
        Assert.False(Shown("_settingsLogin"));
        Assert.True(Shown("_settingsLogout"));
        // The gamelo ID joins the full name, _userID_ and the id.
        Assert.Contains("\nmy name First Last\nmy id 42\nmy gameloID First Last_userID_42\n", TextOf("debugText"));

        Tap("_settingsLogout");
        Assert.True(Shown("_settingsLogin"));
        Assert.False(Shown("_settingsLogout"));
        Tap("_settingsLogin");
        Assert.Contains("\nmy name First Last\n", TextOf("debugText"));
    }

    [Fact]
    public void FacebookLoginIsKeptAtTheNextStart()
    {
        LogIn("First", "Last", "42");
        Restart();

        // At the next start the login popup stays hidden.
        Assert.False(Shown("_LoginPopup") || Shown("_settingsLogin"));
        Assert.True(Shown("_settingsLogout"));
        Assert.Contains("\nmy name First Last\n", TextOf("debugText"));
    }

    [Fact]
    public void LeaderboardAsksForLoginThenListsTheGameOverTotals()
    {
        // With the popup closed and no login, the leaderboard reopens the popup instead of the
        // scores.
        Tap("closeLoginPopupBtn");
        Tap("leaderboardBtn");
        Assert.True(Shown("_LoginPopup"));
        Assert.False(Shown("_topScores"));

        LogIn("Top", "Scorer", "7");
        PlayAndDie();
        Tap("leaderboardBtn");

        Assert.True(Shown("_topScores"));
        string[] lines = TextOf("highscoresTxt").Split('\n');
        Assert.Contains(lines, line => line.EndsWith(". Top Scorer_userID_7 " + TextOf("_totalScore")));
        // Each line's score is its last space-separated token, and the list must already run from
        // highest to lowest.
        var scores = lines.Select(line => int.Parse(line.Substring(line.LastIndexOf(' ') + 1))).ToList();
        Assert.Equal(scores.OrderByDescending(score => score), scores);
    }

    [Fact]
    public void DebuggerPilesPrintsUpAndClearTextEmptiesIt()
    {
        // The debug text starts with the two Facebook init messages. Print appends its text as
        // given, and ClearText empties it.
        Assert.Equal("\nFacebookManager=InitCallback\nFacebookManager=Initialize", TextOf("debugText"));
        Debugger.instance.Print("\nmore");
        Assert.Equal("\nFacebookManager=InitCallback\nFacebookManager=Initialize\nmore", TextOf("debugText"));

        Debugger.instance.ClearText();
        Assert.Equal("", TextOf("debugText"));
    }
}
