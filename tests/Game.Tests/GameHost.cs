using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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

        /// <summary>The game's static fields as a new process finds them.</summary>
        private static readonly List<KeyValuePair<FieldInfo, object>> LaunchState = ReadLaunchState();

        /// <summary>
        /// A new launch of the app: a new engine, the game's static state as a new process has it, and
        /// the given saved-data folder (a new empty one if none); returns the folder.
        /// </summary>
        public static string Setup(string savedData = null)
        {
            savedData = savedData ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Start.Boot.Setup(savedData);
            foreach (var pair in LaunchState)
            {
                object now = pair.Key.GetValue(null);
                if (pair.Key.IsInitOnly)
                {
                    now?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(now, null);
                }
                else if (pair.Value == null || pair.Value.GetType().IsValueType || pair.Value is string)
                {
                    pair.Key.SetValue(null, pair.Value);
                }
                else
                {
                    pair.Key.SetValue(null, Activator.CreateInstance(pair.Value.GetType()));
                }
            }
            return savedData;
        }

        private static List<KeyValuePair<FieldInfo, object>> ReadLaunchState()
        {
            var state = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(DRARITEC.GameMain).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsLiteral)
                    {
                        state.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                    }
                }
            }
            return state;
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
