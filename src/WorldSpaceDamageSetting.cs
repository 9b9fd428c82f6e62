/*
 * Asset holding floating damage-text prefabs and tweening values; GetPrefab picks a text prefab
 * from a hit's crit flag and multiplier.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu(menuName = "RA/WorldSpaceDamageSetting")]
public class WorldSpaceDamageSetting : ScriptableObject
{
	[Header("Prefabs")]
	public TMP_Text worldSpaceCritFeedbackPrefab;
	public TMP_Text worldSpaceHightCritFeedbackPrefab;
	public TMP_Text worldSpaceFeedbackPrefab;
	/// <summary>
	/// GetPrefab never returns the blocked or healed prefabs.
	/// </summary>
	public TMP_Text blockedFeedbackPrefab;
	public TMP_Text healedFeedbackPrefab;

	public Transform GetPrefab(Damage damage)
	{
		// A multiplier of exactly 2 still uses the normal crit prefab, while 2.5 selects the
		// high-crit one; non-crits use the plain prefab whatever the multiplier.
		if (damage.isCrit && damage.critMulti <= 2)
		{
			return worldSpaceCritFeedbackPrefab.transform;
		}

		if (damage.isCrit && damage.critMulti > 2)
		{
			return worldSpaceHightCritFeedbackPrefab.transform;
		}

		return worldSpaceFeedbackPrefab.transform;
	}

	[Header("Scale")]
	public float MinScaleMultiple = 0.9f;
	public float MaxScaleMultiple = 1.2f;
	public float ScaleDuration = 0.5f;
	public int ScaleLoops = 2;
	[Header("Jump")]
	public float JumpPower = 1f;
	public int NumJumps = 2;
	public float JumpDuration = 0.25f;
	[Header("Disappear")]
	public float disappearDistance = 1f;
	public float disappearDuration = 0.4f;
}
