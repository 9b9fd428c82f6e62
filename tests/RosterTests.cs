/*
 * Checks the squad roster and skin codes. The first test puts the squad on the map and matches the
 * character panel's portraits to the survivors and their skins. It then brings a strong runner
 * next to the non-leader and follows the health colors, the health bar fill, and the dead overlay,
 * tombstone and run state once a survivor dies. The second test types codes into the
 * encyclopedia's code panel, checks the skin unlock asset, and checks that the next run's first
 * survivor wears the unlocked skin. Image reads an Image field by name.
 */
using System.Linq;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RosterTests : EngineTest
    {
        [Fact]
        public void TheRunsSurvivorsComeWithTheirSkinsTheirPortraitsShowHealthAndOneKilledLeavesTheRoster()
        {
            var squad = SquadTests.OnTheMap();
            var portraits = Find<CharacterPanel>().SpawnedItems.Cast<CharacterPortrait>().ToArray();
            Assert.Equal(new[] { "survivor_a", "survivor_b" }, squad.Select(s => s.Character.Representation.SkinId).OrderBy(id => id));
            // Portraits come in squad order, which later lets portraits[dead] pick the dead
            // survivor's portrait.
            Assert.Equal(squad, portraits.Select(p => p.CharacterReference));
            Assert.Equal(squad.Select(s => s.Character.Representation.Skin.CharacterSkin), portraits.Select(p => Image(p, "characterField").sprite));

            var victim = squad.Single(s => !s.Character.Stats.IsLeader);
            var other = squad.Single(s => s != victim);
            var portrait = portraits.Single(p => p.CharacterReference == victim);
            // A survivor at full health shows a green health image.
            Assert.Equal(Color.green, Image(portrait, "HealthImageField").color);
            // A runner strong enough to take more than half the victim's health with a bite.
            SquadTests.Zombie(Scenes.Zombie("runner"), victim.Position + (victim.Position - other.Position).normalized * 0.3f, 700);
            EngineLoop.RunUntil(() => victim.Character.Stats.CurrentHealth < 200f, 3f);
            var health = victim.Character.Stats.CurrentHealth;
            // Health is out of 200, as the bar fill check shows: 80 left gives a fill of 0.4. The
            // range 1 to 99 means the bite took more than half and the victim still lives.
            Assert.InRange(health, 1f, 99f);
            Assert.Equal(Color.red, Image(portrait, "HealthImageField").color);
            // The fill is compared to 3 decimal places.
            Assert.Equal(health / 200f, victim.transform.Find("Health Bar").GetComponent<Image>().fillAmount, 3);

            // The zombie keeps at it until one of the two is dead.
            var positions = new Vector2[squad.Length];
            EngineLoop.RunUntil(() =>
            {
                for (var i = 0; i < squad.Length; i++)
                {
                    // A destroyed survivor compares equal to null under Unity's equality, so its
                    // last live position is kept for the tombstone check.
                    positions[i] = squad[i] != null ? squad[i].Position : positions[i];
                }
                return squad.Any(s => s == null);
            }, 20f);
            // Either survivor may be the one that died, not only the victim.
            var dead = System.Array.FindIndex(squad, s => s == null);
            // The manager's alive list now holds only the survivors still present.
            Assert.Equal(squad.Where(s => s != null), SurvivorManager.Instance.AliveSurvivorsInTeam);
            portrait = portraits[dead];
            Assert.True(((GameObject)Fields.Get(portrait, "DeadOverlay")).activeSelf);
            Assert.Equal(Color.gray, Image(portrait, "HealthImageField").color);
            // Exactly one character in the run state is marked dead.
            Assert.Single(RunStateFactory.Instance.Characters, c => c.Stats.IsDead);
            // The tombstone lies within half a unit of the dead survivor's last position.
            Assert.InRange(Vector2.Distance(positions[dead], GameObject.Find("Tombstone(Clone)").transform.position), 0f, 0.5f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ACodeTypedInTheCodePanelUnlocksItsSkinForTheNextRunAndAWrongOneUnlocksNothing()
        {
            Load("Main Menu");
            Scenes.Click(GameObject.Find("Encyclopedia"));
            EngineLoop.Run(1f);
            var book = Find<EncyclopediaPanel>();
            // Opens the fourth category tab; the code button is then searched for across the whole
            // book.
            Scenes.Click(book.GetComponentsInChildren<EncyclopediaCategoryTab>()[3].gameObject);
            EngineLoop.Run(1f);
            Scenes.Click(book.GetComponentInChildren<AddSkinCodeButton>().MyButton);
            EngineLoop.Run(0.5f);
            var panel = Find<CodeEntryPanel>();
            Assert.True(panel.IsExpanded);
            var input = panel.GetComponentInChildren<TMP_InputField>();
            var message = panel.transform.Find("Panel/Context").GetComponent<TextMeshProUGUI>();
            var skins = Scenes.ProjectAsset<CharacterSkinUnlockPersistency>("Skin Unlocks");

            input.text = "zombies";
            Scenes.Click(panel.transform.Find("Panel/Confirm Code").gameObject);
            Assert.Equal("WRONG CODE", message.text);
            // A wrong code shows the error text and leaves the unlocked skin list empty.
            Assert.Empty(skins.UnlockedSkinIds);

            input.text = "brains";
            Scenes.Click(panel.transform.Find("Panel/Confirm Code").gameObject);
            Assert.Equal("BRAINIAC UNLOCKED", message.text);
            Assert.Equal(new[] { "survivor_code" }, skins.UnlockedSkinIds);
            // A right code both unlocks the skin and makes it the starting skin.
            Assert.Equal("survivor_code", skins.StartSkinId);

            Scenes.Click(panel.transform.Find("Panel/Cancel Code").gameObject);
            EngineLoop.Run(0.5f);
            // The tutorial is marked skipped before the new run is started.
            GameObjectSingleton<TutorialManager>.Instance.SetTutorialAsSkipped();
            Scenes.ClickNewRun();
            Assert.Equal("survivor_code", SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Representation.SkinId);
            Assert.Empty(EngineLoop.Errors);
        }

        private static Image Image(Object owner, string field)
        {
            return (Image)Fields.Get(owner, field);
        }
    }
}
