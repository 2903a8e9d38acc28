// Stand-in for the Unity engine: ScreenCapture (nothing is rendered, so the screen is blank).
using System.IO;

namespace UnityEngine
{
    /// <summary>Screenshots of the screen's size; the picture is blank (opaque black).</summary>
    public static class ScreenCapture
    {
        /// <summary>Writes a PNG of the screen to filename, relative to the saved-data folder.</summary>
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            Texture2D shot = CaptureScreenshotAsTexture(superSize);
            string path = Path.Combine(Application.persistentDataPath, filename);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(path, shot.EncodeToPNG());
        }

        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            int factor = superSize > 1 ? superSize : 1;
            var shot = new Texture2D(Screen.width * factor, Screen.height * factor, TextureFormat.RGBA32, false);
            shot.ReadPixels(new Rect(0, 0, shot.width, shot.height), 0, 0);
            return shot;
        }
    }
}
