/*
 * Checks how the squad's leader is chosen and shown. Exactly one survivor carries the leader flag,
 * the badge on the character and on its portrait, and the leader boosts on its stats and in the
 * info bubble. When it dies, all of these move to the other survivor. A second test saves a path
 * level before a run and reads which leader boosts are active.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderTests : EngineTest
    {
        [Fact]
        public void OneSurvivorLeadsWithTheBadgeAndTheBoostsAndWhenItDiesBothPassToTheNext()
        {
            var squad = SquadTests.OnTheMap();
            // The squad has exactly two survivors. The leader has +50 maximum health (250 against
            // 200) and a 0.25 ranged attack bonus, which match the two boost lines in the bubble.
            var leader = squad.Single(s => s.Character.Stats.IsLeader);
            var next = squad.Single(s => s != leader);
            var portraits = Find<CharacterPanel>().SpawnedItems.Cast<CharacterPortrait>().ToArray();
            Assert.Same(leader, Find<LeaderManager>().CurrentLeader);
            Assert.Equal(squad.Select(s => s == leader), squad.Select(Badge));
            Assert.Equal(squad.Select(s => s == leader), portraits.Select(p => p.transform.Find("Leader Badge").gameObject.activeSelf));
            Assert.Equal(250, leader.Character.Stats.MaxHealth);
            Assert.Equal(250f, leader.Character.Stats.CurrentHealth);
            Assert.Equal(0.25f, leader.BuffAccounting.ReadBuffSum(BuffType.RangedAttackBoni));
            Assert.Equal(200, next.Character.Stats.MaxHealth);

            // Hovering the leader's portrait fills the info bubble, whose Leader Boosts group has
            // one text line per boost.
            WeaponTests.Hover(portraits.Single(p => p.CharacterReference == leader));
            var lines = Find<CharacterInfoBubble>().transform.Find("Character/Leader Boosts").GetComponentsInChildren<TextMeshProUGUI>();
            Assert.Equal(new[] { "<color=#FFFFFF>Tough leader:</color> +50 maximum health", "<color=#FFFFFF>Sharp leader:</color> +25% ranged damage" }, lines.Select(l => l.text));

            // A runner of a level whose one bite kills the leader.
            SquadTests.Zombie(Start.Scenes.Zombie("runner"), leader.Position + (leader.Position - next.Position).normalized * 0.3f, 2000);
            // Runs until Unity's null check reports the leader destroyed, or 5 seconds pass. The
            // other survivor then takes the flag, both badges, the 250 health and the 0.25 bonus.
            EngineLoop.RunUntil(() => leader == null, 5f);
            Assert.True(leader == null);
            Assert.Same(next, Find<LeaderManager>().CurrentLeader);
            Assert.True(next.Character.Stats.IsLeader && Badge(next));
            Assert.True(portraits.Single(p => p.CharacterReference == next).transform.Find("Leader Badge").gameObject.activeSelf);
            Assert.Equal(250, next.Character.Stats.MaxHealth);
            Assert.Equal(0.25f, next.BuffAccounting.ReadBuffSum(BuffType.RangedAttackBoni));
            Assert.Empty(EngineLoop.Errors);
        }

        private static bool Badge(CharacterBehaviour survivor)
        {
            return survivor.transform.Find("Leader Badge").gameObject.activeSelf;
        }
    
        // The survivor path unlocks the leader's further boosts one level at a time, after its
        // other unlocks: at level 6 the first two of them, not the rest.
        [Fact]
        public void ThePathsLevelUnlocksTheLeadersFurtherBoostsInTurn()
        {
            // The level is saved before NewRun, so the run reads it when it sets up the leader's
            // boosts.
            RunModsTests.SaveLevel("survivor", 6);
            RunModsTests.NewRun("Easy", "survivor");
            var boosts = Find<LeaderManager>().CurrentActivatedBuffs.Select(b => b.name);
            Assert.Equal(new[] { "Leader Health", "Leader Aim", "Leader Drops", "Leader Kill Heal" }, boosts);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
