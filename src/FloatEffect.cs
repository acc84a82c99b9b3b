/*
 * Makes an object bob back and forth along its local y axis, or along x when MoveX is set, from
 * Start onward without end. Each half of the loop takes FloatSpeed seconds, so FloatSpeed works as
 * a duration, and raising it slows the motion.
 */
using DG.Tweening;
using UnityEngine;

public class FloatEffect : MonoBehaviour
{
    public float FloatDistance = 10f;
    public float FloatSpeed = 1.5f;
    public bool withTimeScale = false;
    public bool MoveX = false;

    // Start is called before the first frame update
    void Start()
    {
        Sequence seq;
        if (!MoveX)
        {
            seq = DOTween.Sequence();
            seq.Append(transform.DOLocalMoveY(transform.localPosition.y + FloatDistance, FloatSpeed).SetEase(Ease.InSine));
            seq.Append(transform.DOLocalMoveY(transform.localPosition.y, FloatSpeed).SetEase(Ease.OutSine));

            if (withTimeScale)
            {
                // SetUpdate(true) runs the tween on unscaled time, so it keeps moving while
                // Time.timeScale is 0.
                seq.SetUpdate(true);
            }

            seq.SetLoops(-1);
        }
        else
        {
            Sequence seq2 = DOTween.Sequence();
            seq2.Append(transform.DOLocalMoveX(transform.localPosition.x + FloatDistance, FloatSpeed).SetEase(Ease.InSine));
            seq2.Append(transform.DOLocalMoveX(transform.localPosition.x, FloatSpeed).SetEase(Ease.OutSine));

            if (withTimeScale)
            {
                seq2.SetUpdate(true);
            }

            seq2.SetLoops(-1);
        }

       
    }
}
