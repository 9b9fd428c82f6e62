/*
 * Asset holding the duration and easing for a panel's expand and shrink tweens.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "GUI/PanelTweenSetting")]
public class PanelTweenSetting : ScriptableObject
{
	public float ExpandingDuration;
	public Ease ExpandingEase;
	public float ShrinkingDuration;
	public Ease ShrinkingEase;
}
