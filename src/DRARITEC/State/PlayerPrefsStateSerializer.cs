/*
 * Saves game state to PlayerPrefs as JSON and rebuilds scenes from it. Save runs DataCollector
 * over the current scene to fill a fresh SceneState and the shared PanelState, then writes both.
 * Load re-indexes the scene, reads the panel and every scene listed through Init via
 * PlayerPrefsStateSerializerHelper, and stores them on ObjectIndexer. It then takes one of four
 * restore paths: the AR scene, a clear panel, a scene not yet saved, or a saved scene. Each path
 * calls DataAcceptor in a fixed order. Init must come before Load or Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Generic.Extensions;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.UI;
using QuabeVia.Controller.Camera;
using Newtonsoft.Json;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.State
{
    public class PlayerPrefsStateSerializer : SceneObject, IStateSerializer
    {
        /// <summary>
        /// Raised after the load check passes and before any list is cleared or any data is
        /// collected.
        /// </summary>
        public event Action Saving;

        /// <summary>
        /// Scene names given to Init; Load and Reset iterate them, so both need Init first.
        /// </summary>
        private List<string> _allScenes;
        /// <summary>
        /// Gets the scene name added on every save, duplicates included; cleared only when Load
        /// takes the clear-panel path.
        /// </summary>
        private List<string> _dirtyScenes = new List<string>();

        [Dependency]
        public UIController UiController { private get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer { private get; set; }

        [Dependency]
        public UnityDI.Container Container { private get; set; }

        [Dependency]
        public IItemsConfig ItemsConfig { private get; set; }

        /// <summary>
        /// True only when the last Load found the panel without characters or without clothes.
        /// </summary>
        public bool IsClear { get; private set; }
        public const string StateKey = "State";
        public const string PanelKey = "Panel";
        /// <summary>
        /// Written into every saved state; the helper rejects any state with a different Format,
        /// which makes Load discard the saves.
        /// </summary>
        public const int SaveFormat = 27;

        /// <summary>
        /// True when no saved state for the scene was loaded; it reads AllStates, so Load must have
        /// run first.
        /// </summary>
        public bool IsSceneClear(string sceneName)
        {
            ObjectIndexer.AllStates.TryGetValue(sceneName, out var sceneState);
            return sceneState == null;
        }

        public void Init(List<string> allScenes) => _allScenes = allScenes;

        public void Save(string currentScene)
        {
            // Before UiController.GameIsLoad becomes true, Save only logs and returns, and nothing
            // is written.
            if (!UiController.GameIsLoad)
            {
                Debug.LogWarning("Игра еще не загрузилась чтобы вызывать сохранение!!!");
                return;
            }

            Saving?.Invoke();
            
            _dirtyScenes.Add(currentScene);

            // These lists are emptied before collecting; AllARCharacters is left as it is.
            ObjectIndexer.AllCharacters.Clear();
            ObjectIndexer.AllClothes.Clear();
            ObjectIndexer.AllARProps.Clear();

            var sceneState = new SceneState(SaveFormat);
            var panelState = ObjectIndexer.PanelState;

            // The panel's groups are rebuilt from scratch on every save; PanelState is null if
            // Load has never run.
            if(panelState != null)
                panelState.GroupStates.Clear();
            
            DataCollector.CollectMovableObjects(currentScene, sceneState.GroupStates, panelState);
            DataCollector.CollectStaticObjects(currentScene, sceneState.ObjectStates);

            // The scroll position is saved only when the scene has a BaseScrollController.
            var scrollController = FindObjectOfType<BaseScrollController>();
            if (scrollController != null)
            {
                sceneState.ScrollPosition = new SerializedVector3(scrollController.transform.position);
            }

            // A null panelState serialises to the JSON literal null.
            var srlSceneState = JsonConvert.SerializeObject(sceneState);
            var srlPanelAsString = JsonConvert.SerializeObject(panelState);

            PlayerPrefs.SetString(PlayerPrefsStateSerializerHelper.SceneKey(currentScene), srlSceneState);
            // The AR scene never writes the panel, so the stored panel comes from the last save in
            // any other scene.
            if (currentScene != Bears3.Scenes.LOC_ARKIT.ToString())
            {
                PlayerPrefs.SetString(PlayerPrefsStateSerializerHelper.SceneKey(PanelKey), srlPanelAsString);
            }
            // Whole seconds since the Unix epoch, truncated to Int32 and stored under "SaveDate".
            var timeStamp = (Int32)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            PlayerPrefs.SetInt("SaveDate", timeStamp);
            PlayerPrefs.Save();
        }

        public void Load(string currentScene)
        {
            var movableObjectSpawner = Container.Resolve<MovableObjectSpawner>();
            Debug.Log("Loading: " + currentScene);


            // Indexing first clears the extra counters and assigns guids before any object is
            // spawned.
            ObjectIndexer.IndexScene();

            ObjectIndexer.PanelState = null;
            ObjectIndexer.AllStates = null;
            PanelState panelState;

            // A false result means unreadable JSON or the wrong format. A true result with null
            // means nothing was saved. Both end with a new, empty PanelState.
            if (!PlayerPrefsStateSerializerHelper.LoadScene(PanelKey, out panelState))
            {
                panelState = null;
            }
            panelState = panelState ?? new PanelState(SaveFormat);
                
            ObjectIndexer.PanelState = panelState;
            // If any single scene fails to load, LoadScenes returns null and every scene's save is
            // dropped, leaving an empty dictionary.
            ObjectIndexer.AllStates = PlayerPrefsStateSerializerHelper.LoadScenes(_allScenes);
            if (ObjectIndexer.AllStates == null)
            {
                Debug.Log("INCOMPATIBLE SAVE. RESETTING");
                ObjectIndexer.AllStates = new Dictionary<string, SceneState>();
            }

            // sceneState stays null when the current scene has no valid save.
            ObjectIndexer.AllStates.TryGetValue(currentScene, out var sceneState);

            IsClear = false;

            // AR designer objects are removed on every path, before any path-specific step.
            DataAcceptor.RemoveAllGameDesignerObjects(typeof(ArMovableObject));
            #region ARKIT
            // AR path: with a clear panel it creates the default characters and clothes. Otherwise
            // it restores them from the panel and from other scenes, using one snapshot of the
            // scene's MovableObjects. In both cases the AR lists are then rebuilt from their info
            // arrays.
            if (currentScene == Bears3.Scenes.LOC_ARKIT.ToString())
            {
                if (panelState.Characters.Count == 0 || panelState.Clothes.Count == 0)
                {
                    DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsInfo, ObjectIndexer.AllCharacters, movableObjectSpawner);
                    DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ClothInfo, ObjectIndexer.AllClothes, movableObjectSpawner);
                }
                else
                {
                    var localClone = UnityEngine.Object.FindObjectsOfType<MovableObject>().ToList();
                    DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, localClone);
                    DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, localClone);
                    DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner,currentScene, localClone);
                    DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, currentScene, localClone);
                    DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsInfo, ObjectIndexer.AllCharacters, movableObjectSpawner);
                    DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ClothInfo, ObjectIndexer.AllClothes, movableObjectSpawner);
                }
                ObjectIndexer.AllARCharacters.Clear();
                ObjectIndexer.AllARProps.Clear();

                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsARInfo, ObjectIndexer.AllARCharacters, movableObjectSpawner);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ARPropsInfo, ObjectIndexer.AllARProps, movableObjectSpawner);
            }
            #endregion
            else if (panelState.Characters.Count == 0 || panelState.Clothes.Count == 0)
            {
                // This path is taken when either panel list is empty. For example, 3 characters
                // with 0 clothes still counts as a clear panel.
                IsClear = true;
                _dirtyScenes.Clear();
                
                // Designer-placed characters are kept and bound to the list, and
                // CreateRemainingGameObjects then fills the gaps from CharsInfo and ClothInfo.
                DataAcceptor.BindDesignerObjects(typeof(CharacterMovableObject), ObjectIndexer.AllCharacters);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsInfo, ObjectIndexer.AllCharacters, movableObjectSpawner);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ClothInfo, ObjectIndexer.AllClothes, movableObjectSpawner);
            }
            else if (sceneState == null)
            {
                // First visit to this scene with a filled panel. Designer objects are bound to
                // panel entries, unbound ones are removed, the rest come from the panel and other
                // scenes, and the extras from other scenes are counted.
                DataAcceptor.BindDesignerObjectWithStoredObjectFromPanel(typeof(CharacterMovableObject), ObjectIndexer.PanelState.Characters, ObjectIndexer.AllCharacters, currentScene);
                DataAcceptor.BindDesignerObjectWithStoredObjectFromPanel(typeof(ClothMovableObject), ObjectIndexer.PanelState.Clothes, ObjectIndexer.AllClothes, currentScene);

                DataAcceptor.RemoveNotInitializedGameDesigner(typeof(CharacterMovableObject), ObjectIndexer.AllCharacters);
                DataAcceptor.RemoveNotInitializedGameDesigner(typeof(ClothMovableObject), ObjectIndexer.AllClothes);

                DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, null);
                DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, null);
                DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, currentScene, null);
                DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, currentScene, null);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsInfo, ObjectIndexer.AllCharacters, movableObjectSpawner);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ClothInfo, ObjectIndexer.AllClothes, movableObjectSpawner);
                DataAcceptor.CountExtraObjectsFromOtherScenes(ObjectIndexer, currentScene);
            }
            else
            {

                // Saved-scene path: every designer object is removed, so the scene is rebuilt
                // entirely from stored state.
                DataAcceptor.RemoveAllGameDesignerObjects(typeof(CharacterMovableObject));
                DataAcceptor.RemoveAllGameDesignerObjects(typeof(ClothMovableObject));
                DataAcceptor.RemoveAllGameDesignerObjects(typeof(ArMovableObject));
                
                DataAcceptor.RestoreStaticObjects(sceneState);

                // Snapshot taken after the removals; every call below shares this same list.
                var localClone = UnityEngine.Object.FindObjectsOfType<MovableObject>().ToList();

                DataAcceptor.CreateStoredObjectFromCurrentScene(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, currentScene, localClone);
                DataAcceptor.CreateStoredObjectFromCurrentScene(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, currentScene, localClone);

                DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, localClone);
                DataAcceptor.CreateStoredObjectFromPanel(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, localClone);
                DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Characters, ObjectIndexer, movableObjectSpawner, currentScene, localClone);
                DataAcceptor.CreateStoredObjectsFromOtherScenes(ObjectIndexer.PanelState.Clothes, ObjectIndexer, movableObjectSpawner, currentScene, localClone);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.CharsInfo, ObjectIndexer.AllCharacters, movableObjectSpawner);
                DataAcceptor.CreateRemainingGameObjects(ObjectIndexer.ClothInfo, ObjectIndexer.AllClothes, movableObjectSpawner);

                DataAcceptor.RestoreRemainingMovableObjects(ObjectIndexer, movableObjectSpawner, sceneState);
                // Returns the objects to drop; each filter below takes that list and passes on its
                // result.
                var moForRemove = DataAcceptor.RestoreMovableObjects(sceneState, localClone);

                //Чистим лишние
                moForRemove = DataAcceptor.RemoveGameDesignerObjectsInOtherScene(ObjectIndexer, moForRemove);
                // Uses ItemsConfig limits, so extras beyond GenerateMax or creation limits can be
                // dropped here.
                moForRemove = DataAcceptor.RemoveGameDesignerObjectsExtraLimitIsReached(ObjectIndexer, moForRemove, ItemsConfig);
                moForRemove = DataAcceptor.RemoveGameDesignerObjectsConflictingInSlots(moForRemove);

                //Запоминаем все что есть на сцене из экстры, включая дизигнерские объекты
                DataAcceptor.CountExtraObjectsFromOtherScenes(ObjectIndexer, currentScene);

                // As in the save step, the position is used only when the scene has a scroll
                // controller.
                var scrollController = FindObjectOfType<BaseScrollController>();
                if (scrollController != null)
                {
                    // Restores the saved position onto the scroll controller's transform.
                    scrollController.transform.position = sceneState.ScrollPosition.ToVector3();
                }

            }

            // Every path ends here. Each SceneObject is sent ManualStart after all restoring, and
            // DontRequireReceiver lets objects without that method be skipped.
            var allSceneObjects = FindObjectsOfType<SceneObject>();
            foreach (var sceneObject in allSceneObjects)
            {
                sceneObject.SendMessage("ManualStart", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Deletes each scene key listed through Init and the panel key; "SaveDate" is left in
        /// place.
        /// </summary>
        public void Reset()
        {
            foreach (var scene in _allScenes)
            {
                PlayerPrefs.DeleteKey(PlayerPrefsStateSerializerHelper.SceneKey(scene));
            }
            PlayerPrefs.DeleteKey(PlayerPrefsStateSerializerHelper.SceneKey(PanelKey));
            PlayerPrefs.Save();
            
        }
    }
}
