/*
 * Builds new characters by choosing one of the given skins uniformly at random and pairing it with
 * a fixed starting stat block. The single-skin overload wraps its argument in a one-element array,
 * so that skin is always used.
 */
using System;
using UnityEngine;

public class CharacterGenerator
{
    public static Character GenerateRandomCharacter(CharacterSkinDefinition[] availableSkins) {
        var repr = GenerateRepresentation(availableSkins);
        var stats = GenerateCharStats();
        return new Character(stats, repr);
    }

    public static Character GenerateRandomCharacter(CharacterSkinDefinition availableSkin) {
        return GenerateRandomCharacter(new CharacterSkinDefinition[] { availableSkin });
    }

    private static CharacterStats GenerateCharStats()
    {
        // Every generated character gets these same values; nothing here is randomized.
        int health = 200;
        int armor = 50;
        int stamina = 100;
        int energy = 100;
        int agility = 100;

        return new CharacterStats(health, armor, stamina, energy, agility);
    }

    private static CharacterRepresentation GenerateRepresentation(CharacterSkinDefinition[] availableSkins)
    {
        // The int overload of Random.Range excludes its upper bound, so indices run from 0 to
        // Length-1; with an empty array Range(0, 0) returns 0 and indexing throws.
        var skinDefinition = availableSkins[UnityEngine.Random.Range(0, availableSkins.Length)];
        return new CharacterRepresentation(skinDefinition);
    }
}
