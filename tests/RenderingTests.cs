using System.Linq;
using Evrivik;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RenderingTests : EngineTest
    {
        [Fact]
        public void SpritesLowerOnScreenAreDrawnInFrontAndALinkedChildFollowsItsParent()
        {
            LoadGameLookingAtTheSprites();
            EngineLoop.Step(EngineLoop.FrameTime);
            var tree = Sprite("Tree");
            var rock = Sprite("Rock");
            var survivor = Sprite("Survivor");
            var weapon = Sprite("Weapon");

            Assert.True(rock.sortingOrder > survivor.sortingOrder);
            Assert.True(survivor.sortingOrder > tree.sortingOrder);
            Assert.True(Sprite("Fence").sortingOrder > rock.sortingOrder);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(0.25f), survivor.sortingOrder);
            Assert.Equal(survivor.sortingOrder + 1, weapon.sortingOrder);

            survivor.transform.position = new Vector3(0.5f, -2.5f, 0f);
            EngineLoop.Run(0.1f);
            Assert.True(survivor.sortingOrder > rock.sortingOrder);
            Assert.Equal(survivor.sortingOrder + 1, weapon.sortingOrder);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void OffScreenSpritesKeepTheirOrderUntilAForcedUpdate()
        {
            LoadGameLookingAtTheSprites();
            EngineLoop.Run(10.1f);
            var rock = Sprite("Rock");
            var tree = Sprite("Tree");

            tree.transform.position = new Vector3(-3f, 1f, 0f);
            rock.transform.position = new Vector3(500f, -1f, 0f);
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(1f), tree.sortingOrder);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-1.5f), rock.sortingOrder);

            rock.GetComponent<PerspectiveSortOrder>().ForceUpdate(1);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-1f), rock.sortingOrder);

            rock.transform.position = new Vector3(500f, -2f, 0f);
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-1f), rock.sortingOrder);
        }

        [Fact]
        public void LinkingToAnotherRendererSortsRelativeToItUntilUnlinked()
        {
            LoadGameLookingAtTheSprites();
            var rock = Sprite("Rock");
            var fence = Sprite("Fence");
            var order = rock.GetComponent<PerspectiveSortOrder>();

            order.LinkTo = fence;
            order.LinkToAdd = -2;
            EngineLoop.Run(0.2f);
            Assert.NotNull(fence.GetComponent<PerspectiveSortOrder>());
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-3.2f) - 2, rock.sortingOrder);

            order.LinkTo = null;
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-1.5f), rock.sortingOrder);
        }

        [Fact]
        public void DisabledSpriteIsNotSortedAndResumesWhenEnabled()
        {
            LoadGameLookingAtTheSprites();
            var tree = Sprite("Tree");
            var order = tree.GetComponent<PerspectiveSortOrder>();

            order.enabled = false;
            tree.transform.position = new Vector3(-3f, -4f, 0f);
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(2f), tree.sortingOrder);

            order.enabled = true;
            EngineLoop.Run(0.2f);
            Assert.Equal(NewPerspectiveSortOrder.SortOrderForHeight(-4f), tree.sortingOrder);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void VisibilityFlagFollowsTheCameraView()
        {
            LoadGameLookingAtTheSprites();
            var visible = Find<IsVisible>();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(visible.Visible);

            visible.transform.position = new Vector3(0f, 300f, 0f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.False(visible.Visible);
        }

        private static SpriteRenderer Sprite(string name)
        {
            return Object.FindObjectsOfType<SpriteRenderer>().Single(r => r.name == name);
        }

        // The game camera opens on the base; the sorted sprites stand around the origin.
        private static void LoadGameLookingAtTheSprites()
        {
            AudioTests.LoadGame();
            UnityEngine.Object.FindObjectOfType<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = false;
            UnityEngine.Object.FindObjectOfType<UnscaledCameraTick>().enabled = false;
            Camera.main.transform.position = new Vector3(0f, 0f, -10f);
        }
    }
}
