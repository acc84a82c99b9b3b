/*
 * An enemy that floats up and down above a wall and can be stomped. moveUp and moveDown each tween
 * with a random height and duration and, when done, go through onMoveCompleted to start the other,
 * forming an endless cycle. onHit ends that cycle by killing tweens with the object's instance ID,
 * adds a falling Rigidbody2D, and then either launches or kills the player depending on who was
 * above.
 */
using DragonBones;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FlycamBot : EnemyBase
{
    float MinMoveY = 0.5f;
    float MaxMoveY = 4.5f;
    float MinMoveSpeed = 2f;
    float MaxMoveSpeed = 4f;
    Vector3 startPos;
    public GameObject deadEff;


    public override void OnStart(SCR_Player player, int index, string strbotProperties)
    {
        base.OnStart(player, index, strbotProperties);
        deadEff.SetActive(false);
        // A bot back from the pool after a hit is alive again, without the body the hit added.
        isDead = false;
        Destroy(GetComponent<Rigidbody2D>());

        if (index >= SCR_Gameplay.instance.walls.Count)
        {
            index = SCR_Gameplay.instance.walls.Count - 1;
        }
        Vector3 pos = SCR_Gameplay.instance.walls[index].transform.position;
        pos.y += 8.5f + UnityEngine.Random.Range(MinMoveY, MaxMoveY);
        transform.position = pos;



        // startPos is the fixed base of every cycle: moveDown always returns here, and moveUp
        // climbs from it.
        startPos = transform.localPosition;
        moveUp();
    }

    protected override void initProperties()
    {
        this.MinMoveY = botProperties.MinMoveY;
        this.MaxMoveY = botProperties.MaxMoveY;
        this.MinMoveSpeed = botProperties.MinMoveSpeed;
        this.MaxMoveSpeed = botProperties.MaxMoveSpeed;
    }

    public override void onHit(SCR_Player player, ContactPoint2D[] contactPoint)
    {
        if (isDead) return;
        isDead = true;
        animator.animation.Play("fail");
        DOTween.Kill(gameObject.GetInstanceID());
        Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
        rb.angularVelocity = 500;
        rb.mass = 0.5f;
        rb.gravityScale = 3.5f;
        deadEff.SetActive(true);
        // Keeps the player's direction scaled to 300 but points x away from the player; for
        // example, a player on the left moving at (-4,3) gives (-240,180), which becomes (240,180)
        // and pushes the bot right.
        Vector2 forceDir = player.rb.velocity.normalized * 300;
        if (player.transform.position.x < transform.position.x)
        {
            forceDir.x = Mathf.Abs(forceDir.x);
        }
        else
        {
            forceDir.x = Mathf.Abs(forceDir.x) * -1;
        }
        rb.AddForce(forceDir);
        // A player above the bot counts as a stomp and is launched upward; otherwise the player
        // bounces back at half speed and dies.
        if (player.transform.position.y > transform.position.y)
        {
            player.rb.velocity = Vector2.zero;
            player.rb.AddForce(Vector2.up * 1500);
            AudioUtility.GetSound().Play("audios/hit");
        }
        else
        {
            // Reflecting over the up normal flips y, so (4,-6) becomes (4,6) and is halved to
            // (2,3).
            player.rb.velocity = Vector2.Reflect(player.rb.velocity, Vector2.up) / 2;
            player.SetDead();
            SCR_Gameplay.instance.PlayHit(false);
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag== "DestroyEnemy")
        {
            PoolManager.dicPools[DifficultEndlessManager.flycam].OnInactive(gameObject);
        }
    }

    public void moveUp()
    {
        // Each climb picks a fresh height between MinMoveY and MaxMoveY above startPos and a
        // random duration, so MinMoveSpeed and MaxMoveSpeed act as seconds.
        float moveDistance = UnityEngine.Random.Range(MinMoveY, MaxMoveY);
        float moveDuration = UnityEngine.Random.Range(MinMoveSpeed, MaxMoveSpeed);

        transform.DOLocalMoveY(startPos.y + moveDistance, moveDuration).SetEase(Ease.InOutSine).SetId(gameObject.GetInstanceID())
            .OnComplete(delegate {
                StartCoroutine(onMoveCompleted(moveDown));
            });
    }

    IEnumerator onMoveCompleted(UnityAction nextAction)
    {
        // About 30% of the time the bot pauses 0.2 to 1 s before its next move; isDead is checked
        // after the wait, so a hit during the pause ends the cycle.
        if (UnityEngine.Random.value < 0.3f)
        {
            idle();
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 1f));
            if (!isDead)
            {
                nextAction.Invoke();
            }
        }
        else if (!isDead)
        {
            nextAction.Invoke();

        }
    }

    public void moveDown()
    {
        float moveDistance = UnityEngine.Random.Range(MinMoveY, MaxMoveY);
        float moveDuration = UnityEngine.Random.Range(MinMoveSpeed, MaxMoveSpeed);
        transform.DOLocalMoveY(startPos.y, moveDuration).SetEase(Ease.InOutSine).SetId(gameObject.GetInstanceID())
          .OnComplete(delegate {
              StartCoroutine(onMoveCompleted(moveUp));
          });
    }

    void idle()
    {

    }
}
