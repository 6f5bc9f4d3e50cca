/*
 * Drives the player ship: it follows GameManager state changes to prepare or show the player, and
 * while the game is Playing it steers toward the last non-zero joystick direction. It also handles
 * collisions with items, dead ghosts, finish triggers and everything else. The character chosen in
 * CharacterManager sets the sprite, collider shape, sprite set and speed bonuses. A shield from
 * protector items absorbs ordinary hits until a countdown coroutine ends it, and a boost from
 * booster items adds to speed and decays over time. State changes are published through the static
 * PlayerStateChanged event.
 */
using BeltezaGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum PlayerState { Prepare, Living, Die }

public class PlayerController : MonoBehaviour
{
    #region Player References

    [Header("Player References")]
    [SerializeField]
    private VirtualJoystick virtualJoystick;
    [SerializeField]
    private GameObject playerExplosionPrefab;
    [SerializeField]
    private GameObject protector;
    [SerializeField]
    private GameObject trail;
    [SerializeField]
    private GameObject _deadBody;

    private Rigidbody2D rigid;
    private SpriteRenderer spRender;
    private PolygonCollider2D playerCollider;

    private bool isProtectorOn = false;
    /// <summary>
    /// Extra speed added to movingSpeed, set by ItemController and drained by one unit per second
    /// in Update.
    /// </summary>
    public float _boost;

    [SerializeField]
    private float _rotateAmount;

    /// <summary>
    /// Seconds the current shield has run; the countdown ends the shield once this reaches
    /// GameManager.protectTime.
    /// </summary>
    [SerializeField]
    private float _protectTimer;
    private IEnumerator protectCountDown;

    private PlayerState playerState = PlayerState.Die;

    #endregion

    #region Player Config

    [Header("Player Config")]
    [SerializeField]
    private float movingSpeed = 50f;
    [SerializeField]
    private float rotatingSpeed = 200f;

    private Vector2 currentDirection = Vector2.zero;

    #endregion

    #region Instance Event

    public static PlayerController Instance { get; private set; }
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public static event Action<PlayerState> PlayerStateChanged = delegate { };

    #endregion

    #region Instance Events

    public PlayerState PlayerState
    {
        get
        {
            return playerState;
        }
        private set
        {
            // The event fires only on an actual change, so setting the same state twice raises
            // nothing.
            if (value != playerState)
            {
                playerState = value;
                PlayerStateChanged(playerState);
            }
        }
    }

    #endregion

    #region Behavior Methods

    private void OnEnable()
    {
        GameManager.GameStateChanged += GameManager_GameStateChanged;
    }

    private void OnDisable()
    {
        GameManager.GameStateChanged -= GameManager_GameStateChanged;
    }

    private void GameManager_GameStateChanged(GameState obj)
    {
        if (obj == GameState.Playing)
        {
            PlayerLiving();
        }
        else if (obj == GameState.Prepare)
        {
            PlayerPrepare();
        }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A newer player replaces the existing one, whose object is destroyed at once.
            DestroyImmediate(Instance.gameObject);
            Instance = this;
        }

        StartCoroutine(SetPlayerSettings());
    }

    private IEnumerator SetPlayerSettings()
    {
        // Waits one frame at a time until CharacterManager exists, then adds the selected
        // character's bonuses once to the serialized base values.
        while(CharacterManager.Instance == null)
        {
            yield return null;
        }

        this.movingSpeed = movingSpeed + CharacterManager.Instance.SelectedCharacterSpeed;
        this.rotatingSpeed = rotatingSpeed + CharacterManager.Instance.SelectedCharacterTurn;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        if (GameManager.Instance.GameState == GameState.Playing)
        {
            // A released joystick gives zero, so the last direction is kept and the ship keeps
            // turning toward it.
            if (virtualJoystick.InputDirection != Vector2.zero)
            {
                currentDirection = virtualJoystick.InputDirection;
            }

            if (currentDirection != Vector2.zero)
            {
                float rotateAngular = Vector3.Cross(currentDirection, transform.up).z;
                // Same steering rule as the missiles: the sign of the cross product's z picks the
                // turning side, scaled by rotatingSpeed. Example: input straight ahead gives 0 and
                // no spin.
                this.rigid.angularVelocity = -rotateAngular * this.rotatingSpeed;

                // Example: with movingSpeed 50 and a fresh boost of 10, speed is 60, falling to 55
                // after about 5 seconds.
                float speed = movingSpeed + _boost;
                this.rigid.velocity = this.transform.up * speed;
            }
        }

        if(this._boost > 0)
        {
            _boost -= Time.deltaTime;
        }
        else
        {
            _boost = 0;
        }

        //Play a rotating sound when the player's facing differs from the turning direction by more than 60 degrees
        _rotateAmount = Vector3.Angle(currentDirection, transform.up);

        if(_rotateAmount > 60f && GameManager.Instance.GameState == GameState.Playing)
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.turn, true);
        }
    }

    private void PlayerPrepare()
    {
        PlayerState = PlayerState.Prepare;
        playerState = PlayerState.Prepare;

        // Components are fetched here and not in Awake, so movement in Update relies on a Prepare
        // state having come before Playing.
        this.rigid = GetComponent<Rigidbody2D>();
        spRender = GetComponent<SpriteRenderer>();
        playerCollider = GetComponent<PolygonCollider2D>();

        // Setup for changeable player.
        Sprite _playerSprite = CharacterManager.Instance.characters[CharacterManager.Instance.SelectedCharacterIndex].GetComponent<SpriteRenderer>().sprite;
        PolygonCollider2D _playerPolygon = CharacterManager.Instance.characters[CharacterManager.Instance.SelectedCharacterIndex].GetComponent<PolygonCollider2D>();

        GetComponent<ChangeSprite>()._sprites = CharacterManager.Instance.characters[CharacterManager.Instance.SelectedCharacterIndex].GetComponent<CharacterInfo>()._sprites;

        spRender.sprite = _playerSprite;
        playerCollider.points = _playerPolygon.points;

        this.protector.SetActive(false);
        // The player stays hidden until PlayerLiving enables the renderer.
        spRender.enabled = false;
    }

    private void PlayerLiving()
    {
        PlayerState = PlayerState.Living;
        playerState = PlayerState.Living;
        this.spRender.enabled = true;
    }

    private void PlayerDie()
    {
        PlayerState = PlayerState.Die;
        playerState = PlayerState.Die;
        this.spRender.enabled = false;
        this.playerCollider.enabled = false;
        this.protector.SetActive(false);
        this.trail.SetActive(false);
        _deadBody.SetActive(true);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        string tag = collision.tag;
        if (tag.Equals("DeadGhost"))
        {
            isProtectorOn = false;
            protector.SetActive(false);
            // The countdown stops with the shield, so a later shield gets a countdown of its own.
            if (protectCountDown != null)
            {
                StopCoroutine(protectCountDown);
            }
        }
        else if (tag.Equals("Item"))
        {
            ItemController item = collision.GetComponent<ItemController>();

            if (item.itemType == ItemType.Protector)
            {
                // Resetting the elapsed time lengthens a shield that is already running, because
                // the running countdown reads this field.
                _protectTimer = 0;

                if (isProtectorOn == false)
                {
                    this.isProtectorOn = true;
                    this.protector.SetActive(true);
                    _protectTimer = 0;
                    protectCountDown = ProtectCountDown();
                    StartCoroutine(protectCountDown);
                }
            }
        }
        else if (tag.Equals("Finish"))
        {
            // Finish kills the player even while the shield is up.
            SoundManager.Instance.PlaySound(SoundManager.Instance.death, true);
            StartCoroutine(PlayExplosion());
            GameManager.Instance.GameOver();
            PlayerDie();
            _protectTimer = GameManager.Instance.protectTime - Time.deltaTime;
        }
        else
        {
            // Ordinary hits kill only when no shield is up.
            if (!this.isProtectorOn)
            {
                StartCoroutine(PlayExplosion());
                GameManager.Instance.GameOver();
                PlayerDie();
            }
            // After a hit, elapsed time is set one frame short of protectTime, so a running
            // countdown ends the shield on about the next frame.
            _protectTimer = GameManager.Instance.protectTime - Time.deltaTime;
        }
    }

    private IEnumerator ProtectCountDown()
    {
        int time = GameManager.Instance.protectTime;

        while(_protectTimer < time)
        {
            _protectTimer += Time.deltaTime;
            yield return null;
        }

        // Resets state so the next protector item starts a full shield.
        _protectTimer = 0;
        isProtectorOn = false;
        protector.SetActive(false);

    }

    private IEnumerator PlayExplosion()
    {
        // Spawned at the player's position with no rotation and played at once.
        GameObject ex = Instantiate<GameObject>(this.playerExplosionPrefab, this.transform.position, Quaternion.identity);

        ParticleSystem par = ex.GetComponent<ParticleSystem>();
        par.Play();
        yield return new WaitForSeconds(par.main.startLifetimeMultiplier);
    }

    #endregion
}
