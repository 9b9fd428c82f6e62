/*
 * Checks how survivor sprites get their sorting order from their height, in the base and on the
 * map. Tests compare a sprite's sortingOrder with NewPerspectiveSortOrder.SortOrderForHeight of
 * its y, so a lower sprite draws in front of a higher one. They then cover several cases in turn:
 * no update while off screen, ForceUpdate, linking to another renderer, disabling the component,
 * and visibility once the squad is back in the truck. Squad takes the sprite renderers of the
 * first two alive survivors, so each test needs a squad of at least two.
 */
using System.Linq;
using Evrivik;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RenderingTests : EngineTest
    {
        [Fact]
        public void TheLowerSurvivorIsDrawnInFrontInTheBaseAndOnTheMap()
        {
            Load("Game");
            var fence = Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name == "Fence");
            var (a, b) = Squad();
            // One frame lets visibility and sort order update after the scene loads.
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(a.GetComponent<IsVisible>().Visible && b.GetComponent<IsVisible>().Visible);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(a.transform.position.y), a.sortingOrder);
            // The fence is drawn over the survivors in the base.
            Assert.True(fence.sortingOrder > a.sortingOrder);

            var truck = Object.FindObjectOfType<SurvivorTruck>();
            Start.Scenes.ClickStartWave();
            // Waits up to 30 seconds until the truck is on the map and has stopped driving.
            EngineLoop.RunUntil(() => truck.IsOnMap && !truck.IsDriving, 30f);
            EngineLoop.Step(EngineLoop.FrameTime);
            // Picks by y, with ties going to b. Lower y means a higher sort order, as the next
            // asserts check.
            var lower = a.transform.position.y < b.transform.position.y ? a : b;
            var upper = lower == a ? b : a;
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(lower.transform.position.y), lower.sortingOrder);
            Assert.True(lower.sortingOrder > upper.sortingOrder);

            // Moving the upper survivor one unit below the lower one must swap their order within
            // 0.1 seconds.
            upper.transform.position = lower.transform.position + Vector3.down;
            EngineLoop.Run(0.1f);
            Assert.True(upper.sortingOrder > lower.sortingOrder);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OffScreenSurvivorsKeepTheirOrderUntilAForcedUpdate()
        {
            CameraTests.OnTheMap();
            EngineLoop.Run(10f);
            var (a, _) = Squad();
            // The survivor holds still in view instead of going after the zombies.
            CombatTests.HoldStill(a.GetComponent<CharacterBehaviour>());
            // The cast to Vector2 drops the camera's z, so the survivor stands at the view's
            // center at z zero.
            a.transform.position = (Vector2)Camera.main.transform.position;
            EngineLoop.Run(0.2f);
            var onScreen = a.transform.position;
            var order = a.sortingOrder;

            // 500 units to the right is out of view. The extra unit down would change the order if
            // it were recomputed, so an unchanged order shows off-screen sprites are skipped.
            a.transform.position = onScreen + new Vector3(500f, -1f, 0f);
            EngineLoop.Run(0.2f);
            Assert.Equal(order, a.sortingOrder);

            // ForceUpdate makes the next frame recompute the order even though the sprite is still
            // off screen.
            a.GetComponent<PerspectiveSortOrder>().ForceUpdate(1);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(a.transform.position.y), a.sortingOrder);
        }

        [Fact]
        public void ALinkedSurvivorSortsRelativeToItsLinkUntilUnlinked()
        {
            CameraTests.OnTheMap();
            var (a, b) = Squad();
            var order = a.GetComponent<PerspectiveSortOrder>();

            order.LinkTo = b;
            // With LinkTo set, the order follows the linked renderer's height plus LinkToAdd, here
            // two below b's order.
            order.LinkToAdd = -2;
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(b.transform.position.y) - 2, a.sortingOrder);

            // Clearing the link returns the sprite to an order from its own height.
            order.LinkTo = null;
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(a.transform.position.y), a.sortingOrder);
        }

        [Fact]
        public void ADisabledSortOrderIsNotUpdatedAndResumesWhenEnabled()
        {
            CameraTests.OnTheMap();
            var (a, _) = Squad();
            var order = a.GetComponent<PerspectiveSortOrder>();
            var before = a.sortingOrder;

            order.enabled = false;
            // This move would change the order if the disabled component still ran.
            a.transform.position += Vector3.down;
            EngineLoop.Run(0.2f);
            Assert.Equal(before, a.sortingOrder);

            order.enabled = true;
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(a.transform.position.y), a.sortingOrder);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void SurvivorsAreSeenOnTheMapAndNotOnceBackInTheTruck()
        {
            CameraTests.OnTheMap();
            // The list is taken once, so the same survivors are checked after they go back to the
            // truck.
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.All(squad, s => Assert.True(s.GetComponent<IsVisible>().Visible && s.RendererVisible));

            Start.Scenes.ClickBackToTruck();
            // Waits up to 10 seconds until the wave is over.
            EngineLoop.RunUntil(() => !RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 10f);
            EngineLoop.Step(EngineLoop.FrameTime);
            // Both the IsVisible flag and RendererVisible must be off for every squad member.
            Assert.All(squad, s => Assert.False(s.GetComponent<IsVisible>().Visible || s.RendererVisible));
        }

        // The two survivors of the run's squad, by their sprites.
        private static (SpriteRenderer, SpriteRenderer) Squad()
        {
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            // Indexes 0 and 1 throw if fewer than two survivors are alive.
            return (squad[0].GetComponent<SpriteRenderer>(), squad[1].GetComponent<SpriteRenderer>());
        }
    }
}
