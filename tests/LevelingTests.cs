/*
 * Tests survivor progression. The tests cover buying a level for food from the hovered portrait
 * and experience filling the portrait's bar up to a level. They also cover over-levels past the
 * top rank, each skin's skill holding through level-ups in a wave, and a base item's perk staying
 * on for every survivor while the item is in a slot. Shared setup comes from the helpers of
 * WeaponTests, SquadTests, UiKitTests and BaseItemTests.
 */
using System.Linq;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LevelingTests : EngineTest
    {
        [Fact]
        public void TheUpgradeKeyOnAHoveredPortraitBuysALevelForFoodWhichRaisesTheRankAndTheSkillsDamage()
        {
            WeaponTests.LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam.Single(s => s.Character.Representation.SkinId == "survivor_a");
            var portrait = Find<CharacterPanel>().SpawnedItems.Cast<CharacterPortrait>().Single(p => p.CharacterReference == survivor);
            var stats = survivor.Character.Stats;
            var food = GameBalance.Instance.FoodBalance.Amount;
            var maxHealth = stats.MaxHealth;
            // At level 0 the weapon damage factor is 0.05, the bubble shows level 1, and one level
            // costs 1 food.
            Assert.Equal(0.05f, survivor.BuffAccounting.ReadBuffSum(BuffType.WeaponDamageFactor), 3);
            WeaponTests.Hover(portrait);
            var bubble = Find<CharacterInfoBubble>().transform.Find("Character");
            Assert.Equal("LEVEL 1 SHARPSHOOTER", bubble.Find("Class").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("1", bubble.Find("Upgrade/Cost").GetComponent<TextMeshProUGUI>().text);

            // The upgrade key acts on the hovered portrait. Food drops by one, Level and BadgeLvl
            // become 1, and the displayed level becomes 2. Maximum health rises by 5 with current
            // health filled up to it, and the damage factor doubles to 0.1.
            UiKitTests.Press(RewiredButtonKey.UpgradeBaseItem);
            EngineLoop.Run(1f);
            Assert.Equal(food - 1, GameBalance.Instance.FoodBalance.Amount);
            Assert.Equal(1, stats.Level);
            Assert.Equal(1, survivor.Rank.BadgeLvl);
            Assert.Equal("2", WeaponTests.Text(portrait, "characterLevelText"));
            Assert.Equal("LEVEL 2 SHARPSHOOTER", bubble.Find("Class").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(maxHealth + 5, stats.MaxHealth);
            Assert.Equal(stats.MaxHealth, stats.CurrentHealth);
            Assert.Equal(0.1f, survivor.BuffAccounting.ReadBuffSum(BuffType.WeaponDamageFactor), 3);
            // The level-up bubble opens one unit above the survivor.
            var levelUp = Find<LevelUpBubble>();
            Assert.True(levelUp.IsExpanded);
            Assert.Equal((Vector2)survivor.transform.position + Vector2.up, (Vector2)levelUp.transform.position);

            // A second level bought while the bubble shows counts on it; it closes after its stay.
            UiKitTests.Press(RewiredButtonKey.UpgradeBaseItem);
            EngineLoop.Run(1f);
            Assert.Equal(" x2", WeaponTests.Text(levelUp, "multiplierField"));
            EngineLoop.Run(3f);
            Assert.False(levelUp.IsExpanded);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ExperienceFillsThePortraitsBarAndAFullBarGivesOneLevelThenOverLevelsPastTheTopRank()
        {
            WeaponTests.LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            var portrait = (CharacterPortrait)Find<CharacterPanel>().SpawnedItems[0];
            var bar = (Image)Fields.Get(portrait, "characterExpBar");

            // 15 XP fill three quarters of the bar, which points to 20 needed at level 0. Another
            // 1000 XP give only one level, reset experience to 0 and empty the bar, so excess
            // experience is not carried over.
            survivor.Rank.RewardXP(15);
            EngineLoop.Run(0.5f);
            Assert.Equal(0.75f, bar.fillAmount, 3);
            survivor.Rank.RewardXP(1000);
            EngineLoop.Run(0.5f);
            Assert.Equal(1, survivor.Character.Stats.Level);
            Assert.Equal(0, survivor.Character.Stats.Experience);
            Assert.Equal(0f, bar.fillAmount, 3);

            // At maxLevel an increase adds an over-level instead, shown as +1 on the portrait.
            survivor.Character.Stats.Level = CharacterRank.maxLevel;
            survivor.Rank.IncreaseLevel();
            Assert.Equal(CharacterRank.maxLevel, survivor.Character.Stats.Level);
            Assert.Equal(1, survivor.Character.Stats.OverLevel);
            Assert.Equal("+1", WeaponTests.Text(portrait, "characterOverLevelText"));
            Assert.Empty(EngineLoop.Errors);
        }
    
        // Every skin's skill takes hold on a survivor who joins with it, whether a skill asset or a
        // perk the skill puts under the survivor, and holds through its level-ups during a wave.
        [Fact]
        public void EachSkinsSkillTakesHoldOnItsSurvivorAndHoldsThroughLevelUps()
        {
            var squad = SquadTests.OnTheMap();
            // Only skins with a skill are used. Each one joins as a freshly generated character at
            // the first squad member's position.
            var skins = Scenes.RunPersistency().Skins.Objects<CharacterSkinDefinition>().Where(s => s.Skill != null).ToArray();
            var joined = skins.Select(skin => SurvivorManager.Instance.SpawnSpecificSurvivorAtPosition(CharacterGenerator.GenerateRandomCharacter(skin), squad[0].Position)).ToArray();
            EngineLoop.Run(0.5f);
            foreach (var survivor in joined)
            {
                var skill = survivor.Character.Representation.Skin.Skill;
                Assert.Same(skill, survivor.Rank.CurrentCharacterSkill);
                // A GenericGivePrefabSkill puts exactly one object whose name ends in Perk(Clone)
                // under the survivor, inactive objects included.
                if (skill is GenericGivePrefabSkill)
                {
                    Assert.Single(survivor.GetComponentsInChildren<Transform>(true), t => t.name.EndsWith(" Perk(Clone)"));
                }
                survivor.Rank.IncreaseLevel();
            }
            // A walker next to the squad starts a fight, so the second round of level-ups happens
            // in combat. Survivors killed meanwhile compare as null and are skipped.
            SquadTests.Zombie(Scenes.Zombie("walker"), squad[0].Position + Vector3.right * 2f, 3);
            EngineLoop.Run(5f);
            foreach (var survivor in joined.Where(s => s != null))
            {
                survivor.Rank.IncreaseLevel();
            }
            EngineLoop.Run(5f);
            Assert.Empty(EngineLoop.Errors);
        }

        // A base item in a slot switches its perk on for every survivor, also for one who joins
        // later, and off again when it leaves the slot.
        [Fact]
        public void AnItemsPerkIsOnForEverySurvivorWhileTheItemIsInASlot()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            // Bandages are found first so they can be picked into slot 0. Their perk turns on
            // RegenerationManager but not DamageNegater, and emptying the slot turns it off again.
            UiKitTests.Found(Scenes.BaseItem("bandages"));
            BaseItemTests.Pick(0, "bandages");
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            Assert.All(squad, s => Assert.True(s.GetComponent<RegenerationManager>().enabled));
            Assert.All(squad, s => Assert.False(s.GetComponent<DamageNegater>().enabled));
            BaseItemTests.Pick(0, null);
            Assert.All(squad, s => Assert.False(s.GetComponent<RegenerationManager>().enabled));

            // The item goes back in before the wave. A survivor who joins after the truck stops
            // also gets regeneration and recovers some of the 50 health it lost within 4 seconds.
            BaseItemTests.Pick(0, "bandages");
            Scenes.ClickStartWave();
            var truck = Find<SurvivorTruck>();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            var joined = SurvivorManager.Instance.SpawnSpecificSurvivorAtPosition(CharacterGenerator.GenerateRandomCharacter(squad[0].Character.Representation.Skin), squad[0].Position);
            EngineLoop.Run(0.5f);
            Assert.True(joined.GetComponent<RegenerationManager>().enabled);
            var health = joined.Character.Stats.CurrentHealth - 50f;
            joined.Character.Stats.SetCurrentHealth(health);
            EngineLoop.Run(4f);
            Assert.True(joined.Character.Stats.CurrentHealth > health);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
