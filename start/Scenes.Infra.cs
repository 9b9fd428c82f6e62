using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The shared pool, its pre-warming of a short-lived effect, the offscreen-pooled prefabs and the singleton lookup.
        static partial void GameInfra(GameObject camera, RectTransform canvas)
        {
            new GameObject("DDPoolFactory").AddComponent<DDPoolFactory>();
            new GameObject("SingletonLookup").AddComponent<SingletonLookup>();

            var effect = EngineLoop.NewPrefab("Hit Effect", typeof(SpriteRenderer), typeof(ReturnObjectToPool));
            effect.GetComponent<ReturnObjectToPool>().Set("delay", 0.5f);
            new GameObject("PreWarmPool").AddComponent<PreWarmPool>()
                .Set("prePoolSets", new[] { new PrePoolSet { prefabToPool = effect, quantity = 10 } })
                .Set("framesToSplitOn", 4)
                .Set("useLoadingScreen", false);

            var splat = EngineLoop.NewPrefab("Blood Splat", typeof(SpriteRenderer));
            new GameObject("OffscreenPoolActivation").AddComponent<OffscreenPoolActivation>()
                .Set("offscreenPoolables", new[] { splat });
        }
    }
}
