/*
 * Sizes and places a finish object by level: the sprite width narrows from 18 to 9.17 between
 * levels 5 and 15, and the collider, marker and position follow that width.
 */
using UnityEngine;

public class FinishPos : MonoBehaviour
{
    public GameObject finishEffect;
    [SerializeField]
    private SpriteRenderer spriteFinish;
    [SerializeField]
    private BoxCollider2D colider;
    [SerializeField]
    private GameObject slowPos;
    public void initSize(int level, Vector3 posCreate)
    {
        float stand = 9.17f;
        float startSize = 18f;
        int startLevelIncrease = 5;
        int endLevelIncrease = 15;
        float currentX = spriteFinish.size.x;
        float currentXCollider = colider.size.x;

        float nextSize = stand;
        if (level < startLevelIncrease)
        {
            nextSize = startSize;
        }
        else if (level <= endLevelIncrease)
        {
            // Level 10 gives t = 5 / 10 = 0.5, so the width is 18 + (9.17 - 18) * 0.5 = 13.585.
            nextSize = Mathf.Lerp(startSize, stand, (float)(level - startLevelIncrease) / (endLevelIncrease - startLevelIncrease));
        }
        Vector2 sizeSprite = spriteFinish.size;
        sizeSprite.x = nextSize;
        float rateScaleSprite = nextSize / currentX;
        spriteFinish.size = sizeSprite;
        Vector2 colliderBox = colider.size;
        colliderBox.x = nextSize - (currentX - currentXCollider);
        colider.size = colliderBox;
        Vector3 slowPosPos = slowPos.transform.localPosition;
        slowPosPos.x = -(nextSize / 2 + 0.5f);
        slowPos.transform.localPosition = slowPosPos;
        // Shifts right by half the extra width, 2.2075 at level 10, so a centred sprite's left
        // edge stays where a 9.17-wide one starts.
        posCreate.x += (nextSize - stand) / 2;
        transform.position = posCreate;
    }
}
