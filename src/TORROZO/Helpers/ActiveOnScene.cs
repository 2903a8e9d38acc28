/*
 * Shows or hides a target object by scene name. When a loaded scene's name equals one of the
 * listed enum names, the object is set to enable; otherwise it is set to the opposite, so an empty
 * list always gives the opposite when a target is set. Awake subscribes to scene loads and applies
 * the rule once for the current scene.
 */
using UnityEngine.SceneManagement;
using DRARITEC.Bears3;

namespace TORROZO.Helpers
{
    public class ActiveOnScene : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField] private UnityEngine.GameObject _gameObject;
        [UnityEngine.SerializeField] private Scenes[] _sceneNames;
        [UnityEngine.SerializeField] private bool enable;

        private void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            OnSceneLoaded(SceneManager.GetActiveScene());
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!_gameObject) return;

            foreach (var sceneName in _sceneNames)
            {
                if (sceneName.ToString() == scene.name)
                {
                    _gameObject.SetActive(enable);
                    return;
                }
            }

            _gameObject.SetActive(!enable);
        }
    }
}
