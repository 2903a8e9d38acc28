/*
 * Loads a configured scene when this static object is clicked, passing the enum value's name as
 * the scene name along with a source parameter.
 */
namespace DRARITEC.Manipulation
{
    using DRARITEC.Manipulation.Controllers;
    using UnityEngine;
    using DRARITEC.Manipulation;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using DG.Tweening;
    using UnityEngine.Events;
    using DRARITEC.Manipulation.Interfaces;
    using UnityEngine.EventSystems;
    using DRARITEC.Bears3;

    public class Teleport : StaticObject
    {
        [SerializeField]
        private Scenes _nameScene;
        [SerializeField]
        private string _statSourceParametre;
        [SerializeField]
        private UnityEvent UnloadScene;

        private bool _canLoadScene = true;

        [Dependency]
        public SceneController SceneController { get; set; }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            // Only the first click loads; the flag is cleared after every click, so later clicks,
            // including repeated taps during loading, do nothing.
            if (_canLoadScene)
            {
                LoadScene();
            }
            _canLoadScene = false;
        }

        private void LoadScene()
        {
            // Listeners on UnloadScene run before the load is requested.
            if (UnloadScene != null)
                UnloadScene.Invoke();
            this.SceneController.LoadScene(_nameScene.ToString(), _statSourceParametre, false);
        }
    }
}
