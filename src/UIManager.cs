using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DranoVel;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using BeltezaGames;


/// <summary>
/// This class manage our UI
/// </summary>
public class UIManager : MonoBehaviour {

    //sound and music on and off buttons
    #region Sound & Music Buttons
    [SerializeField] GameObject soundOnBtn;
    [SerializeField] GameObject soundOffBtn;
    [SerializeField] GameObject musicOnBtn;
    [SerializeField] GameObject musicOffBtn;
    #endregion

    //the play button to start the game
    [SerializeField] GameObject playBtn;
    [SerializeField] GameObject restartBtn;

    [SerializeField] GameObject settingUI;
    [SerializeField] GameObject gameOverUI;

    //text to tell the player how much more time to wait before it can obtain the next daily reward.
    [SerializeField] Text rewardText;

    [SerializeField] GameObject dailyRewardUI;
    //the reward UI
    [SerializeField] GameObject rewardedCoinsUI;
    //watch ad for coins button
    [SerializeField] GameObject watchAdforCoinsBtn;
    [SerializeField] GameObject watchAdforCoinsBtn2;

    //gameplayUI are UI elements that only appear on gameplay
    [SerializeField] GameObject gameplayUI;
    [SerializeField] GameObject _pauseWindow;
    [SerializeField] public GameObject _RestoreButton;
    [SerializeField] public GameObject _RestoreInfo;
    [SerializeField] public GameObject _LoginPopup;

    [SerializeField] GameObject _coinShop;
    [SerializeField] Button _coinShopWatchButton;

    [SerializeField] Text bestScoreTxt;//bestscore text
    [SerializeField] Text scoreTxt;//score text
    [SerializeField] Text coinsTxt;//coins text
    [SerializeField] Text _mainMenuCoinsTxt;
    [SerializeField] public Text _restoreInfoText;
    [SerializeField] GameObject virtualJoystickContainer;
    [SerializeField] GameObject _gameOverWindow;
    [SerializeField] GameObject _coinDisplay;
    [SerializeField] GameObject _topScores;
    [SerializeField] public GameObject _settingsLogin;
    [SerializeField] public GameObject _settingsLogout;

    [SerializeField] Text _missileCount, _itemCount;
    [SerializeField] Text _missileScore, _itemScore, _timeScore, _totalScore;

    [SerializeField] AnimationClip settingUI_Hide;
    [SerializeField] AnimationClip settingUI_Show;
    Animator settingAnim;

    Animator dailyRewardAnim;
    Button dailyRewardBtn;


    RewardedCoinsController rewardedCoinsControl;
    public static UIManager Instance
    {
        get;
        private set;
    }

    private void OnEnable()
    {
        GameManager.GameStateChanged += GameManager_GameStateChanged;
    }

    private void OnDisable()
    {
        GameManager.GameStateChanged -= GameManager_GameStateChanged;
    }

    /// <summary>
    /// GameOver only schedules the screen three seconds out; Pause and Playing act at once and swap
    /// gameplay UI and joystick visibility.
    /// </summary>
    void GameManager_GameStateChanged(GameState obj)
    {
        if(obj == GameState.GameOver)
        {
            Invoke("ShowGameOverUI", 3f);
        }
        else if (obj == GameState.Pause)
        {
            ShowPauseGameUI();

            gameplayUI.SetActive(false);
            virtualJoystickContainer.SetActive(false);
        }
        else if (obj == GameState.Playing)
        {
            gameplayUI.SetActive(true);
            virtualJoystickContainer.SetActive(true);

            //when transitioning to gameplay, hide the following ui
            dailyRewardUI.SetActive(false);
            watchAdforCoinsBtn.SetActive(false);
            watchAdforCoinsBtn2.SetActive(false);
        }
    }

    void Awake()
    {
        //singleton pattern guarantees we have only one UIManager
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A newer UIManager replaces the old one: the existing object is destroyed immediately
            // so Instance always points at the latest scene's manager.
            DestroyImmediate(Instance.gameObject);
            Instance = this;
        }

        // Coins are refreshed here and again in Start; the coroutine waits until CoinManager
        // exists, so call order between managers does not matter.
        StartCoroutine(UpdateCoinText());
    }

    private void OnDestroy()
    {
        // Only clear the static when this object owns it, so destroying a replaced instance does
        // not wipe the new one.
        if (Instance == this)
            Instance = null;
    }
    // Use this for initialization
    void Start()
    {
        // The Character scene lacks the settings, daily reward button and gameplay UI, so those
        // lookups are skipped there.
        if (Application.loadedLevelName != "Character")
        {
            settingAnim = settingUI.GetComponent<Animator>();

            dailyRewardBtn = dailyRewardUI.GetComponent<Button>();

            gameplayUI.SetActive(false);
        }

        dailyRewardAnim = dailyRewardUI.GetComponent<Animator>();
        rewardedCoinsControl = rewardedCoinsUI.GetComponent<RewardedCoinsController>();
        rewardedCoinsUI.SetActive(false);

        //if there is no virtualjoystick in this scene, then this function is for charater scene
        if (virtualJoystickContainer != null)
        {
            virtualJoystickContainer.SetActive(false);

            // On a restart both play and restart buttons stay hidden and the game over panels are
            // cleared, since play resumes without the menu.
            if (!GameManager.isRestart)
            {
                playBtn.SetActive(true);
                restartBtn.SetActive(false);
            }
            else
            {
                playBtn.SetActive(false);
                restartBtn.SetActive(false);
                gameOverUI.SetActive(false);
                _coinDisplay.SetActive(false);
            }
        }


        StartCoroutine(UpdateCoinText());
    }

    /// <summary>
    /// Polls once per frame until CoinManager.Instance is set, then writes the coin total once;
    /// later changes need another call.
    /// </summary>
    public IEnumerator UpdateCoinText()
    {
        while (CoinManager.Instance == null)
        {
            yield return null;
        }

        _mainMenuCoinsTxt.text = CoinManager.Instance.Coins.ToString();
    }

    // Update is called once per frame
    void Update()
    {

        // Sound and music icons are re-synced every frame, so toggles made elsewhere show without
        // extra calls.
        UpdateMusicButtons();
        UpdateMuteButtons();

        //if we have the score text in the scene
        if (scoreTxt != null)
        {//show score and coins on the UI
            scoreTxt.text = ScoreManager.Instance.Score.ToString();
            bestScoreTxt.text = ScoreManager.Instance.BestScore.ToString();
            coinsTxt.text = CoinOnGameplay.instance._coin.ToString();

            //change the reward text to a message to let the player know they can obtain the reward now
            if (DailyRewardManager.Instance.CanRewardNow())
            {
                rewardText.text = "Grab Your Reward";
            }
            else
            {
                //show reward text
                string h = DailyRewardManager.Instance.TimeUntilNextReward.Hours.ToString();
                string m = DailyRewardManager.Instance.TimeUntilNextReward.Minutes.ToString();
                string s = DailyRewardManager.Instance.TimeUntilNextReward.Seconds.ToString();

                // For 2h 5m 9s this reads "2 Hours 5 Minutes 9 Seconds".
                rewardText.text = h + " Hours " + m + " Minutes " + s + " Seconds";
            }

            //show or hide the next reward button
            if (DailyRewardManager.Instance.CanRewardNow())
            {//if now we can get the next button
             //show the ad button when there is a rewarded video loaded
                watchAdforCoinsBtn2.SetActive(ChartboostAds.instance.hasRewardedVideo);
            }
            else
            {//if we cant get the next reward
                watchAdforCoinsBtn2.SetActive(false);
            }

            // The ad button shows on the main menu or while game over is visible, and only when a
            // rewarded video is loaded.
            if (GameManager.Instance.GameState == GameState.Prepare || gameOverUI.activeInHierarchy)
            {
                //show the ad button when there is a rewarded video loaded
                watchAdforCoinsBtn.SetActive(ChartboostAds.instance.hasRewardedVideo);
            }
            else if (GameManager.Instance.GameState == GameState.Prepare)
            {
                watchAdforCoinsBtn.SetActive(false);
            }
            else
            {
                watchAdforCoinsBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Play the button sound 
    /// </summary>
    public void PlayButtonSound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
    }
    /// <summary>
    /// Toggle the sound and mute, this function is use by our button
    /// </summary>
    public void ToggleSound()
    {
        //to toggle mute
        SoundManager.Instance.ToggleMute();
    }

    /// <summary>
    /// Toggle the Background Music , this function is use by our button
    /// </summary>
    public void ToggleMusic()
    {
        SoundManager.Instance.ToggleMusic();
    }
    public void RateAppBtn()
    {
        //to go to the page to rate our app
        GameManager.Instance.RateUs();
    }

    public void CloseRestoreInfo()
    {
        _RestoreInfo.SetActive(false);
        _RestoreButton.SetActive(false);
    }

    public void MoreAppsBtn()
    {
        //to go to a page to see other app from us
        GoToURL.instance.MoreApp();
    }

    #region For Setting Button
    public void BackBtn()
    {
        settingAnim.Play(settingUI_Hide.name);
    }
    #endregion

    #region For Gameover Window
    /// <summary>
    /// to test came out with the score and screenshot button 
    /// </summary>
    public void ScreenshotAndScore()
    {
        int score = ScoreManager.Instance.Score;
        UniShare.instance.ShareScreenshot(score);
    }

    public void OnWatchVideo()
    {
        _coinShopWatchButton.interactable = false;
    }

    public void OpenCoinShop()
    {
        bool isWatchVideoAvailable = false;

        // Watching a video in the shop needs both a loaded rewarded video and the daily reward
        // window being open.
        if (ChartboostAds.instance.hasRewardedVideo && DailyRewardManager.Instance.CanRewardNow())
        {
            isWatchVideoAvailable = true;
        }

        _coinShop.SetActive(true);
        _coinShopWatchButton.interactable = isWatchVideoAvailable;
    }

    public void CloseCoinShop()
    {
        _coinShop.SetActive(false);
    }


    public void HomeOnGameOver()
    {
        _gameOverWindow.SetActive(false);
        gameplayUI.SetActive(false);
        // Interstitial display is a coroutine that waits until an ad is ready, so the menu music
        // starts before the ad appears.
        AdsManager.instance.ShowInterstitial();

        //play the background sound for main menu
        SoundManager.Instance.PlayMusic(SoundManager.Instance.background, true);
    }
    #endregion

    public void ShowLeaderboard()
    {
        // Leaderboards need a Facebook login; otherwise the login popup opens instead.
        if (FB.IsLoggedIn.Equals(false))
        {
            Instance._LoginPopup.SetActive(true);
            return;
        }

        _topScores.SetActive(true);
        AndroidLeaderboard.instance.DownloadHighscores();
    }

    public void LogoutToFB()
    {
        FacebookManager.instance.Logout();
    }

    public void LogInToFB()
    {
        Debugger.instance.Print("\ntest1");
        FacebookManager.instance.LoginFB();
        Debugger.instance.Print("\ntest2");
    }

    /// <summary>
    /// Called when the play button is pressed
    /// </summary>
    public void PlayBtn()
    {//hide all the UI
        playBtn.SetActive(false);
        gameOverUI.SetActive(false);
        _pauseWindow.SetActive(false);
        _coinDisplay.SetActive(false);

        _mainMenuCoinsTxt.text = CoinManager.Instance.Coins.ToString();

        if (GameManager.Instance.GameState == GameState.Prepare)
        {
            GameManager.Instance.StartGame();
        }
        else if (GameManager.Instance.GameState == GameState.Pause)
        {
            GameManager.Instance.UnPauseGame();

        }

    }
    public void PauseBtn()
    {
        GameManager.Instance.PauseGame();
        // Time scale is set to zero here; CharacterBtn sets it back to 1 before leaving the scene.
        GameManager.Instance.SetTimescale(0);
        gameplayUI.SetActive(false);
        virtualJoystickContainer.SetActive(false);
        _pauseWindow.SetActive(true);
    }
    /// <summary>
    /// This function is called when "Try Again" button is pressed
    /// </summary>
    public void RestartBtn(float delay)
    {
        //load the actual scene, to restart the gameplay
        GameManager.Instance.LoadScene(SceneManager.GetActiveScene().name, delay);
    }

    /// <summary>
    /// This function is called when setting button is pressed
    /// </summary>
    public void SettingBtn()
    {
        //show all setting btn
        settingAnim.Play(settingUI_Show.name);
    }

    public void DailyRewardBtn()
    {
        HandleDailyRewardBtn();
    }

    /// <summary>
    /// The reward type is stored before the ad plays so the reward handler knows what to grant.
    /// </summary>
    public void WatchAdforCoinsBtn(int rewardType)
    {
        AdsManager.instance.SetRewardType(rewardType);

        if (DailyRewardManager.Instance.CanRewardNow())
        {
            // A new rewarded video is cached right after showing one so the next button press has
            // an ad.
            ChartboostAds.instance.ShowRewarded();
            ChartboostAds.instance.CacheRewarded();
            watchAdforCoinsBtn.SetActive(false);
            watchAdforCoinsBtn2.SetActive(false);
        }
        else
        {
            //play error sound
            SoundManager.Instance.PlaySound(SoundManager.Instance.error, true, 1f);
        }
    }

    /// <summary>
    /// called when player press the character button in main menu
    /// </summary>
    public void CharacterBtn()
    {
        GameManager.Instance.SetTimescale(1);

        GameManager.Instance.LoadScene("Character", 0.5f);
    }

    public void OnCachingRewarded()
    {
        //show button if there is a rewarded video loaded
        watchAdforCoinsBtn.SetActive(ChartboostAds.instance.hasRewardedVideo);
        watchAdforCoinsBtn2.SetActive(ChartboostAds.instance.hasRewardedVideo);

        Debug.Log("hasRewardedVideo? " + ChartboostAds.instance.hasRewardedVideo);
    }


    //private functions


    //UI
    void UpdateMuteButtons()
    {
        if (soundOnBtn != null)
        {//toggle the sound and mute, and make sure only one icon only appear at the same time
            if (SoundManager.Instance.IsMuted())
            {
                soundOnBtn.gameObject.SetActive(false);
                soundOffBtn.gameObject.SetActive(true);
            }
            else
            {
                soundOnBtn.gameObject.SetActive(true);
                soundOffBtn.gameObject.SetActive(false);
            }

        }
    }

    void UpdateMusicButtons()
    {
        if (musicOffBtn != null)
        {
            //toggle the music, and make sure only one icon only appear at the same time
            if (SoundManager.Instance.IsMusicOff())
            {
                musicOffBtn.gameObject.SetActive(true);
                musicOnBtn.gameObject.SetActive(false);
            }
            else
            {
                musicOffBtn.gameObject.SetActive(false);
                musicOnBtn.gameObject.SetActive(true);
            }

        }

    }

    //show game over userface
    void ShowGameOverUI()
    {
        // Shown three seconds after the GameOver state; switches to the result window and hides
        // the joystick.
        playBtn.SetActive(false);
        virtualJoystickContainer.SetActive(false);
        _coinDisplay.SetActive(true);

        _mainMenuCoinsTxt.text = CoinManager.Instance.Coins.ToString();


        restartBtn.SetActive(true);
        gameOverUI.SetActive(true);
        dailyRewardUI.SetActive(false);

        watchAdforCoinsBtn.SetActive(ChartboostAds.instance.hasRewardedVideo);
        watchAdforCoinsBtn2.SetActive(ChartboostAds.instance.hasRewardedVideo);

        _gameOverWindow.SetActive(true);
        _pauseWindow.SetActive(false);

        ScoreManager scoreManager = ScoreManager.Instance;
        // Each exploded missile and each collected item is worth 10; e.g. 3 missiles, 4 items and
        // 120 time score give 190.
        int missileScore = scoreManager.MissileExploded * 10;
        int itemScore = scoreManager.ItemCollected * 10;
        int totalScore = missileScore + itemScore + scoreManager.Score;


        _missileCount.text = scoreManager.MissileExploded.ToString();
        _itemCount.text = scoreManager.ItemCollected.ToString();
        _missileScore.text = missileScore.ToString();
        _itemScore.text = itemScore.ToString();
        _timeScore.text = scoreManager.Score.ToString();
        _totalScore.text = totalScore.ToString();

        // The bonus is added to the stored score, so the leaderboard entry below includes missile
        // and item points.
        ScoreManager.Instance.AddScore(itemScore + missileScore);

        // The high score is submitted under the name held by FacebookManager.
        AndroidLeaderboard.instance.AddNewHighscore(FacebookManager.instance._dreamloName, ScoreManager.Instance.Score);
    }

    #region pauseGame
    void ShowPauseGameUI()
    {

        restartBtn.SetActive(false);
    }

    #endregion

    //handle reward and wait until the user can get the next daily reward
    void HandleDailyRewardBtn()
    {

        DailyRewardManager.Instance.ResetNextRewardTime();
    }

    /// <summary>
    /// start rewarding coins
    /// </summary>
    /// <param name="delay">delay.</param>
    /// <param name="coins">coins.</param>
    void StartReward(float delay, int coins)
    {
        StartCoroutine(RewardingCoins(delay, coins));
    }

    /// <summary>
    /// called to rewarding the coins, and the UI that needed for the process
    /// </summary>
    /// <returns>The coins.</returns>
    /// <param name="delay">Delay.</param>
    /// <param name="coins">Coins.</param>
    IEnumerator RewardingCoins(float delay, int coins)
    {
        //this function has a delay to wait for UI to update their apperance,
        //but then after the delay, this function will run and show how many coins the user get after watching ad.

        yield return new WaitForSeconds(delay);

        rewardedCoinsUI.SetActive(true);
        rewardedCoinsControl.StartReward(coins);
    }

    public void HandleRewardCoinsAfterWatchAd(int coins)
    {
        // A fixed half-second delay is used after a rewarded ad.
        StartCoroutine(RewardingCoins(0.5f, coins));
    }
}
