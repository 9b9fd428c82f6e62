using DG.Tweening;
using UnityEngine;

/// <summary>
/// The roof over a factory room: shown over rooms the squad is not in, faded out over the room
/// being played.
/// </summary>
public class FactoryRoof : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] renderers = new SpriteRenderer[0];
    [SerializeField] private float fadeDuration = 0.5f;

    public bool IsShown { get; private set; } = true;

    public void Show(bool animated = true)
    {
        IsShown = true;
        setAlpha(1f, animated);
    }

    public void Hide(bool animated = true)
    {
        IsShown = false;
        setAlpha(0f, animated);
    }

    private void setAlpha(float alpha, bool animated)
    {
        foreach (var rend in renderers)
        {
            if (rend == null)
            {
                continue;
            }
            rend.DOKill();
            if (animated)
            {
                rend.DOFade(alpha, fadeDuration);
            }
            else
            {
                Color col = rend.color;
                col.a = alpha;
                rend.color = col;
            }
        }
    }
}
