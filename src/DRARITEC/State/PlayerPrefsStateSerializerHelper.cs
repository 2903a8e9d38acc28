/*
 * Reads saved states from PlayerPrefs and builds their keys. LoadScene tells "nothing saved" (true
 * with null) apart from "unreadable or wrong format" (false), and LoadScenes turns any single
 * failure into a null result for all scenes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DRARITEC.State
{
    public static class PlayerPrefsStateSerializerHelper
    {
        public static bool LoadScene<T>(string sceneName, out T sceneStateOut)
            where T: SceneStateBase
        {
            sceneStateOut = null;
            var srlSceneState = PlayerPrefs.GetString(SceneKey(sceneName), string.Empty);
            // A missing or empty key is success with a null output, so callers must handle null.
            if (string.IsNullOrEmpty(srlSceneState)) return true;
            T sceneState;
            try
            {
                sceneState = JsonConvert.DeserializeObject<T>(srlSceneState);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning("Can't parse saved state. Doing nothing");
                Debug.LogException(ex);
                return false;
            }
            // JSON that parses to null, or a Format other than SaveFormat, counts as a failure.
            if (sceneState == null || sceneState.Format != PlayerPrefsStateSerializer.SaveFormat) return false;
            sceneStateOut = sceneState;
            return true;
        }

        public static Dictionary<string, SceneState> LoadScenes(List<string> _allScenes)
        {
            var scenes = new Dictionary<string, SceneState>();
            foreach (var sceneName in _allScenes)
            {
                SceneState sceneState;
                var isOk = LoadScene(sceneName, out sceneState);
                // One bad scene makes the whole load fail; scenes with no save are simply left out
                // of the dictionary.
                if (!isOk) return null;
                if (sceneState != null)
                {
                    scenes.Add(sceneName, sceneState);
                }
            }
            return scenes;
        }

        public static string SceneKey(string sceneName)
        {
            // "Level1" maps to "State_Level1", and the panel is stored under "State_Panel".
            return PlayerPrefsStateSerializer.StateKey + "_" + sceneName;
        }
    }
}
