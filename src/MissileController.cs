/*
 * A homing enemy that turns toward the player each physics step, flies at a constant forward
 * speed, and removes itself after a lifetime or on contact. Speeds are rolled and the timer is
 * reset in OnEnable, so a pooled instance that is enabled again starts fresh. When the lifetime
 * runs out it spawns an explosion through GhostExplode. On contact it spawns a dead-ghost clone
 * from PoolDeadGhosts and reports to ScoreManager.
 */
using BeltezaGames;
using UnityEngine;

public class MissileController : MonoBehaviour
{
    [Header("The greater value, the stronger missile.")]
    public int difficultyIndex;
    [SerializeField]
    private int _ghostType;

    private Rigidbody2D rigid;
    private Transform player;

    [Header("This field must be greater than the player!!!")]
    [SerializeField]
    private float minMovingSpeed = 15f;
    [SerializeField]
    private float maxMovingSpeed = 12f;
    private float movingSpeed;

    [Header("This field must be smaller than the player!!!")]
    [SerializeField]
    private float minRotatingSpeed = 20f;
    [SerializeField]
    private float maxRotatingSpeed = 30f;
    private float rotatingSpeed;

    [SerializeField]
    private float _duration = 15;
    private float _time;

    private void Start()
    {
        this.rigid = this.GetComponent<Rigidbody2D>();

        if (FindObjectOfType<PlayerController>() != null)
        {
            // Looked up once; if no PlayerController exists, player stays null and the missile
            // never turns.
            this.player = FindObjectOfType<PlayerController>().transform;
        }
    }

    private void OnEnable()
    {
        this.movingSpeed = Random.Range(this.minMovingSpeed, this.maxMovingSpeed);
        this.rotatingSpeed = Random.Range(this.minRotatingSpeed, this.maxRotatingSpeed);

        _time = _duration;
    }

    private void Update()
    {
        _time = _time - Time.deltaTime;

        if(_time < 0)
        {
            GhostExplode.instance.CloneExplosion(transform.position, transform.rotation);
            this.gameObject.SetActive(false);
            _time = _duration;
        }
    }

    private void FixedUpdate()
    {
        if (this.player != null)
        {
            if (this.player.gameObject.activeInHierarchy == true)
            {
                Vector2 direction = (Vector2)this.player.position - this.rigid.position;

                // The sign of the cross product's z shows which side of the heading the player is
                // on, and its size grows with distance because direction is not normalized;
                // negating it turns the nose toward the player. Example: a player straight ahead
                // gives 0 and no turning.
                float angularForce = Vector3.Cross(direction, this.transform.up).z;

                this.rigid.angularVelocity = -angularForce * this.rotatingSpeed;
            }
            else
            {
                // With no live player to chase, rotation is frozen so the missile keeps its
                // current heading.
                this.rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
            }

        }
        else
        {
            this.rigid.constraints = RigidbodyConstraints2D.FreezeRotation;
        }

        // Velocity is set every step along the nose, so speed stays at movingSpeed whatever the
        // turning.
        this.rigid.velocity = this.transform.up * this.movingSpeed;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        //Check if it isn't an item
        if(!collision.CompareTag("Item"))
        {
            if(GameManager.Instance.GameState == GameState.Playing)
            {   //Play Sound if the player or the missile collides
                if (collision.CompareTag("Player"))
                {
                    SoundManager.Instance.PlaySound(SoundManager.Instance.death, true);
                }
                else
                {   
                    SoundManager.Instance.PlaySound(SoundManager.Instance.enemyHit, true);
                }
            }
            // Runs for any contact that is not an item, including outside Playing; only the sound
            // depends on game state.
            PoolDeadGhosts.instance.PoolClone(_ghostType, this.transform.position, this.transform.rotation);
            this.gameObject.SetActive(false);
            ScoreManager.Instance.AddMissileExploded(1);
        }
    }
}
