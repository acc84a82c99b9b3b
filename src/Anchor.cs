/*
 * Tracks one anchor's grab state and swaps its sprite: the next-anchor sprite when marked as the
 * next grab, the default sprite once grabbed.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public Sprite nextAnchorSprite;
    public Sprite defaultAnchorSprite;
    public AnchorState state;
    SpriteRenderer anchorSprite;

    void Start()
    {
        anchorSprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // An anchor left of the player becomes grabbed unless it is being grabbed; this re-applies
        // every frame while it stays behind.
        if (transform.position.x < Singleton<SCR_Player>.Instance.transform.position.x && state != AnchorState.Grabbing)
        {
            Grabbed();
        }
    }

    public void Grabbing()
    {
        state = AnchorState.Grabbing;
    }

    public void Grabbed()
    {
        state = AnchorState.Grabbed;
        anchorSprite.sprite = defaultAnchorSprite;
    }

    public void NextGrab()
    {
        state = AnchorState.NextGrab;
        anchorSprite.sprite = nextAnchorSprite;
    }

    void OnBecameInvisible()
    {
    }

    void OnBecameVisible()
    {
    }
}
