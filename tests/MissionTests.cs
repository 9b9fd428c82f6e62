/*
 * Drives the base's mission choice through the loaded scene: press the start button, wait for the
 * missions panel to deal cards, check what the cards show, then click one and check the game state
 * that follows. OpenMissionCards is shared with other test classes, and every helper here reads
 * private fields by name through Start.Fields.Get. Renaming such a field in the game therefore
 * fails these tests at run time rather than at compile time. The map-piece count and the
 * event-choice flag decide whether map missions or event missions are dealt, and the tests set
 * both directly before opening the cards.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MissionTests : EngineTest
    {
        [Fact]
        public void TheStartButtonDealsMissionCardsAndTheClickedCardIsTheMissionPlayed()
        {
            Load("Game");
            // The manager is fetched once and kept, so later asserts read the same instance that
            // the clicks below change.
            var game = RAGameManager.FindInstance();
            var cards = OpenMissionCards();
            Assert.Equal(3, cards.Length);
            // The third card is the one whose title field reads "EXPEDITION".
            var card = cards[2];
            var mission = (MapMission)card.Mission;
            Assert.Equal("EXPEDITION", Field<TextMeshProUGUI>(card, "missionTitleField").text);
            // Each bar shows its setting as a number of filled dots; a size of 3 must leave
            // exactly 3 DotFills images enabled.
            Assert.Equal((int)mission.MapSettings.size, Dots(card, "sizeBar"));
            Assert.Equal((int)mission.MapSettings.threatLevel, Dots(card, "difficultyBar"));
            // OpenMissionCards waits an extra second, so the card has finished fading in to full
            // alpha.
            Assert.Equal(1f, card.GetComponent<CanvasGroup>().alpha);
            // Across waves 0 to 4 the offered map missions must carry more than one distinct
            // lootNiveu value, so the loot level varies from mission to mission.
            Assert.True(Enumerable.Range(0, 5).SelectMany(w => game.MissionManager.AvailableMissionsForWave(w)).OfType<MapMission>().Select(m => m.MapSettings.lootNiveu).Distinct().Count() > 1);

            Start.Scenes.Click(card.MyButton);
            // Waits up to 30 seconds of engine time for the wave to start after the click.
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            // Same, not Equal: the exact mission object on the clicked card must become the
            // selected mission.
            Assert.Same(mission, game.MissionManager.SelectedMission);
            // The generator's private gridSize must match the mission's size vector. global::
            // forces the top-level TileMapGenerator type over any type of that name inside the
            // Game namespaces.
            Assert.Equal((Vector2)mission.MapSettings.sizeVector, Start.Fields.Get(Find<global::TileMapGenerator>(), "gridSize"));
            Assert.False(Find<MissionsPanel>().gameObject.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheBackButtonPutsTheCardsAwayAndTheStartButtonBack()
        {
            Load("Game");
            OpenMissionCards();

            // Cancelling from the open panel must undo everything the start button did.
            Start.Scenes.Click(Find<MissionsPanel>().CancelButton);
            // One second lets the panel finish closing before the state is read.
            EngineLoop.Run(1f);
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
            Assert.False(Find<MissionsPanel>().gameObject.activeSelf);
            Assert.True(Find<StartButton>().GetActiveButton().isActiveAndEnabled);
            // Backing out must leave no mission selected, so a later start begins from a clean
            // choice.
            Assert.Null(RAGameManager.FindInstance().MissionManager.SelectedMission);
        }

        [Fact]
        public void AMapPieceTurnsTheNextChoiceIntoEventMissionsAndRestingHealsTheSquadInTheBase()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            // What looting a map piece does: one more piece and an event choice.
            Pieces(game).AddPiece();
            // Sets the flag directly instead of looting a piece on the map.
            RunStateFactory.Instance.HasEventChoice = true;
            var survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
            // Taken with ToArray so the maximum values before resting survive the heal that
            // changes them in place.
            var maxHealth = survivors.Select(s => s.Character.Stats.MaxHealth).ToArray();

            var cards = OpenMissionCards();
            // One piece plus the event flag deals "chill" and "rest". Sorting the ids makes the
            // check independent of the dealing order.
            Assert.Equal(new[] { "chill", "rest" }, cards.Select(c => c.Mission.MissionId).OrderBy(id => id));
            var rest = cards.First(c => c.Mission.MissionId == "rest");
            // The card shows its description upper-cased, so the expected text is upper-cased the
            // same way.
            Assert.Equal("The squad rests in the base: everyone heals and grows tougher".ToUpper(), Field<TextMeshProUGUI>(rest, "descriptionField").text);
            // Event cards hide the stats block that map cards use for size and difficulty.
            Assert.False(Field<GameObject>(rest, "statsObject").activeSelf);

            Start.Scenes.Click(rest.MyButton);
            // Resting starts no wave, so the test waits for the return to the Base GUI state
            // instead.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState == GUIState.Base, 20f);
            // Every team survivor gains exactly 5 maximum health; for example, 100 becomes 105.
            Assert.Equal(maxHealth.Select(h => h + 5), survivors.Select(s => s.Character.Stats.MaxHealth));
            // The choice is used up, no wave was counted, the truck never left, and the next offer
            // is map missions only.
            Assert.False(RunStateFactory.Instance.HasEventChoice);
            Assert.Equal(0, game.WaveInfo.WaveNumber);
            Assert.True(Find<SurvivorTruck>().IsInBase);
            Assert.All(game.GetAvailableMissions(), m => Assert.IsType<MapMission>(m));
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Parameters are the piece count, wave number, threat level and the expected ids. With 1
        /// piece, wave 1 gives only "rest", while wave 0 adds "chill". With 2 pieces, threat 1 adds
        /// "clean_up" to training and crafting. With 0 pieces the upgrade events are dealt.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 0, new[] { "rest" })]
        [InlineData(1, 0, 0, new[] { "chill", "rest" })]
        [InlineData(2, 1, 0, new[] { "training", "weapon_crafting" })]
        [InlineData(2, 1, 1, new[] { "clean_up", "training", "weapon_crafting" })]
        [InlineData(0, 1, 0, new[] { "all_level_up", "item_upgrade", "weapon_upgrade" })]
        public void EventMissionsComeFromThePiecesTierAndOnlyWhenTheirRulesAllowThem(int pieces, int wave, int threat, string[] offered)
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            // Sets the count outright, unlike AddPiece, so each case starts from an exact tier.
            Pieces(game).CurrentPieces = pieces;
            RunStateFactory.Instance.HasEventChoice = true;
            game.WaveInfo.WaveNumber = wave;
            GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel = threat;

            // Reads the offer directly, without opening the panel, and compares sorted ids.
            Assert.Equal(offered, game.GetAvailableMissions().Select(m => m.MissionId).OrderBy(id => id));
        }

        [Fact]
        public void AnExpeditionsGameEventRunsFromTheWaveStartUntilTheWaveIsWon()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            // The event table lives in a private field of the first default mission generator.
            var events = (GameEventProgression)Start.Fields.Get(game.MissionManager.DefaultMissionGenerators[0], "gameEventProgression");
            // The first argument is the only difference between the two calls. Raising it from 0
            // to 0.6 drops "airstrike_1" and appends "airstrike_2" at the end.
            Assert.Equal(new[] { "base_attack", "airstrike_1", "boss", "garage", "hardware_store", "special_building", "quiet_day" }, events.AvailableEvents(0f, 3, 3).Select(e => e.ID));
            Assert.Equal(new[] { "base_attack", "boss", "garage", "hardware_store", "special_building", "quiet_day", "airstrike_2" }, events.AvailableEvents(0.6f, 3, 3).Select(e => e.ID));
            // The attack targets are captured before the wave, while they are still inactive.
            var targets = Find<BaseAttackUnitSpecifier>().Attackables;
            var card = OpenMissionCards()[0];
            ((MapMission)card.Mission).PickedModifierEvent = events.AvailableEvents(0f, 3, 3)[0];

            Start.Scenes.Click(card.MyButton);
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            // With "base_attack" picked as the card's modifier event, both targets are switched on
            // once the wave runs.
            Assert.Equal(2, targets.Length);
            Assert.All(targets, t => Assert.True(t.gameObject.activeSelf));

            // Returning by truck wins the wave, which switches the targets off again and leaves no
            // event running.
            WaveTests.ReturnByTruck();
            Assert.All(targets, t => Assert.False(t.gameObject.activeSelf));
            Assert.Empty(GameObjectSingleton<GameEventManager>.Instance.RunningEvents);
        }

        // Presses the base's start button and waits for the dealt cards.
        internal static MissionCard[] OpenMissionCards()
        {
            // The active start button is looked up on each call, so this works whichever variant
            // the base shows.
            Start.Scenes.Click(Find<StartButton>().GetActiveButton());
            var panel = Find<MissionsPanel>();
            // Waits up to 5 seconds for the panel to accept input, then one more second for the
            // cards to settle.
            EngineLoop.RunUntil(() => panel.GetComponent<CanvasGroup>().interactable, 5f);
            EngineLoop.Run(1f);
            // Cast throws if the panel has spawned anything other than mission cards.
            return panel.SpawnedItems.Cast<MissionCard>().ToArray();
        }

        private static MapPieceManager Pieces(RAGameManager game)
        {
            // The piece manager is only reachable through the mission manager's private field.
            return (MapPieceManager)Start.Fields.Get(game.MissionManager, "mapPieceManager");
        }

        private static T Field<T>(object target, string field)
        {
            // The cast throws InvalidCastException when the field holds a different type, which
            // fails the test at that point.
            return (T)Start.Fields.Get(target, field);
        }

        private static int Dots(MissionCard card, string bar)
        {
            // Reads the bar object from the card, then its DotFills images, and counts the enabled
            // ones: 3 enabled out of 5 returns 3.
            return Field<Image[]>(Start.Fields.Get(card, bar), "DotFills").Count(d => d.enabled);
        }
    }
}
