/*
 * Draws one weapon stat as a horizontally scaled bar with a text value inside a
 * PopupWeaponDisplay. Whenever the display applies a weapon, the comparison overlays are reset and
 * the subclass's ApplyWeapon sets visibility and calls SetValue with its GetValue result.
 * SetComparison reads the percentage stored by the last SetValue, so it must run after it.
 */
using TMPro;
using UnityEngine;

public abstract class AbstractWeaponstatBar : MonoBehaviour
{
	[SerializeField]
	protected AnimationCurve curve;

	[SerializeField]
	protected float minPercentage = 0.05f;

	[SerializeField]
	protected float maxPercentage = 1f;

	public int Id;

	[SerializeField]
	protected Transform barFill;

	[SerializeField]
	protected Transform increaseBar;

	[SerializeField]
	protected Transform decreaseBar;

	[SerializeField]
	protected Transform numberBar;

	[SerializeField]
	protected Transform numberBarInside;

	[SerializeField]
	protected TextMeshProUGUI textField;

	[SerializeField]
	protected float minValue;

	[SerializeField]
	protected float maxValue;

	[SerializeField]
	protected bool invertFill;

	[SerializeField]
	private bool ignoreMeleeComparison;

	[SerializeField]
	private bool ignoreRangeComparison;

	private PopupWeaponDisplay weaponDisplay;

	private float percentage;

	public bool IgnoreMeleeComparison => ignoreMeleeComparison;

	public bool IgnoreRangeComparison => ignoreRangeComparison;

	public float Percentage => percentage;

	public abstract float GetValue(IWeaponStats weapon);

	private void Awake()
	{
		weaponDisplay = GetComponentInParent<PopupWeaponDisplay>();
		if (weaponDisplay != null)
		{
			weaponDisplay.OnWeaponApplied += NullCheckWeapon;
		}
		// Runs once with no weapon, so the bar starts hidden with empty comparison overlays until
		// the display applies one.
		NullCheckWeapon(null);
	}

	private void OnDestroy()
	{
		if (weaponDisplay != null)
		{
			weaponDisplay.OnWeaponApplied -= NullCheckWeapon;
		}
	}

	private void NullCheckWeapon(InventoryWeapon weapon)
	{
		IWeaponStats weaponStats = null;
		if (weapon != null && weapon.InspectionInstance != null)
		{
			weaponStats = weapon.InspectionInstance;
		}
		NullCheckWeaponStats(weaponStats);
		// An unrepaired weapon still has its stats applied, but the bar is then hidden whatever
		// ApplyWeapon chose.
		if (weapon != null && !weapon.IsRepaired)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void NullCheckWeaponStats(IWeaponStats weapon)
	{
		base.gameObject.SetActive(weapon != null);
		ApplyBarScale(decreaseBar, 0f);
		ApplyBarScale(increaseBar, 0f);
		if (weapon != null)
		{
			ApplyWeapon(weapon);
		}
	}

	protected abstract void ApplyWeapon(IWeaponStats weapon);

	protected void SetValue(float value)
	{
		if (barFill != null)
		{
			percentage = ValueAsPercentage(value);
			ApplyBarScale(barFill, percentage);
			ApplyBarScale(numberBar, percentage);
			if (percentage != 0f)
			{
				// The reciprocal cancels the fill's x scale for the inner element when it is
				// nested in numberBar; a percentage of 0.25 gives 4.
				ApplyBarScale(numberBarInside, 1f / percentage);
			}
		}
		if (textField != null)
		{
			textField.text = Rounding.RoundNumberToString(value);
		}
	}

	private float ValueAsPercentage(float value)
	{
		float normalizedValue = Mathf.Clamp01((value - minValue) / (maxValue - minValue));
		if (invertFill)
		{
			normalizedValue = Mathf.Abs(1f - normalizedValue);
		}
		// Example: with a range of 0 to 10, a value of 5 normalizes to 0.5. If the curve returns
		// 0.5, a minPercentage of 0.05 gives 0.5 * 0.95 + 0.05 = 0.525, which is then kept between
		// minPercentage and maxPercentage.
		return Mathf.Clamp(curve.Evaluate(normalizedValue) * (1f - minPercentage) + minPercentage, minPercentage, maxPercentage);
	}

	private void ApplyBarScale(Transform bar, float value)
	{
		if (!(bar == null))
		{
			Vector3 scale = Vector3.one;
			scale.x *= value;
			bar.localScale = scale;
		}
	}

	public void SetComparison(float comparisonValue)
	{
		float comparisonPercentage = ValueAsPercentage(comparisonValue);
		// A lower current value draws the decrease overlay out to the comparison width. Otherwise
		// the increase overlay takes the current width and the main fill shrinks to the comparison
		// width, or to nothing when the comparison is zero or less.
		if (percentage < comparisonPercentage)
		{
			ApplyBarScale(decreaseBar, comparisonPercentage);
			return;
		}
		ApplyBarScale(increaseBar, percentage);
		if (comparisonValue <= 0f)
		{
			ApplyBarScale(barFill, 0f);
		}
		else
		{
			ApplyBarScale(barFill, comparisonPercentage);
		}
	}
}
