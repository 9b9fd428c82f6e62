/*
 * Base behaviour for a selectable card that shows a mission. Select, Highlight and Deselect are
 * passed to the enclosing card choice panel unless the card is disabled. SetupAnimation plays a
 * delayed entry that slides the card from a start point to a randomly jittered spot while fading
 * it in. The parent panel is looked up once in Awake, so the card must sit under an
 * AbstractCardChoicePanel before any input reaches it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Simple representation for a mission in a narrative location
/// </summary>
public abstract class AbstractCardRepresentation : AbstractSelectableIcon
{
	/// <summary>
	/// A reference to some object associated with this representation,
	/// mostly used to identify these objects when getting hovered over
	/// </summary>
	public IMission Mission { get; set; }
	/// <summary>
	/// When true, Select, Highlight and Deselect return at once, so the panel never hears about
	/// this card.
	/// </summary>
	public bool Disabled { get; set; }
	/// <summary>
	/// When true, SetupAnimation jitters only the vertical target and the card keeps its rest x.
	/// </summary>
	public bool DisableHorizontalVariation { get; set; }

	[Header("Transition")]
	[SerializeField]
	protected Transform tweenTransform = default;
	[SerializeField]
	protected Transform tweenStartPosition = default;
	[SerializeField]
	protected Transform maxOffsetReference = default;
	[SerializeField]
	protected CanvasGroup canvasGroup = default;
	[SerializeField]
	private float cardPositionDuration = default;
	[SerializeField]
	private Ease cardPositionEase = default;
	[SerializeField]
	private float cardAlphaDuration = default;
	[SerializeField]
	private Ease cardAlphaEase = default;

	[Header("Information")]
	[SerializeField]
	protected TextMeshProUGUI missionTitleField = default;
	[SerializeField]
	protected Image missionImageField = default;

	[Header("Sound")]
	[SerializeField]
	protected VariableSound placingSound = default;

	private AbstractCardChoicePanel cardPanel;

	protected override void Awake()
	{
		base.Awake();
		this.cardPanel = this.GetComponentInParent<AbstractCardChoicePanel>();
	}

	public override void Select()
	{
		if (this.Disabled)
		{
			return;
		}

		// The panel is told first, and the placing sound, if one is assigned, plays after it.
		this.cardPanel.SelectItem(this);
		if (this.placingSound != null)
		{
			GameObjectSingleton<SoundSpawner>.Instance.PlaySound(this.placingSound);
		}
	}

	public override void Highlight()
	{
		if (this.Disabled)
		{
			return;
		}

		this.cardPanel.HighlightItem(this);
	}

	public override void Deselect()
	{
		if (this.Disabled)
		{
			return;
		}

		this.cardPanel.DeselectItem();
	}

	/// <summary>
	/// Entry animation for each representation
	/// </summary>
	public virtual void SetupAnimation(float delay)
	{
		this.canvasGroup.alpha = 0;

		// The distance from the rest position to maxOffsetReference bounds the jitter on each
		// axis. Rest at (0,0) and reference at (-20,-30) give an offset of (20,30), so y lands in
		// [-30,30] and x in [-20,20].
		Vector3 variationOffset = this.tweenTransform.localPosition - this.maxOffsetReference.localPosition;
		Vector3 targetPos = tweenTransform.localPosition;
		targetPos.y += Random.Range(-variationOffset.y, variationOffset.y);
		if (!this.DisableHorizontalVariation)
		{
			targetPos.x += Random.Range(-variationOffset.x, variationOffset.x);
		}

		// The card jumps to the start point now and stays hidden by the zero alpha until the
		// delayed call begins.
		this.tweenTransform.localPosition = tweenStartPosition.localPosition;

		// The final true makes the delay ignore Time.timeScale. DOKill on both targets stops any
		// tween left from an earlier call before the new ones start.
		DOVirtual.DelayedCall(delay, () =>
			{
				this.tweenTransform.DOKill();
				this.tweenTransform
						.DOLocalMove(targetPos, this.cardPositionDuration)
						.SetEase(this.cardPositionEase);

				this.canvasGroup.DOKill();
				this.canvasGroup.DOFade(1f, this.cardAlphaDuration)
						.SetEase(this.cardAlphaEase);

				if (this.placingSound != null)
				{
					GameObjectSingleton<SoundSpawner>.Instance.PlaySound(this.placingSound);
				}
			}, true);
	}
}
