using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialHintTests : EngineTest
    {
        // A hint's page is read by doing what it tells: looting a house hides the looting hint and
        // brings up the fighting one, which a zombie's first hit hides; read pages stay read.
        [Fact]
        public void LootingAHouseAndHittingAZombieReadTheirHintsInTurn()
        {
            LootingTests.OnTheMap();
            var truck = Find<SurvivorTruck>().transform.position;
            var house = Object.FindObjectsOfType<RemoveTutorialOnLooted>().Select(h => h.GetComponentInParent<LootableHouse>())
                .OrderBy(h => Vector2.Distance(h.Position, truck)).First();
            // No zombie is met on the way, so the hints come in their order.
            foreach (var spawner in Object.FindObjectsOfType<ProgressBasedZombieSpawner>())
            {
                spawner.enabled = false;
            }
            foreach (var walker in Object.FindObjectsOfType<StupidEnemy>())
            {
                walker.gameObject.SetActive(false);
            }
            var hints = Find<HideIfTutorial>().transform;
            var looting = hints.Find("Looting Tutorial").gameObject;
            var fighting = hints.Find("Fighting Tutorial").gameObject;
            Assert.True(looting.activeInHierarchy);
            Assert.False(fighting.activeSelf);

            Start.Scenes.ClickLoot(house.transform.position);
            EngineLoop.RunUntil(() => house.WasLootet, 60f);
            Assert.False(looting.activeSelf);
            Assert.True(fighting.activeSelf);

            var zombie = SquadTests.Zombie(Start.Scenes.Zombie("walker"), house.transform.position + Vector3.right * 20f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(fighting.activeSelf);
            zombie.DealDamage(new Damage { damage = 1f });
            Assert.False(fighting.activeSelf);
            Assert.Equal(1, PS.SaveX.SaveFactory.SaveFile.GetInt("Tutorial Fighting"));
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
