using Evrivik;
using Unity.Entities;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The Game scene's perspective-sorted sprites, the pixel effect on the camera and the DOTS world that sorts them.
        static partial void GameRendering(GameObject camera, RectTransform canvas)
        {
            var world = World.DefaultGameObjectInjectionWorld;
            if (world == null || !world.IsCreated)
            {
                DefaultWorldInitialization.Initialize("Default World");
            }

            camera.AddComponent<PixelBoy>();

            var tree = SortedSprite("Tree", null, new Vector3(-3f, 2f, 0f));
            tree.gameObject.AddComponent<IsVisible>();
            SortedSprite("Rock", null, new Vector3(2f, -1.5f, 0f));
            var survivor = SortedSprite("Survivor", null, new Vector3(0.5f, 0.25f, 0f));
            SortedSprite("Weapon", survivor.transform, new Vector3(0.8f, 0.1f, 0f))
                .Set("autoLinkToParent", true)
                .Set("linkToAdd", 1);

            var fence = new GameObject("Fence").AddComponent<SpriteRenderer>();
            fence.sprite = BlankSprite();
            fence.transform.position = new Vector3(0f, -3.2f, 0f);
            fence.gameObject.AddComponent<AdjustLayerFromYPosition>();
        }

        private static PerspectiveSortOrder SortedSprite(string name, Transform parent, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.AddComponent<SpriteRenderer>().sprite = BlankSprite();
            return go.AddComponent<PerspectiveSortOrder>();
        }

        private static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(16, 16), new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f), 16f);
        }
    }
}
