/*
 * Spends food and parts to raise a selected survivor's level and plays an animated transfer of the
 * spent resources to that survivor. The balance and level change at once when TryUpgrade succeeds.
 * The level-up effect, info bubble refresh and portrait badge follow when the first transferred
 * token arrives. transferRoutines counts running transfers, so the upgrader stays active until
 * they end even if the selection is cleared in the meantime.
 */
using System.Collections;
using UnityEngine;

public class SurvivorUpgrader : AbstractUpgrader
{
	private GameBalance.GameEconomyAmount flatUpgradeCost = new GameBalance.GameEconomyAmount
	{
		Food = 1L
	};

	private GameBalance.GameEconomyAmount perUpgradeCost;
	private CharacterPortrait portrait;
	private CharacterBehaviour character;
	private PopupCharacterDisplay characterBubble;
	private TeacherBubble teacherBubble;
	private int transferRoutines;

	private const string upgradeButtonString = "interface/upgrade_button";

	public GameBalance.GameEconomyAmount FlatUpgradeCost
	{
		get
		{
			return flatUpgradeCost;
		}
		set
		{
			flatUpgradeCost = value;
		}
	}

	public GameBalance.GameEconomyAmount PerUpgradeCost
	{
		get
		{
			return perUpgradeCost;
		}
		set
		{
			perUpgradeCost = value;
		}
	}

	protected override bool hasItemSelected
	{
		get
		{
			return character != null;
		}
	}

	protected override bool allowedToUpgrade
	{
		get
		{
			if (character == null)
			{
				return false;
			}
			if (!CharacterRank.CanCharacterBeUpgraded(character))
			{
				return false;
			}
			// Upgrading is also blocked while the teacher bubble is expanded.
			if (teacherBubble.IsExpanded)
			{
				return false;
			}
			return true;
		}
	}

	private void Awake()
	{
		GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorUpgrader>();
		teacherBubble = FindObjectOfType<TeacherBubble>();
	}

	protected override void Start()
	{
		base.Start();
		characterBubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterInfoBubble>().GetComponent<PopupCharacterDisplay>();
		ClearItem();
	}

	public void SetItem(CharacterPortrait _portrait, CharacterBehaviour _char)
	{
		character = _char;
		portrait = _portrait;
		gameObject.SetActive(true);
	}

	public void ClearSpecificItem(CharacterBehaviour _char)
	{
		if (_char == null || character == null || _char != character)
		{
			return;
		}
		ClearItem();
	}

	public void ClearItem()
	{
		character = null;
		portrait = null;
		// While a transfer is running the object stays active; FinishTransferal clears it once the
		// last transfer ends and nothing is selected.
		if (transferRoutines <= 0)
		{
			gameObject.SetActive(false);
		}
	}

	public GameBalance.GameEconomyAmount GetUpgradeCostForCharacter(Character character)
	{
		// The cost is the flat amount plus the per-upgrade amount times level plus overlevel: flat
		// food 1, per-upgrade food 2 and level 3 give 1 + 2 * 3 = 7 food.
		return new GameBalance.GameEconomyAmount
		{
			Food = flatUpgradeCost.Food + perUpgradeCost.Food * (character.Stats.Level + character.Stats.OverLevel),
			Parts = flatUpgradeCost.Parts + perUpgradeCost.Parts * (character.Stats.Level + character.Stats.OverLevel)
		};
	}

	public override void TryUpgrade()
	{
		var cachedCharacter = character;
		var popup = Popup.Instance;
		if (popup.IsExpanded)
		{
			return;
		}
		var balance = GameBalance.Instance;
		var upgradeCostForCharacter = GetUpgradeCostForCharacter(cachedCharacter.Character);
		// A cost of zero counts as affordable whatever the balance.
		var hasEnoughFood = balance.FoodBalance.Amount >= upgradeCostForCharacter.Food || upgradeCostForCharacter.Food == 0L;
		var hasEnoughParts = balance.PartsBalance.Amount >= upgradeCostForCharacter.Parts || upgradeCostForCharacter.Parts == 0L;
		if (hasEnoughFood && hasEnoughParts)
		{
			balance.FoodBalance.AddAmount(-upgradeCostForCharacter.Food);
			balance.PartsBalance.AddAmount(-upgradeCostForCharacter.Parts);
			var rank = cachedCharacter.GetComponentInChildren<CharacterRank>();
			rank.IncreaseLevelWithoutEffect();
			// Character and portrait are captured, so the callback updates the survivor upgraded
			// here even if the selection changes while tokens are in flight.
			var cachedPortrait = portrait;
			System.Action callback = delegate
			{
				rank.levelUpEffect();
				characterBubble.Refresh();
				if (cachedPortrait != null)
				{
					cachedPortrait.SetBadgeFromLevel(cachedCharacter.Character.Stats.Level);
				}
			};
			// Incremented before the coroutine starts; each exit path of TransferRoutine
			// decrements it through FinishTransferal.
			transferRoutines++;
			StartCoroutine(TransferRoutine(cachedCharacter, upgradeCostForCharacter, callback));
			return;
		}
		// When both resources are short, the parts message is shown.
		string messageKey = (!hasEnoughParts) ? "interface/insufficient_scrap" : "interface/insufficient_food";
		popup.SetText(messageKey, "", "", Popup.defaultCloseMessage);
		popup.ShowPrompt();
	}

	private IEnumerator TransferRoutine(CharacterBehaviour c, GameBalance.GameEconomyAmount cost, System.Action callback)
	{
		// At most 30 tokens of each kind are animated, whatever the real cost, and tokens are
		// spaced 0.5 seconds divided by their sum apart: food 10 and parts 40 give 10 + 30 = 40
		// tokens, 0.0125 seconds apart.
		var foodCost = Mathf.Clamp(cost.Food, 0f, 30f);
		var partsCost = Mathf.Clamp(cost.Parts, 0f, 30f);
		var sum = foodCost + partsCost;
		if (sum == 0f)
		{
			FinishTransferal();
			yield break;
		}
		float delayTime = 0.5f / sum;
		var feedingWaitDelay = new WaitForSeconds(delayTime);
		for (int i = 0; i < foodCost; i++)
		{
			GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.TransferOneFoodToSurvivor(c.transform, delegate
			{
				// The callback is cleared after its first call, so the level-up effect runs once,
				// when the first token arrives.
				if (callback != null)
				{
					callback();
					callback = null;
				}
			});
			yield return feedingWaitDelay;
		}
		if (partsCost > 0f)
		{
			// The parts sound lasts as long as the parts tokens take, for example 30 * 0.0125 =
			// 0.375 seconds.
			GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.PlayPartsSound(partsCost * delayTime);
		}
		for (int j = 0; j < partsCost; j++)
		{
			GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.TransferOnePartToSurvivor(c.transform, delegate
			{
				if (callback != null)
				{
					callback();
					callback = null;
				}
			});
			yield return feedingWaitDelay;
		}
		FinishTransferal();
	}

	private void FinishTransferal()
	{
		transferRoutines--;
		if (transferRoutines <= 0 && character == null && portrait == null)
		{
			ClearItem();
		}
	}
}
