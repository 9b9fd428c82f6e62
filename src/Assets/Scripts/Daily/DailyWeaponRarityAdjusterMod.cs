/*
 * After each won wave, moves every equipped and assigned weapon one step up or down the configured
 * rarity order. It swaps in the weapon type with the same WeaponInformation at the new rarity,
 * adds or removes one mod, and then re-assigns the weapon to its survivor. Weapons are left alone
 * if their rarity is not in validRarities, if they already sit at the end of the order, or if no
 * matching type exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class DailyWeaponRarityAdjusterMod : AbstractDailyGameModifier
    {
        private RAGameManager gameManager;

        [SerializeField] 
        private bool shouldIncrease;

        [SerializeField] 
        private Inventory weaponInventory;
        [SerializeField] 
        private WeaponTypeList weaponLookup;
        [SerializeField] 
        private Rarity[] validRarities;
        
        public override void ActivateModifier()
        {
            this.gameManager = RAGameManager.FindInstance();
            this.gameManager.WaveWon += OnWaveWon;
        }

        public override void DisableModifier()
        {
            if (this.gameManager != null)
                this.gameManager.WaveWon -= OnWaveWon;
        }

        private void OnWaveWon(int wave)
        {
            var weaponsInUse = this.weaponInventory.EquipablesInInventory
                .Select(t => t as InventoryWeapon).Where(t => t != null && t.IsEquipped && t.CharacterAssignedTo != null).ToArray();

            for (var i = 0; i < weaponsInUse.Length; i++)
            {
                var weapon = weaponsInUse[i];
                var information = weapon.BuildInformation;
                var weaponType = information.WeaponType;
                
                var rarity = weaponType.Rarity;
                if (!this.validRarities.Contains(rarity)) continue;
                
                int currentRarityIndex = Array.IndexOf(this.validRarities, rarity);
                int newRarityIndex = this.shouldIncrease ? currentRarityIndex + 1 : currentRarityIndex - 1;
                // Example: with three valid rarities and a weapon at index 2, increasing gives 3,
                // which is clamped to 2, so the weapon is skipped. Decreasing from index 2 gives
                // 1.
                newRarityIndex = Mathf.Clamp(newRarityIndex, 0, this.validRarities.Length - 1);
                
                if (currentRarityIndex == newRarityIndex) continue;
                var newRarity = this.validRarities[newRarityIndex];

                var newWeapon = this.weaponLookup.Objects<WeaponTypeSpecification>().FirstOrDefault(t =>
                    t.Rarity == newRarity && t.WeaponInformation == weaponType.WeaponInformation);
                if (newWeapon == null) continue;
                
                // The type is changed here, before the mod checks, so a later continue keeps the
                // new type but skips the mod change and the re-assignment.
                information.WeaponType = newWeapon;
                
                var modList = information.ModSpecifications.ToList();
                if (shouldIncrease)
                {
                    var currentEffects = modList.Select(t => t.ModFactory).Where(t => t.IsEffectMod);
                    // The candidates are the new type's available modifier factories minus the
                    // effect mods already on the weapon. Mods that are not effect mods are not
                    // excluded.
                    var notAvailable =
                        newWeapon.AllAvailableModifiers.Select(t => t.modFactory).Except(currentEffects).ToList();
                    
                    if (notAvailable.Count == 0) continue;

                    var modSpec = WeaponBuilder.RollSingleNewMod(notAvailable);
                    modList.Add(modSpec);
                }
                else
                {
                    // Forced modifiers of the current type are never removed; any other mod may
                    // be.
                    var movesToExpendable = modList.Where(t =>
                        weapon.BuildInformation.WeaponType.ForcedModifiers.All(forced => forced.modFactory != t.ModFactory))
                        .ToArray();

                    var n = movesToExpendable.Length;
                    if (n == 0) continue;

                    // Uses UnityEngine.Random rather than a seeded generator, so the removed mod
                    // is not tied to the run seed.
                    var chosen = movesToExpendable[UnityEngine.Random.Range(0, n)];
                    modList.Remove(chosen);
                }
                
                // apply mod
                information.ModSpecifications = modList.ToArray();

                var survivor = weapon.CharacterAssignedTo;
                // Detaching the weapon and assigning it back to the same survivor re-equips it
                // with its changed build.
                weapon.Detach();
                weapon.Assign(survivor);
            }

            FindObjectOfType<CharacterPanel>().UpdateSurvivors();
        }
    }
}
