/*
 * Runs one round of the game as a scene-wide singleton: Start resets the score and calls
 * PrepareGame, which builds inactive object pools, starts the background color cycle and either
 * waits on the menu or, after a previous game over, starts play at once. StartGame launches
 * coroutines that spawn missiles and pickups from the pools and add a point each second. Every
 * loop rechecks the state field, so leaving Playing ends them. State changes go through the
 * GameState property, which raises GameStateChanged, while GameOver and LoadScene hand off to
 * sharing, sound and scene loading.
 */
using BeltezaGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawn and score loops run only while the state is Playing; Prepare, Pause and GameOver all end
/// them.
/// </summary>
public enum GameState { Prepare, Playing, Pause, GameOver }
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the newest manager; cleared in OnDestroy only by the object that holds it.
    /// </summary>
    public static GameManager Instance { get; private set; }
    /// <summary>
    /// Static, so it outlives scene reloads; GameOver sets it to true, and the next PrepareGame
    /// then skips the interstitial and menu music and calls StartGame at once.
    /// </summary>
    public static bool isRestart = false;
    [SerializeField]
    private Color[] backgroundColors;
    [Header ("Gameplay References")]
    [SerializeField]
    private GameObject missileExplosionPrefab;
    [SerializeField]
    private GameObject coinPrefab;
    [SerializeField]
    private GameObject protectorPrefab;
    [SerializeField]
    private GameObject boosterPrefab;
    [SerializeField]
    private GameObject[] missiles; //difficultyIndex
    [SerializeField]
    private VirtualJoystick _virtualJoystick;
    [SerializeField]
    private GameObject _shareScButton;

    [Header("Gameplay Config")]
    [SerializeField]
    private int maxActiveMissile = 5;
    [SerializeField]
    private int maxActiveCoins = 5;
    [SerializeField]
    private int maxActiveProtectors = 5;
    [SerializeField]
    private int maxActiveBoosters = 5;
    public int protectTime = 10;
    [SerializeField]
    private float colorLerpTime = 20f;
    [SerializeField]
    private float minSpamMissileDelay = 1f;
    [SerializeField]
    private float maxSpamMissileDelay = 2f;
    [SerializeField]
    private int scoreForUpdateMissile = 20;
    /// <summary>
    /// Starts as GameOver so the PrepareGame assignment through the property counts as a change and
    /// raises the event.
    /// </summary>
    private GameState gameState = GameState.GameOver;

    /// <summary>
    /// Each pool holds instances made in PrepareGame; an object is free when it is inactive in the
    /// hierarchy.
    /// </summary>
    private List<MissileController> listMissilesControl = new List<MissileController>();
    private List<GameObject> listMissileExplosion = new List<GameObject>();
    private List<GameObject> listCoin = new List<GameObject>();
    private List<GameObject> listProtector = new List<GameObject>();
    private List<GameObject> listBooster = new List<GameObject>();

    /// <summary>
    /// Initialized with an empty delegate so it can be invoked with no subscribers without a null
    /// check.
    /// </summary>
    public static event Action<GameState> GameStateChanged = delegate { };

    public void Test()
    {
        UIManager.Instance.HandleRewardCoinsAfterWatchAd(777);
        UIManager.Instance.DailyRewardBtn();
    }

    public GameState GameState
    {
        get { return gameState; }
        private set
        {
            // Only an actual change is stored and announced; setting the current state again
            // raises nothing.
            if (value != gameState)
            {
                gameState = value;
                GameStateChanged(gameState);
            }
        }
    }

    /// <summary>
    /// When a second manager wakes, the older one's game object is destroyed immediately; its
    /// OnDestroy clears Instance, and the new manager then takes the slot.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyImmediate(Instance.gameObject);
            Instance = this;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Requests 60 frames per second; the score is reset before the pools and state are
        // prepared.
        Application.targetFrameRate = 60;
        
        ScoreManager.Instance.Reset();

        PrepareGame();
    }

    private void Update()
    {
        // Test use
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        }
    }

    #region State manager
    /// <summary>
    /// Call When the game in prepare state
    /// </summary>
    public void PrepareGame()
    {
        // Create Pools
        GameState = GameState.Prepare;
        gameState = GameState.Prepare;
        // The color cycle starts here, in Prepare, and keeps running through Playing and Pause
        // until the state becomes GameOver.
        StartCoroutine(LerpBackgroundColor());
        foreach (var missile in missiles)
        {
            // 2* to ensures there are enough missiles
            for (int i = 0; i < maxActiveMissile * 2; i++)
            {
                var temp = Instantiate(missile, Vector2.zero, Quaternion.identity);

                listMissilesControl.Add(temp.GetComponent<MissileController>());
                temp.SetActive(false);
            }
        }

        // One explosion per pooled missile count, so with maxActiveMissile 5 there are 10; coins,
        // protectors and boosters below get their limit plus one, 6 each with the defaults.
        for (int i = 0; i < maxActiveMissile * 2; i++)
        {
            var temp = Instantiate(missileExplosionPrefab, Vector2.zero, Quaternion.identity);
            temp.SetActive(false);
            listMissileExplosion.Add(temp);
        }

        for (int i = 0; i < maxActiveCoins + 1; i++)
        {
            var temp = Instantiate(coinPrefab, Vector2.zero, Quaternion.identity);
            temp.SetActive(false);
            listCoin.Add(temp);
        }

        for (int i = 0; i < maxActiveProtectors + 1; i++)
        {
            var temp = Instantiate(protectorPrefab, Vector2.zero, Quaternion.identity);
            temp.SetActive(false);
            listProtector.Add(temp);
        }

        for (int i = 0; i < maxActiveBoosters + 1; i++)
        {
            var temp = Instantiate(boosterPrefab, Vector2.zero, Quaternion.identity);
            temp.SetActive(false);
            listBooster.Add(temp);
        }

        // A first launch stays in Prepare on the menu with an interstitial and menu music; after a
        // game over the round restarts without waiting.
        if (isRestart == false)
        {
            AdsManager.instance.ShowInterstitial(); //show interstitial ad from AdsManager
            Debug.Log("Show attempt Interstitial");
            SoundManager.Instance.PlayMusic(SoundManager.Instance.background, true);
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Call when game start
    /// </summary>
    public void StartGame()
    {
        GameState = GameState.Playing;
        gameState = GameState.Playing;
        // Indicator lists are cleared before new objects spawn.
        OffscreenIndicator.instance.ClearAll();
        SoundManager.Instance.StopMusic();
        StartBackgroundMusic(0.5f);
        // These coroutines must start after the state is Playing, because each loop exits as soon
        // as it sees any other state.
        StartCoroutine(SpamMissiles());
        StartCoroutine(SpamCoins());
        StartCoroutine(SpamProtectors());
        StartCoroutine(SpamBoosters());
        StartCoroutine(CountScore());
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.teldero.missiles");
    }
    /// <summary>
    /// Call when game pause
    /// </summary>
    public void PauseGame()
    {
        // Does not change the time scale; UnPauseGame sets it back to 1.
        GameState = GameState.Pause;
        gameState = GameState.Pause;
        print("Pause the game");
    }

    /// <summary>
    /// Call when game unpause
    /// </summary>
    public void UnPauseGame()
    {
        GameState = GameState.Playing;
        gameState = GameState.Playing;
        SetTimescale(1);
    }

    /// <summary>
    /// Call when game over
    /// </summary>
    public void GameOver()
    {
        UniShare.instance.TakeScreenshot();
        Debug.Log("Took Screenhot via Unishare");
        _shareScButton.SetActive(true);
        OffscreenIndicator.instance.ClearAll();
        // StopMusic runs after the game-over clip's length has passed, and only if a background
        // clip is assigned.
        Instance.StopBackgroundMusic(SoundManager.Instance.gameOver.clip.length);
        SoundManager.Instance.PlayMusic(SoundManager.Instance.gameOver, true);
        GameState = GameState.GameOver;
        gameState = GameState.GameOver;
        // Makes the next PrepareGame, after a scene reload, skip the menu and start play at once.
        isRestart = true;
        
    }
    #endregion

    void OnApplicationFocus()
    {
        if (GameState == GameState.Playing)
            UIManager.Instance.PauseBtn();
    }

    #region Handle stuffs
    public void LoadScene(string sceneName, float delay)
    {
        // Clearing the static indicator reference makes every indicator's OnDisable skip its
        // removal call while the scene unloads.
        OffscreenIndicator.instance = null;
        StartCoroutine(LoadingScene(sceneName, delay));
    }

    private IEnumerator LoadingScene(string sceneName, float delay) //loads curent level
    {
        // WaitForSeconds uses scaled time, so with the time scale at 0 the load waits until time
        // resumes.
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Start Background Music
    /// </summary>
    void StartBackgroundMusic(float delay)
    {
        StartCoroutine(PlayBackgroundMusic(delay));
    }

    IEnumerator PlayBackgroundMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (SoundManager.Instance.background != null)
        {
            SoundManager.Instance.PlayMusic(SoundManager.Instance.background, true);
        }
    }

    /// <summary>
    /// Stop Background Music
    /// </summary>
    /// <param name="delay"> Delay time </param>
    public void StopBackgroundMusic(float delay)
    {
        StartCoroutine(PauseBackgroundMusic(delay));
    }

    IEnumerator PauseBackgroundMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (SoundManager.Instance.background != null)
        {
            SoundManager.Instance.StopMusic();
        }
    }

    /// <summary>
    /// Coroutine to Spam missile
    /// </summary>
    /// <returns></returns>
    IEnumerator SpamMissiles()
    {
        while (gameState == GameState.Playing)
        {
            // Wait for next
            yield return new WaitForSeconds(UnityEngine.Random.Range(minSpamMissileDelay, maxSpamMissileDelay));
            // FindObjectsOfType returns only active objects, so this counts missiles in flight,
            // not pool size.
            var activeMissiles = FindObjectsOfType<MissileController>();

            //Generate new missile
            if (activeMissiles.Length < maxActiveMissile)
            {
                // Get list of do not render area position
                var listPosition = ListPosition();
                // One of the four off-screen corners, picked at random; the int Range excludes
                // Count, giving 0 to 3.
                var randomPos = listPosition[UnityEngine.Random.Range(0, listPosition.Count)];

                // Generate random difficulty
                int missileDifficulty = Mathf.FloorToInt((float)ScoreManager.Instance.Score / scoreForUpdateMissile) + 1;
                // Prevent find missile scriptable error
                if (missileDifficulty > missiles.Length)
                {
                    missileDifficulty = missiles.Length;
                }

                GetMisile(UnityEngine.Random.Range(0, missileDifficulty)).transform.position = randomPos;
            }

        }
    }

    /// <summary>
    /// Coroutine to Spam Coins
    /// </summary>
    /// <returns></returns>
    IEnumerator SpamCoins()
    {
        // Reseeds Unity's shared random generator from the current millisecond; the other spawn
        // and color coroutines do the same.
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        while (gameState == GameState.Playing)
        {
            // Counts only active items whose type is Coin; a new coin is placed when fewer than
            // maxActiveCoins exist.
            var items = FindObjectsOfType<ItemController>();
            int realActiveCoin = 0;
            foreach (var i in items)
            {
                if (i.itemType == ItemType.Coin)
                {
                    realActiveCoin++;
                }
            }

            if (realActiveCoin < maxActiveCoins)
            {
                // The spawn point is uniformly random inside a circle of radius 50 world units
                // around the origin.
                GetCoin().transform.position = UnityEngine.Random.insideUnitCircle * 50;
            }

            // The wait comes after the check, so the first coin can appear at once.
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator SpamProtectors()
    {
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        while (gameState == GameState.Playing)
        {
            var items = FindObjectsOfType<ItemController>();
            int realActiveProtectors = 0;
            foreach (var i in items)
            {
                if (i.itemType == ItemType.Protector)
                {
                    realActiveProtectors++;
                }
            }

            if (realActiveProtectors < maxActiveProtectors)
            {
                GetProtector().transform.position = UnityEngine.Random.insideUnitCircle * 50;
            }

            yield return new WaitForSeconds(1);
        }
    }


    IEnumerator SpamBoosters()
    {
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);

        while (gameState == GameState.Playing)
        {
            var items = FindObjectsOfType<ItemController>();
            int realActiveBoosters = 0;
            foreach (var i in items)
            {
                if (i.itemType == ItemType.Booster)
                {
                    realActiveBoosters++;
                }
            }

            if (realActiveBoosters < maxActiveBoosters)
            {
                GetBooster().transform.position = UnityEngine.Random.insideUnitCircle * 50;
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Count score each second
    /// </summary>
    /// <returns></returns>
    IEnumerator CountScore()
    {
        while (gameState == GameState.Playing)
        {
            // Waiting before adding means the first point arrives one second after start, and a
            // state change during the wait still adds one last point.
            yield return new WaitForSeconds(1);
            ScoreManager.Instance.AddScore(1);
            
        }
    }
    
    /// <summary>
    /// Change background color each time + a seconds
    /// </summary>
    /// <returns></returns>
    IEnumerator LerpBackgroundColor()
    {
        UnityEngine.Random.InitState(System.DateTime.Now.Millisecond);
        int index = UnityEngine.Random.Range(0, backgroundColors.Length);
        while (gameState != GameState.GameOver)
        {
            Color startColor = backgroundColors[index];

            // Advances to the next color, wrapping: with 3 colors, index 2 blends toward index 0.
            if (index == backgroundColors.Length - 1)
            {
                index = 0;
            }
            else
            {
                index += 1;
            }

            Color endcolor = backgroundColors[index];
            float t = 0;
            // t counts up in scaled time; factor runs from near 0 to 1 over colorLerpTime, and
            // Color.Lerp clamps any overshoot on the last frame.
            while (t < colorLerpTime)
            {
                t += Time.deltaTime;
                float factor = t / colorLerpTime;
                Camera.main.backgroundColor = Color.Lerp(startColor, endcolor, factor);
                // Yields once per frame; the GameOver check happens only between whole blends, so
                // a blend in progress finishes first.
                yield return null;
            }
        }

    }
    #endregion

    #region Find Missile
    /// <summary>
    /// Returns the first inactive pooled missile whose difficultyIndex matches, activating it
    /// before returning; returns null when none is free.
    /// </summary>
    private GameObject GetMisile(int difficultyIndex)
    {
        foreach (var i in listMissilesControl)
        {
            if (i.gameObject.activeInHierarchy == false && i.difficultyIndex == difficultyIndex)
            {
                i.gameObject.SetActive(true);
                return i.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the four candidate spawn points on each call, so they follow the camera's current
    /// position and size.
    /// </summary>
    private List<Vector2> ListPosition()
    {
        List<Vector2> list = new List<Vector2>();

        // Viewport coordinates below 0 or above 1 are off screen; these four corner points sit 0.3
        // of a screen beyond it.
        list.Add(Camera.main.ViewportToWorldPoint(new Vector2(-0.3f, -0.3f)));
        list.Add(Camera.main.ViewportToWorldPoint(new Vector2(-0.3f, 1.3f)));

        list.Add(Camera.main.ViewportToWorldPoint(new Vector2(1.3f, -0.3f)));
        list.Add(Camera.main.ViewportToWorldPoint(new Vector2(1.3f, 1.3f)));

        return list;
    }

    private GameObject GetMissileExplosion()
    {
        foreach (var i in listMissileExplosion)
        {
            if (i.activeInHierarchy == false)
            {
                i.SetActive(true);
                return i;
            }
        }
        return null;
    }

    /// <summary>
    /// The coin, protector and booster getters share one rule: first inactive instance, activated
    /// and returned, or null when all are active.
    /// </summary>
    private GameObject GetCoin()
    {
        foreach (var i in listCoin)
        {
            if (i.activeInHierarchy == false)
            {
                i.SetActive(true);
                return i;
            }
        }
        return null;
    }

    private GameObject GetProtector()
    {
        foreach (var i in listProtector)
        {
            if (i.activeInHierarchy == false)
            {
                i.SetActive(true);
                return i;
            }
        }
        return null;
    }

    private GameObject GetBooster()
    {
        foreach (var i in listBooster)
        {
            if (i.activeInHierarchy == false)
            {
                i.SetActive(true);
                return i;
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// Takes a pooled explosion, moves it to pos and starts its particle playback through
    /// ParticleController.
    /// </summary>
    public void PlayMissileExplosion(Vector2 pos)
    {
        var temp = GetMissileExplosion();
        temp.transform.position = pos;
        temp.GetComponent<ParticleController>().StartExposion();
    }
    /// <summary>
    /// 0 freezes scaled time, including every WaitForSeconds in these coroutines; 1 restores normal
    /// speed.
    /// </summary>
    public void SetTimescale(float value)
    {
        Time.timeScale = value;
    }

}
