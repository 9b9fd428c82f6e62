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
            var house = LootingTests.OnTheMap();
            var hints = Find<HideIfTutorial>().transform;
            var looting = hints.Find("Looting Tutorial").gameObject;
            var fighting = hints.Find("Fighting Tutorial").gameObject;
            Assert.True(looting.activeInHierarchy);
            Assert.False(fighting.activeSelf);

            Start.Scenes.ClickLoot(house.transform.position);
            EngineLoop.RunUntil(() => house.WasLootet, 30f);
            Assert.False(looting.activeSelf);
            Assert.True(fighting.activeSelf);

            var zombie = Object.FindObjectOfType<StupidEnemy>();
            EngineLoop.RunUntil(() => (zombie = Object.FindObjectOfType<StupidEnemy>()) != null, 30f);
            zombie.DealDamage(new Damage { damage = 1f });
            Assert.False(fighting.activeSelf);
            Assert.Equal(1, PS.SaveX.SaveFactory.SaveFile.GetInt("Tutorial Fighting"));
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
