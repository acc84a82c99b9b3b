/*
 * Loops a scale pulse on the object with DOTween until stopAnim is called.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleLoopEffect : MonoBehaviour
{
    Sequence sequence;

    public float minScale = 1;
    public float maxScale = 1.1f;
    public float circleLifeTime = 0.3f;


    // Start is called before the first frame update
    public void Start()
    {
        // The null check makes a repeat Start call keep the running sequence instead of stacking
        // another.
        if (sequence != null) return;
        sequence = DOTween.Sequence();
        // Grow takes two thirds of circleLifeTime and shrink one third: with 0.3, that is 0.2 s up
        // and 0.1 s down.
        sequence.Append(transform.DOScale(maxScale, circleLifeTime * 2 / 3));
        sequence.Append(transform.DOScale(minScale, circleLifeTime * 1 / 3));
        sequence.SetLoops(-1);
    }

    public void stopAnim()
    {
        if (sequence != null)
        {
            // Clearing the field lets Start build a new sequence later.
            sequence.Kill(false);
            sequence = null;
        }
    }
}
