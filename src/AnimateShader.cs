using DG.Tweening;
using UnityEngine;

/// <summary>
/// Animates a float property of this renderer's material.
/// </summary>
public class AnimateShader : MonoBehaviour
{
    [SerializeField]
    private string property = "_Fade";

    [SerializeField]
    private float fadeDuration = 0.5f;

    private Material material;
    private float startValue;

    private void Awake()
    {
        material = GetComponent<Renderer>().material;
        startValue = material.GetFloat(property);
    }

    private void OnEnable()
    {
        material.DOKill();
        material.SetFloat(property, startValue);
    }

    /// <summary>
    /// Tweens the property to zero.
    /// </summary>
    public void FadeAway()
    {
        material.DOFloat(0f, property, fadeDuration);
    }
}
