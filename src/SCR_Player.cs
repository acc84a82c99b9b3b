/*
 * Handles the player's input and contacts while the game is in READY or PLAY. A press hooks the
 * rope to the anchor SCR_Gameplay names next, and a release frees it and resets that anchor.
 * Contacts with enemies go to the enemy, walls end the game, and the finish clears the level.
 * SetDead and Replay both release the rope first.
 */
using DragonBones;
using UnityEngine;

/// <summary>
/// The player the rope hangs from: a press hooks the next anchor, a release lets go.
/// </summary>
public class SCR_Player : MonoBehaviour
{
    public const string WALL_TAG = "Wall";
    public Rigidbody2D rb;
    public DistanceJoint2D distanceJoint2D;
    public UnityArmatureComponent animator;
    public bool IsDead;
    private Anchor hookedAnchor;

    void Update()
    {
        SCR_Gameplay gameplay = SCR_Gameplay.instance;
        if (gameplay.state != GameState.READY && gameplay.state != GameState.PLAY)
        {
            return;
        }
        if (!IsDead && !StoryBase.StoryShowing)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Hook();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                Release();
            }
        }
        // Falling out of the bottom of the camera's view ends the game.
        Camera view = Camera.main;
        if (transform.position.y < view.transform.position.y - view.orthographicSize)
        {
            gameplay.SwitchState(GameState.GAME_OVER);
        }
    }

    private void Hook()
    {
        SCR_Gameplay gameplay = SCR_Gameplay.instance;
        GameObject anchor = gameplay.GetNextAnchor();
        if (anchor == null)
        {
            return;
        }
        distanceJoint2D.connectedBody = anchor.GetComponent<Rigidbody2D>();
        // The rope's length is the distance at the moment of the press, so the player hangs at
        // once without being pulled in: an anchor 3 right and 4 up gives 5.
        distanceJoint2D.distance = (anchor.transform.position - transform.position).magnitude;
        distanceJoint2D.enabled = true;
        hookedAnchor = anchor.GetComponent<Anchor>();
        hookedAnchor.Grabbing();
        gameplay.SwitchState(GameState.PLAY);

        // Each hook gives the enemies a chance to appear, above a wall ahead in a story level.
        if (SCR_Gameplay.isEndless)
        {
            DifficultEndlessManager.AddEnemy(gameplay.currentEndlessPoint);
        }
        else if (gameplay.currentLevel > 0 && gameplay.currentLevel < 10)
        {
            // This is the first wall to the right of the player. When there is none, the last
            // wall's index is used instead, and with no walls at all that is -1.
            int wallAhead = gameplay.walls.FindIndex(wall => wall.transform.position.x > transform.position.x);
            DifficultEndlessManager.CreateEnemyBeforeLv10(wallAhead < 0 ? gameplay.walls.Count - 1 : wallAhead);
        }
    }

    private void Release()
    {
        distanceJoint2D.enabled = false;
        if (hookedAnchor != null)
        {
            hookedAnchor.Grabbed();
            hookedAnchor = null;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        SCR_Gameplay gameplay = SCR_Gameplay.instance;
        EnemyBase enemy = collision.gameObject.GetComponent<EnemyBase>();
        FinishPos finish = collision.gameObject.GetComponent<FinishPos>();
        if (enemy != null)
        {
            if (!enemy.isDead)
            {
                enemy.onHit(this, collision.contacts);
            }
        }
        else if (collision.gameObject.tag == WALL_TAG)
        {
            gameplay.SwitchState(GameState.GAME_OVER);
        }
        else if (finish != null && !IsDead && gameplay.state == GameState.PLAY)
        {
            finish.finishEffect.SetActive(true);
            gameplay.SwitchState(GameState.LEVEL_CLEARED);
        }
    }

    public void SetDead()
    {
        IsDead = true;
        Release();
    }

    public void Replay()
    {
        IsDead = false;
        Release();
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
    }
}
