/*
 * Holds per-rarity bonus mod counts that can be switched on or off. The three public setters each
 * pass one configured rarity field to SetModsForRarity. BonusModsForRarity returns the count only
 * from an entry that is currently in use.
 */
using System.Linq;
using UnityEngine;

public class BonusWeaponModifier : MonoBehaviour
{
    [SerializeField] private BonusModsForRarity[] bonusModArray;

    [SerializeField] private Rarity commonRarity;
    [SerializeField] private Rarity rareRarity;
    [SerializeField] private Rarity uncommonRarity;
    public int BonusModsForRarity(Rarity rarity)
    {
        // Only an enabled entry matching the rarity counts; when none matches, the result comes
        // from FirstOrDefault's default value.
        return bonusModArray.FirstOrDefault(t => t.InUse && t.Rarity == rarity).BonusMods;
    }

    public void SetBonusModsForCommon(bool state)
    {
        Rarity rarityToCheck = commonRarity;
        
        SetModsForRarity(state, rarityToCheck);
    }
    
    public void SetBonusModsForUncommon(bool state)
    {
        Rarity rarityToCheck = uncommonRarity;

        SetModsForRarity(state, rarityToCheck);
    }

    public void SetBonusModsForRare(bool state)
    {
        Rarity rarityToCheck = rareRarity;

        SetModsForRarity(state, rarityToCheck);
    }

    private void SetModsForRarity(bool state, Rarity rarity)
    {
        for (int i = 0; i < bonusModArray.Length; i++)
        {
            if (bonusModArray[i].Rarity == rarity)
            {
                // Every entry with this rarity is rebuilt with its Rarity and BonusMods kept and
                // InUse replaced, so duplicate entries for one rarity all toggle together.
                bonusModArray[i] = new BonusModsForRarity()
                {
                    Rarity = bonusModArray[i].Rarity,
                    InUse = state,
                    BonusMods = bonusModArray[i].BonusMods
                };
            }
        }
    }
}
