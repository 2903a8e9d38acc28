using System;
using System.IO;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The engine's part before the first scene: folders, device settings, the project's layers and
    /// the scenes of the build.
    /// </summary>
    public static class Boot
    {
        /// <summary>The first scene of the build: it asks for the permissions, then loads "_start".</summary>
        public const string FirstScene = "Preload";

        /// <summary>The project's own layers (its tag manager), after the engine's built-in ones.</summary>
        private static readonly string[] ProjectLayers =
        {
            "Static", "Tap", "Drag", "Drop", "Characters", "CharStand", "SpaceChecker", "Props", "Props3D"
        };

        /// <summary>Resets the engine and sets it up as the device would be at launch.</summary>
        public static void Setup(string savedData)
        {
            EngineHost.Reset();
            Directory.CreateDirectory(savedData);
            EngineHost.SetFolders(Path.Combine(AppContext.BaseDirectory, "Resources"), savedData);
            EngineHost.SetScreen(1280, 720);
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            // The game's own identifier: the prefix its product ids share.
            EngineHost.SetApplicationIdentifier("com.fenbemex.bears3");
            // The shop config server MarketPanel downloads from, stood in by stubs/ShopConfigServer.
            EngineHost.ServeHostFromFolder("cdn.example", Path.Combine(AppContext.BaseDirectory, "ShopConfigServer"));
            for (int i = 0; i < ProjectLayers.Length; i++)
            {
                EngineHost.SetLayerName(8 + i, ProjectLayers[i]);
            }
            Scenes.Register();
        }
    }
}
