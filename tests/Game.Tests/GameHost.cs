using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Sets the engine up as the start does (folders, device, layers, scenes) with a fresh
    /// saved-data folder, and runs frames.
    /// </summary>
    public static class GameHost
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>A new engine with no saved data; returns the saved-data folder.</summary>
        public static string Setup()
        {
            string savedData = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Start.Boot.Setup(savedData);
            // A new launch of the app: the analytics senders GameMain adds live in a static list.
            var senders = typeof(DRARITEC.Bears3.Stats.StatSender).GetField("_senders", BindingFlags.NonPublic | BindingFlags.Static);
            ((IList)senders.GetValue(null)).Clear();
            return savedData;
        }

        /// <summary>Boots the game from its first scene and runs it until the map scene is loaded.</summary>
        public static void BootToMain()
        {
            SceneManager.LoadScene(Start.Boot.FirstScene);
            RunUntil(() => SceneManager.GetActiveScene().name == "Main", 30);
            Run(3);
        }

        public static void Run(float seconds)
        {
            EngineHost.Run(seconds, FrameTime);
        }

        /// <summary>A finger put on one point of the scene, slid to another and lifted; then the item settles.</summary>
        public static void Drag(Vector3 from, Vector3 to)
        {
            Vector2 start = Camera.main.WorldToScreenPoint(from);
            Vector2 end = Camera.main.WorldToScreenPoint(to);
            EngineHost.TouchDown(0, start);
            EngineHost.Step(FrameTime);
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.TouchMove(0, Vector2.Lerp(start, end, i / 10f));
                EngineHost.Step(FrameTime);
            }
            EngineHost.TouchUp(0);
            Run(1);
        }

        public static void RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds && !done(); t += FrameTime)
            {
                EngineHost.Step(FrameTime);
            }
            Assert.True(done(), "condition not reached in " + maxSeconds + " s");
        }
    }
}
