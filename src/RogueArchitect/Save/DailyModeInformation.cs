/*
 * Serializable description of one daily run: its seed, difficulty, start time, starting loadout,
 * active modifiers, and the counters that generation modifiers add to. The timing properties
 * derive the run window from the started string.
 */
using System;
using UnityEngine;

namespace RogueArchitect.Save
{
    [Serializable]
    public class DailyModeInformation
    {
        public RandomNumberGeneration.Random modSeedGenerator;
        public int _internalGenerationMoreMods;
        public int _internalGenerationMorePowers;
        public int _internalGenerationMoreItems;
        public int _internalGenerationMoreSurvivors;

        public BaseItemDefinition[] Items;
        public AbstractCharacterBoostEffect[] LeaderBuffs;
        public SpecialPowerDefinition[] Powers;
        public IDailyModifier[] DailyModifiers;
        public Difficulty difficulty;
        public int seed;
        public string started;
        public CharacterSkinDefinition[] StartSkins;
        public int version;

        public bool Valid => !started.Equals(String.Empty);

        public DateTime StartTime => DateTime.Parse(started).ToUniversalTime();
        public DateTime EndTime => StartTime.AddDays(1);
        /// <summary>
        /// Example: a start of midnight UTC ends at the next midnight and must be completed by
        /// 02:00 UTC.
        /// </summary>
        public DateTime CompletionDeadline => EndTime.AddHours(2); // give some time for game end

        public override string ToString() 
        {
            return seed + " " + started + " " + version;
        }

        public static string GenerateFullDateString(DateTime d) 
        {
            // The "s" pattern gives a sortable date and time with no fraction and no zone, so zero
            // milliseconds and a Z are appended.
            return d.ToString("s") + ".000Z";
        }

        public static DailyVerificationMethod VerificationMethod => DailyVerificationMethod.LeaderboardCheck;
    }
}
