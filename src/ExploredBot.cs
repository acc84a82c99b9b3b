/*
 * An enemy that hovers above a wall, chases the player once they enter its watch trigger, and
 * explodes on contact. OnStart places it above the chosen wall and starts a looping bob tagged
 * with the object's instance ID. detectPlayer kills that bob by the same ID, spawns a target
 * marker and turns on following. Update then steers toward the player until stopFollow ends the
 * chase, and onHit bounces the player away and destroys the bot after two seconds.
 */
using DG.Tweening;
using UnityEngine;


public class ExploredBot : EnemyBase
{
    float MinMoveY = 0.5f;
    float MaxMoveY = 2.5f;
    float MoveSpeed = 3.5f;

    public GameObject deadEff;

    [SerializeField]
    BoxCollider2D watchCollider;

    [SerializeField]
    private TargetEffect prefabTarget;

    [SerializeField]
    GameObject playerDieEff;
    TargetEffect tageting;

    public override void OnStart(SCR_Player player, int index, string strbotProperties)
    {
        base.OnStart(player, index, strbotProperties);
        deadEff.gameObject.SetActive(false);

        // An index past the last wall is clamped to the last one; for example, index 7 with 5
        // walls uses walls[4].
        if (index >= SCR_Gameplay.instance.walls.Count)
        {
            index = SCR_Gameplay.instance.walls.Count - 1;
        }
        Vector3 pos = SCR_Gameplay.instance.walls[index].transform.position;
        pos.y += 8.5f + Random.Range(MinMoveY, MaxMoveY);
        transform.position = pos;

        idle();
    }

    /// <summary>
    /// Runs inside base.OnStart before the spawn height is chosen, so JSON values for MinMoveY and
    /// MaxMoveY already shape that height.
    /// </summary>
    protected override void initProperties()
    {
        this.MinMoveY = botProperties.MinMoveY;
        this.MaxMoveY = botProperties.MaxMoveY;
        this.MoveSpeed = botProperties.MoveSpeed;
    }

    public void idle()
    {
        float moveDistance = 1f;
        float moveDuration = 3f;
        Sequence seq = DOTween.Sequence();
        // The ID lets detectPlayer stop this bob with DOTween.Kill.
        seq.SetId(gameObject.GetInstanceID());
        seq.Append(transform.DOLocalMoveY(transform.localPosition.y + moveDistance, moveDuration).SetEase(Ease.InSine));
        // Both tweens read localPosition when idle runs, so each loop rises 1 unit over 3 s and
        // falls back to the same y, and SetLoops(-1) repeats this forever.
        seq.Append(transform.DOLocalMoveY(transform.localPosition.y, moveDuration).SetEase(Ease.OutSine));
        seq.SetLoops(-1);
    }

    public override void onHit(SCR_Player player, ContactPoint2D[] contactPoint)
    {
        isDead = true;
        Vector2 velocity = player.rb.velocity;
        player.rb.velocity = Vector2.zero;
        // The push uses the normalized incoming direction reflected about the contact normal at a
        // fixed force of 1000, whatever the impact speed; a player with zero velocity gets no
        // push.
        player.rb.AddForce(Vector2.Reflect(velocity.normalized, contactPoint[0].normal)*1000);
        var effPlayerDie = Instantiate(playerDieEff);
        effPlayerDie.transform.SetParent(player.transform);
        effPlayerDie.transform.localPosition = Vector2.zero;
        // Turning off the body collider keeps the dying bot from touching the player again during
        // its two-second delay.
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        AudioUtility.GetSound().Play("audios/EnemyExplore");
        // stopFollow runs after isDead is set, so it leaves the watch collider off.
        stopFollow();
        deadEff.SetActive(true);
        animator.gameObject.SetActive(false);
        Destroy(gameObject, 2f);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            detectPlayer(other.transform);
        }else if(other.gameObject.tag == "DestroyEnemy")
        {
            // Touching a DestroyEnemy trigger hands the object back to the explosion-bot pool
            // instead of destroying it.
            PoolManager.dicPools[DifficultEndlessManager.explosionBot].OnInactive(gameObject);
        }
    }

    private SCR_Player player;
    bool isFollow = false;

    void detectPlayer(Transform player)
    {
        DOTween.Kill(gameObject.GetInstanceID());
        tageting = GameObject.Instantiate(prefabTarget);
        tageting.transform.position = transform.position;
        tageting.OnStart(player);
         
        animator.animation.Play("attack");
        // Disabling the watch trigger keeps later detections from spawning more target markers
        // while the bot follows.
        watchCollider.enabled = false;
        this.player = player.GetComponent<SCR_Player>();
        isFollow = true;
    }

    void stopFollow()
    {
        animator.animation.Play("idle");
        if(tageting != null)
        tageting.StopEffect(true);
        isFollow = false;
        if (!isDead)
        {
            watchCollider.enabled = true;
        }

    }


    public void Update()
    {
        if (isFollow)
        {
            transform.position = Vector2.MoveTowards(transform.position, player.transform.position, MoveSpeed * Time.deltaTime);

            if (transform.position.x < player.transform.position.x)
            {
                animator.armature.flipX = true;
            }
            else
            {
                animator.armature.flipX = false;
            }

            if (Mathf.Abs(player.transform.position.x - transform.position.x) >= 35f || player.IsDead || SCR_Gameplay.instance.state == GameState.LEVEL_CLEARED)
            {
                stopFollow();
            }
        }
    }
}
