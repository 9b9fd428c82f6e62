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
            Assert.Equal(0.05f, survivor.BuffAccounting.ReadBuffSum(BuffType.WeaponDamageFactor), 3);
            WeaponTests.Hover(portrait);
            var bubble = Find<CharacterInfoBubble>().transform.Find("Character");
            Assert.Equal("LEVEL 1 SHARPSHOOTER", bubble.Find("Class").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("1", bubble.Find("Upgrade/Cost").GetComponent<TextMeshProUGUI>().text);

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
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name.StartsWith("Level Up Label"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ExperienceFillsThePortraitsBarAndAFullBarGivesOneLevelThenOverLevelsPastTheTopRank()
        {
            WeaponTests.LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            var portrait = (CharacterPortrait)Find<CharacterPanel>().SpawnedItems[0];
            var bar = (Image)Fields.Get(portrait, "characterExpBar");

            survivor.Rank.RewardXP(15);
            EngineLoop.Run(0.5f);
            Assert.Equal(0.75f, bar.fillAmount, 3);
            survivor.Rank.RewardXP(1000);
            EngineLoop.Run(0.5f);
            Assert.Equal(1, survivor.Character.Stats.Level);
            Assert.Equal(0, survivor.Character.Stats.Experience);
            Assert.Equal(0f, bar.fillAmount, 3);

            survivor.Character.Stats.Level = CharacterRank.maxLevel;
            survivor.Rank.IncreaseLevel();
            Assert.Equal(CharacterRank.maxLevel, survivor.Character.Stats.Level);
            Assert.Equal(1, survivor.Character.Stats.OverLevel);
            Assert.Equal("+1", WeaponTests.Text(portrait, "characterOverLevelText"));
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
