using Unity.Entities;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The DOTS world that sorts the Game scene's sprites (the survivor prefab carries its sorting
        // components), the base fence sorted once from its height, and the pixel effect on the camera.
        static partial void GameRendering(GameObject camera, RectTransform canvas)
        {
            var world = World.DefaultGameObjectInjectionWorld;
            if (world == null || !world.IsCreated)
            {
                DefaultWorldInitialization.Initialize("Default World");
            }

            camera.AddComponent<PixelBoy>();

            var fence = new GameObject("Fence").AddComponent<SpriteRenderer>();
            fence.sprite = BlankSprite();
            fence.transform.position = new Vector3(0f, 20.5f, 0f);
            fence.gameObject.AddComponent<AdjustLayerFromYPosition>();
        }

        private static Sprite BlankSprite()
        {
            return Sprite.Create(new Texture2D(16, 16), new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f), 16f);
        }
    }
}
