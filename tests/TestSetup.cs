using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts the engine afresh, with its own data folder, and loads the scene it needs.
    public abstract class EngineTest : IDisposable
    {
        // Each test replays the same run: the game's own seeds come from UnityEngine.Random.
        private const int TestSeed = 1;

        protected EngineTest()
        {
            EngineLoop.Reset();
            UnityEngine.Random.InitState(TestSeed);
            Application.SetDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            Start.Scenes.Register();
        }

        protected static void Load(string scene)
        {
            SceneManager.LoadScene(scene);
            EngineLoop.Step(EngineLoop.FrameTime);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>(true);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }
    }
}
