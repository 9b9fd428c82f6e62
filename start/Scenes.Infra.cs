/*
 * Sets up shared runtime services for the Game scene: the object pool, singleton lookup, branch
 * executer, FPS counter and prefab holder. It pre-warms a pooled hit effect, registers the blood
 * splat for offscreen pooling, and, once the scene has loaded, gives every road wreck in the map
 * generator's tile bank a linked shadow.
 */
using System.Linq;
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
            // Asks for ten copies of the hit effect to be pooled ahead; each copy returns to the
            // pool 0.5 seconds after use.
            new GameObject("PreWarmPool").AddComponent<PreWarmPool>()
                .Set("prePoolSets", new[] { new PrePoolSet { prefabToPool = effect, quantity = 10 } })
                .Set("framesToSplitOn", 4)
                .Set("useLoadingScreen", false);

            var splat = EngineLoop.NewPrefab("Blood Splat", typeof(SpriteRenderer));
            new GameObject("OffscreenPoolActivation").AddComponent<OffscreenPoolActivation>()
                .Set("offscreenPoolables", new[] { splat });

            new GameObject("Base Branch Executer").AddComponent<BaseBranchExecuter>();
            new GameObject("FPS Counter Spawner").AddComponent<FpsCounterSpawner>().Set("prefab", EngineLoop.NewPrefab("FPS Counter", typeof(FPSCounter)));

            new GameObject("Prefab Holder").AddComponent<PrefabHolder>().Set("partItems", new[] { LootPickups().Parts });

            // Each road wreck's shadow goes with its wreck.
            RunOnLoaded(() =>
            {
                // Only tiles with a direct child named "Road Wreck" are touched; tiles without one
                // are skipped by the null filter.
                foreach (var wreck in Object.FindObjectOfType<global::TileMapGenerator>().Settings.tileBank.SelectMany(b => b.Tiles).Select(t => t.transform.Find("Road Wreck")).Where(w => w != null))
                {
                    var shadow = new GameObject("Wreck Shadow", typeof(SpriteRenderer));
                    shadow.transform.SetParent(wreck.parent, false);
                    // The shadow is a sibling of the wreck, offset 0.2 right and 0.2 down, and the
                    // wreck's DestroyWhenDestroyed removes it with the wreck.
                    shadow.transform.localPosition = wreck.localPosition + new Vector3(0.2f, -0.2f, 0f);
                    wreck.gameObject.AddComponent<DestroyWhenDestroyed>().Set("ToBeDestroyed", new[] { shadow });
                }
            });
        }
    }
}
