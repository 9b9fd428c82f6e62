/*
 * Restricts survivors to one randomly chosen skin by pointing every configured whitelist filter at
 * it. The pick runs both at daily generation and at activation. Each run creates a new generator
 * from GeneratedModSeed, so with the same seed and list both calls choose the same skin.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using MapObjectCreation;

public class OnlyOneSurvivorType : AbstractDailyGameModifier , IDailyGenerationModifier
{
    [SerializeField] private WhiteListFilter[] whitelists;
    [SerializeField] private CharacterSkinDefinition[] blacklistSurvivor;
    [SerializeField] private AbstractScriptableObjectList survivorList;

    public override void ActivateModifier()
    {
        SetupWhitelists();
    }

    public override void DisableModifier()
    {
        // Disable only deactivates the filters; each whitelist still holds the last chosen skin.
        foreach (var whitelist in whitelists)
        {
            whitelist.active = false;
        }
    }

    public void InstantModifyDaily(DailyModeInformation d)
    {
        SetupWhitelists();
    }

    private void SetupWhitelists()
    {
        var random = new RandomNumberGeneration.Random(GeneratedModSeed);
        
        // Sorting by a random key shuffles the skins that remain after the blacklist is removed.
        // FirstOrDefault yields null when none remain, and that null then becomes the only
        // whitelist entry.
        var skin = survivorList.Objects<CharacterSkinDefinition>().Except(blacklistSurvivor)
            .OrderBy(t => random.Next(0,1f)).FirstOrDefault();
            
        foreach (var whitelist in whitelists)
        {
            whitelist.whitelist = new ScriptableObject[] {skin};
            whitelist.active = true;
        }
    }
}
