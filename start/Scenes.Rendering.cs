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
            fence.sprite = RunBlankSprite();
            fence.transform.position = new Vector3(0f, 20.5f, 0f);
            fence.gameObject.AddComponent<AdjustLayerFromYPosition>();
            RunOnLoaded(RenderingEffects);
        }

        // The heat shimmer over the campfire's flames, and the victory bubble's bus: its dust played
        // afresh each time it shows, and the ghosts it leaves behind while it drives.
        private static void RenderingEffects()
        {
            var flames = Object.FindObjectOfType<Tweenimator>();
            if (flames != null)
            {
                flames.gameObject.AddComponent<DD2dxfxHeat>().Heat = 0.5f;
            }

            var bus = Object.FindObjectOfType<LoadingBubbleBus>(true);
            if (bus != null)
            {
                var dust = new GameObject("Dust", typeof(ParticleSystem));
                dust.transform.SetParent(bus.transform, false);
                var side = bus.transform.Find("Bus/Bus left").GetComponent<SpriteRenderer>();
                var ghost = EngineLoop.NewPrefab("Bus Ghost", typeof(SpriteRenderer));
                Wired(bus.gameObject, () =>
                {
                    bus.gameObject.AddComponent<PlayParticleSystemOnEnable>().Set("particles", dust.GetComponent<ParticleSystem>());
                    bus.gameObject.AddComponent<SpeedEffect>().Set("interval", 0.1f).Set("sprite", side).Set("spritePrefab", ghost.GetComponent<SpriteRenderer>());
                });
            }
        }
    }
}
