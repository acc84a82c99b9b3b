/*
 * Base for enemy bots: OnStart parses a JSON BotProperties string and, if that yields an object,
 * calls initProperties so subclasses copy their tuning values before their own setup.
 */
using UnityEngine;
using DragonBones;

public class EnemyBase : MonoBehaviour
{
    public bool isDead;
    public UnityArmatureComponent animator;
    protected BotProperties botProperties;
    public virtual void OnStart(SCR_Player player, int index, string strbotProperties) {
        botProperties = JsonUtility.FromJson<BotProperties>(strbotProperties);
        if(botProperties != null)
        {
            initProperties();
        }
    }

    protected virtual void initProperties()
    {

    }

    public virtual void onHit(SCR_Player player, ContactPoint2D[] contactPoint)
    {

    }


}
