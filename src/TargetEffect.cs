/*
 * Moves an effect toward a target transform each frame, then attaches to it and runs an endless
 * pulse-and-rotate DOTween loop. OnStart must run first, since Update moves only while isMoving is
 * set. The sequence is tagged with the object's instance id so StopEffect and OnDestroy can kill
 * it by that id.
 */
using DG.Tweening;
using UnityEngine;

public class TargetEffect : MonoBehaviour
{
    Transform target;
    bool isMoving = false;
    public float streng = 0.2f;
    public float timeRepeat = 0.5f;
    float speedMove = 15;

    public void OnStart(Transform target)
    {
        this.target = target;
        isMoving = true;
    }

    private void Update()
    {
        if (isMoving)
        {
            // A normalized direction times speedMove gives a constant 15 units per second,
            // whatever the distance.
            transform.Translate((target.transform.position - transform.position).normalized * speedMove * Time.deltaTime);
            // Movement ends once within 0.5 units of the target.
            if ((target.transform.position-transform.position).magnitude<0.5f)
            {
                stopMove();
            }
        }

    }

    void stopMove()
    {
        isMoving = false;
        // Parenting and zeroing the local position make the effect follow the target from here on.
        transform.SetParent(target);
        transform.localPosition = Vector2.zero;
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(gameObject.GetInstanceID());
        // Scale is read when each tween is built, so with scale 1 and streng 0.2 the loop goes to
        // 0.8, then 1.2, then 1, over 0.5, 0.5 and 0.25 s.
        sequence.Append(transform.DOScale(transform.localScale - Vector3.one * streng, timeRepeat).SetEase(Ease.InSine));
        sequence.Append(transform.DOScale(transform.localScale + Vector3.one * streng, timeRepeat).SetEase(Ease.OutSine));
        // OnStepComplete sits on the sequence, so each finished loop turns the effect 45 degrees
        // in a random direction over 0.25 s.
        sequence.Append(transform.DOScale(transform.localScale, timeRepeat/2).SetEase(Ease.Linear)).OnStepComplete(() =>
        {
            transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z + 45 * (Random.value > 0.5 ? 1 : -1)), 0.25f);
        }).SetId(gameObject.GetInstanceID());
        sequence.SetLoops(-1);
    }

    public void StopEffect(bool isDestroy)
    {
        // Killing by id removes the looping sequence before the object is hidden or destroyed.
        DOTween.Kill(gameObject.GetInstanceID());
        if (isDestroy)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        DOTween.Kill(gameObject.GetInstanceID());
    }
}
