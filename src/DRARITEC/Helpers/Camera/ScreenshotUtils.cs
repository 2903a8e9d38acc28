/*
 * Coroutine helpers for screen images. CaptureScreen renders the main camera into an off-screen
 * texture and hands the resulting image to a callback. Callers must run it with StartCoroutine,
 * because it waits for the end of the frame before capturing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Bears3;
using DRARITEC.UI;
using QuabeVia.UserInput;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Helpers.Camera
{
    public class ScreenshotUtils
    {
        public static void RequestPermission(string callbackObj, string callbackFunc, string title, string text)
        {
        }

        public static void SaveImageToPhotoLibrary(Texture2D texture)
        {
            var path = $"{Application.persistentDataPath}/{DateTime.Now.Ticks}.png";
        }

        public static IEnumerator TakePhoto(Action<Texture2D> action)
        {
            yield return new WaitForEndOfFrame();
        }

        public static IEnumerator TakeARPhoto(Action<Texture2D> action)
        {
            yield return new WaitForEndOfFrame();
        }
        
        public static IEnumerator CaptureScreen(Action<Texture2D> action)
        {
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            UnityEngine.Camera uiCamera = UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>();
            // The render texture matches the screen size and carries a 24-bit depth buffer, so the
            // camera can depth-test while rendering into it.
            RenderTexture screenRenTex = new RenderTexture(width, height, 24);

            uiCamera.targetTexture = screenRenTex;
            RenderTexture.active = screenRenTex;
            uiCamera.Render();


            // ReadPixels copies from RenderTexture.active, which is why the active texture is set
            // above. RGB24 drops alpha, false skips mipmaps, and Apply uploads the pixels.
            var screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshot.Apply();

            // Both must be reset, or the camera keeps drawing off screen; the render texture is
            // then released.
            RenderTexture.active = null;
            uiCamera.targetTexture = null;
            UnityEngine.Object.Destroy(screenRenTex);
            action(screenshot);
        }
    }
}
