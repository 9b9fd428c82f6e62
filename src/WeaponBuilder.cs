/*
 * Turns a weapon type into a WeaponInstance in two stages. CreateRandomWeaponBuildInformation
 * rolls a list of mod specs, each a factory plus rolled inputs. BuildWeapon then turns those specs
 * into mod instances. All methods are static, and random picks draw from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds a weapon instance given a certain weapon build information.
/// This stateless class highly relies on the specification of mods and chances.
/// </summary>
public class WeaponBuilder
{
	public static WeaponInstance BuildRandomWeaponForType(WeaponTypeSpecification type)
	{
		var buildInformation = CreateRandomWeaponBuildInformation(type);
		return BuildWeapon(buildInformation);
	}

	public static WeaponBuildInformation CreateRandomWeaponBuildInformation(WeaponTypeSpecification type)
	{
		var buildInformation = new WeaponBuildInformation
		{
			WeaponType = type
		};

		// Types with zero modifiers skip rolling entirely, so they get no forced or bonus mods and
		// ModSpecifications keeps its default.
		if (type.NumOfModifiers != 0)
		{
			buildInformation.ModSpecifications = RollModifiers(type);
		}

		return buildInformation;
	}

	public static WeaponModSpec[] RollModifiers(WeaponTypeSpecification type)
	{
		List<WeaponModSpec> modSpecifications = new List<WeaponModSpec>();
		List<AbstractWeaponModFactory> remainingModifiers =
				new List<AbstractWeaponModFactory>(type.AllAvailableModifiers.Select(t => t.modFactory));
		
		// Forced mods come first, do not count toward NumOfModifiers and are never flagged as
		// bonus; they also stay in the random pool.
		foreach (AbstractWeaponModFactory factory in new List<AbstractWeaponModFactory>(type.ForcedModifiers.Select(t => t.modFactory))) {
			modSpecifications.Add(new WeaponModSpec {ModFactory = factory, ModInputs = factory.RollParameters()});
		}

		var bonusMods = 0;
		var bonusModInstance = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BonusWeaponModifier>();
		if (bonusModInstance != null)
		{
			bonusMods = bonusModInstance.BonusModsForRarity(type.Rarity);
		}

		// With NumOfModifiers 2 and 1 bonus, the loop runs indices 0 to 2 and only index 2 is a
		// bonus mod; it stops early once the pool is empty.
		for (int modIndex = 0; modIndex < type.NumOfModifiers + bonusMods; modIndex++)
		{
			if (remainingModifiers.Count == 0)
			{
				break;
			}

			var modFactory = remainingModifiers[UnityEngine.Random.Range(0, remainingModifiers.Count)];
			var modInputs = modFactory.RollParameters();

			// Single-use factories leave the pool after one pick, so the random rolls give each of
			// them at most once, while reusable ones may repeat.
			if (!modFactory.CanBeUsedMultipleTimes())
			{
				remainingModifiers.Remove(modFactory);
			}

			var weaponModSpec = new WeaponModSpec{ModFactory = modFactory, ModInputs = modInputs};
			weaponModSpec.IsBonusMod = (modIndex >= type.NumOfModifiers);
			modSpecifications.Add(weaponModSpec);
		}

		return modSpecifications.ToArray();
	}

	public static WeaponModSpec RollSingleNewMod(List<AbstractWeaponModFactory> remainingModifiers)
	{
		// The list must be non-empty, and the picked factory stays in it, so callers handle
		// repeats.
		var modFactory = remainingModifiers[UnityEngine.Random.Range(0, remainingModifiers.Count)];
		var modInputs = modFactory.RollParameters();
		return new WeaponModSpec{ModFactory = modFactory, ModInputs = modInputs, IsBonusMod = true};
	}

	public static WeaponInstance BuildWeapon(WeaponBuildInformation buildInformation)
	{
		WeaponTypeSpecification typeSpecs = buildInformation.WeaponType;
		IWeaponMod[] mods = new IWeaponMod[0];

		if (buildInformation.ModSpecifications != null)
		{
			// Specs without a factory are skipped; null ModSpecifications yields an empty mod
			// array.
			mods = buildInformation.ModSpecifications
				.Where(i => i.ModFactory != null)
				.Select(i => i.ModFactory.CreateInstance(i.ModInputs))
				.ToArray();
		}

		return new WeaponInstance
		{
			WeaponType = typeSpecs,
			Mods = mods,
			Level = buildInformation.Level
		};
	}
}
