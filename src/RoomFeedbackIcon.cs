/*
 * Pops a feedback icon that starts hidden at scale zero. On each PlayFeedback it rises by height
 * over duration while scaling in, holding, and scaling back out.
 */
using DG.Tweening;
using UnityEngine;

public class RoomFeedbackIcon : MonoBehaviour
{
    [SerializeField] private float height = 0.1f;
    [SerializeField] private float duration = 1.5f;
    
    private Vector3 startPosition;

    private void Start()
    {
        startPosition = transform.localPosition;
        transform.localScale = Vector3.zero;
    }

    public void PlayFeedback()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        // Resetting first lets a replay restart from the rest position.
        transform.localPosition = startPosition;
        transform.DOLocalMoveY(startPosition.y + height, duration).SetEase(Ease.OutSine);
        
        float scaleDuration = duration * 0.2f;
        // Example: a duration of 1.5 gives 0.3 seconds to scale in, 0.9 held and 0.3 to scale out,
        // finishing with the rise.
        float waitDuration = duration - (scaleDuration * 2f);
        transform.DOScale(Vector3.one, scaleDuration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            DOVirtual.DelayedCall(waitDuration, () => transform.DOScale(Vector3.zero, scaleDuration)
                .SetEase(Ease.OutSine), false);
        });
    }
}
