using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Plays the engine's part: sets the folders and the device, loads the first scene, runs frames
    /// for the seconds given on the command line, then quits through the engine's quit.
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            float seconds;
            if (args.Length != 1 || !float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds <= 0)
            {
                Console.Error.WriteLine("usage: dotnet run --project example/Start -- SECONDS");
                return 2;
            }

            string savedData = Path.Combine(ProjectFolder(), "SavedData");
            Boot.Setup(savedData);
            Debug.Log("Saved data: " + savedData);

            SceneManager.LoadScene(Boot.FirstScene);
            EngineHost.Run(seconds, FrameTime);
            if (!EngineHost.IsQuitRequested)
            {
                Application.Quit();
                EngineHost.Step(FrameTime);
            }
            Debug.Log("Quit after " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s in scene " + SceneManager.GetActiveScene().name);
            return 0;
        }

        /// <summary>The folder of this project, where its saved data is kept between runs.</summary>
        private static string ProjectFolder()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "Start.csproj")))
                {
                    return dir.FullName;
                }
            }
            return AppContext.BaseDirectory;
        }
    }
}
