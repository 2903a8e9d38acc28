/*
 * Gives scene objects their identities and keeps the live tallies that spawning and loading rely
 * on. IndexScene walks the PROPS, CHARACTERS and STATIC roots and stamps a UniqueId on each
 * state-serializable component. Design-time objects get their guid from SceneConfig, while extras
 * get a fresh random Guid. OnSpawn and OnDespawn keep the character, cloth and AR lists and the
 * per-name extra counters in step with the scene. The limit checks compare those counters with
 * ItemsConfig, and TryToRelease can free a releasable extra to make room. IndexScene must run
 * before any spawn, since it clears the counters and finds SceneConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Generic.Extensions;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.UI;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.State
{
    /// <summary>
    /// Also carries the PanelState and per-scene SceneStates that PlayerPrefsStateSerializer.Load
    /// places here for the rest of the game to read.
    /// </summary>
    public class ObjectIndexer : SceneObject
    {
        [Dependency]
        public SceneController SceneController { get; set; }

        [Dependency]
        public IItemsConfig ItemsConfig { private get; set; }

        [SerializeField]
        private ObjectInfo[] _ARPropsInfo;

        [SerializeField]
        private ObjectInfo[] _charsARInfo;

        [SerializeField]
        private ObjectInfo[] _charsInfo;

        [SerializeField]
        private ObjectInfo[] _clothInfo;

        public ObjectInfo[] ARPropsInfo => _ARPropsInfo;

        public ObjectInfo[] CharsARInfo => _charsARInfo;

        public ObjectInfo[] CharsInfo => _charsInfo;

        public ObjectInfo[] ClothInfo => _clothInfo;

        public PanelState PanelState { get; set; }

        public Dictionary<string, SceneState> AllStates { get; set; }
        
        [NonSerialized]
        public List<MovableObject> AllCharacters = new List<MovableObject>();

        [NonSerialized]
        public List<MovableObject> AllARCharacters = new List<MovableObject>();

        [NonSerialized]
        public List<MovableObject> AllClothes = new List<MovableObject>();

        [NonSerialized]
        public List<MovableObject> AllARProps = new List<MovableObject>();

        /// <summary>
        /// Chooses the AR list only while the current scene name equals LOC_ARKIT; everywhere else
        /// it returns the plain character list.
        /// </summary>
        public List<MovableObject> GetAllChar => SceneController.CurrentScene == Bears3.Scenes.LOC_ARKIT.ToString() ? AllARCharacters : AllCharacters;

        public delegate void OnObjectIndexerDelegateOnDespawn(string name, bool extra);

        /// <summary>
        /// Raised as the last step of OnDespawn, after the counters and lists are updated, with the
        /// object's name and Extra flag.
        /// </summary>
        public event OnObjectIndexerDelegateOnDespawn OnObjectDespawnCallback;
        
        /// <summary>
        /// Number of live extra objects per object name; OnSpawn adds one, OnDespawn subtracts one,
        /// and a name never seen reads as 0.
        /// </summary>
        private readonly Dictionary<string, int> _extraQuantityTotal = new Dictionary<string, int>();
        /// <summary>
        /// Counts only extras spawned with SpawnReason.StateLoaderCurrentScene, i.e. those present when the
        /// scene opened.
        /// </summary>
        private readonly Dictionary<string, int> _extraQuantityCurrentSceneOnStart = new Dictionary<string, int>();

        /// <summary>
        /// Extras that implement IReleasableMO, kept as the candidates TryToRelease may free; added
        /// in OnSpawn and removed in OnDespawn.
        /// </summary>
        private readonly List<IReleasableMO> _releasableMobjects = new List<IReleasableMO>();

        /// <summary>
        /// Found in IndexScene; non-extra indexing asks it for guids, so it must be set before
        /// IndexMovableObject is called with extra false.
        /// </summary>
        private SceneConfig SceneConfig { get; set; }

        /// <summary>
        /// Clears every counter and the releasable list, so any spawn counted before this call is
        /// forgotten; Load calls it before spawning anything.
        /// </summary>
        public void IndexScene()
        {
            _extraQuantityTotal.Clear();
            _extraQuantityCurrentSceneOnStart.Clear();
            _releasableMobjects.Clear();
            SceneConfig = FindObjectOfType<SceneConfig>();

            // Each root is handled on its own; a missing root logs a warning and the others are
            // still indexed.
            SetUniqueIndexesTo("PROPS");
            SetUniqueIndexesTo("CHARACTERS");
            SetUniqueIndexesTo("STATIC");
        }

        /// <summary>
        /// Scans every MovableObject in the scene on each call, so the cost grows with the scene;
        /// returns null when no Guid matches.
        /// </summary>
        public static MovableObject GetMovableObjectById(string id) {
            var objects = FindObjectsOfType<MovableObject>();
            foreach (var o in objects)
            {
                if (id == o.UniqueId.Guid) return o;
            }
            return null;
        }

        public static MonoBehaviour GetStaticObjectById(string id) {
            // Requires an active GameObject named STATIC; only IStateSerializable components below
            // it are searched.
            var objects = GameObject.Find("STATIC").GetComponentsInChildren<IStateSerializable>();
            foreach (var o in objects)
            {
                if (id == o.UniqueId.Guid) return o as MonoBehaviour;
            }
            return null;
        }

        public static MovableObject GetObjectByName(string name) {
            var all = FindObjectsOfType<MovableObject>();
            // First throws InvalidOperationException when no object has the name, unlike the id
            // lookups, which return null.
            return all.First(mo => mo.name == name);
        }

        /// <summary>
        /// Linear search that returns the first entry whose Name matches exactly, or null.
        /// </summary>
        public ObjectInfo GetInfo(string pname, ObjectInfo[] objects) {
            foreach (var objectInfo in objects) {
                if (objectInfo.Name == pname) {
                    return objectInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Only direct children of the root are visited; each child goes through the movable pass
        /// first and then the static pass.
        /// </summary>
        private GameObject SetUniqueIndexesTo(string root) {
            var rootObject = GameObject.Find(root);
            if (rootObject == null) {
                Debug.LogWarning("Can't find object \"" + root + "\"");
                return null;
            }
            var length = rootObject.transform.childCount;
            for (var i = 0; i < length; i++) {
                var obj = rootObject.transform.GetChild(i).gameObject;
                IndexMovableObjects(obj);
                // The static pass skips components whose Guid is already set, so components
                // stamped by the movable pass just above keep their ids.
                IndexStaticObjects(obj);
            }
            return rootObject;
        }

        private void IndexMovableObjects(GameObject pgameObject) {
            var movableObjects = pgameObject.GetComponentsInChildren<MovableObject>();
            foreach (var o in movableObjects) {
                IndexMovableObject(o, false);
            }
        }

        /// <summary>
        /// With extra true, every call mints new random Guids, so the same object gets different
        /// ids each time. With extra false, the ids come from SceneConfig and are stable across
        /// runs.
        /// </summary>
        public void IndexMovableObject(MovableObject movableObject, bool extra) {
            var serializables = movableObject.IterateStateSerializable();
            foreach (var serializable in serializables) {

                var so = serializable as SceneObject;
                var guid = extra ? Guid.NewGuid().ToString() : SceneConfig.GetGuidForGameObject(so);
                // Stops at the first component with no guid, so later components of the same
                // object keep whatever UniqueId they already had.
                if (guid == null) {
                    Debug.LogError("GUID IS NOT SET FOR " + so.name + "(" + so.GetType() + ") IN " + movableObject.name);
                    return;
                }
                serializable.UniqueId = new UniqueId() {
                    Name = so.name,
                    Guid = guid,
                    Extra = extra
                };
            }
        }

        private void IndexStaticObjects(GameObject pgameObject) {
            var serializables = pgameObject.GetComponentsInChildren<IStateSerializable>();
            foreach (var serializable in serializables) {
                if (!string.IsNullOrEmpty(serializable.UniqueId.Guid)) continue;

                var so = serializable as SceneObject;
                var guid = SceneConfig.GetGuidForGameObject(so);
                if (guid == null) {
                    Debug.LogError("GUID IS NOT SET FOR " + so.name + "(" + so.GetType() + ") IN " + pgameObject.name);
                    continue;
                }
                serializable.UniqueId = new UniqueId() {
                    Name = so.name,
                    Guid = guid,
                    Extra = false
                };
            }
        }

        /// <summary>
        /// Gives one component a new random Guid and copies the Extra flag from its owning object,
        /// so the component is treated the same way the owner is.
        /// </summary>
        public void SetUniqueIdManually(MovableObject movableObject, IStateSerializable serializable, int index) {
            var so = serializable as SceneObject;
            var uniqueId = Guid.NewGuid().ToString();
            serializable.UniqueId = new UniqueId() {
                Name = so.name,
                Guid = uniqueId,
                Extra = movableObject.UniqueId.Extra
            };
        }

        public int CountOfExtraElement(string item)
        {
            // Drops everything up to and including the first '/': "Props/Bear" is looked up as
            // "Bear".
            if (item.Contains("/")) {
                item = item.Substring(item.IndexOf("/") + 1);
            }
            _extraQuantityTotal.TryGetValue(item, out var result);
            return result;
        }

        public bool IsExtraElementAvailable(string item)
        {
            var itemInfo = ItemsConfig.GetItemInfo(item);
            // A GenerateMax of 0 means no limit. With GenerateMax 3, a count of 2 allows another
            // object and a count of 3 does not.
            return itemInfo.GenerateMax == 0 || CountOfExtraElement(item) < itemInfo.GenerateMax;
        }

        public bool IsCreationSubElementAvaiable(string item)
        {
            var itemInfo = ItemsConfig.GetItemInfo(item);
            // Counts the extras of every item named in Creations. With CreationLimit 5 and two
            // creations at 2 each, the total is 4, so 4 < 5 allows one more.
            if (itemInfo.CreationLimit == 0 && itemInfo.Creations.Count == 0) {
                return true;
            }
            var totalSub = itemInfo.Creations.Sum(creation => CountOfExtraElement(creation.Key));
            return totalSub < itemInfo.CreationLimit;
        }
        
        public bool IsNewElementAvailable(string item)
        {
            return IsExtraElementAvailable(item) && IsCreationSubElementAvaiable(item);
        }

        /// <summary>
        /// Returns true at once, releasing nothing, while the item is under its limit. Otherwise it
        /// needs a releasable extra with the same name that reports CanBeReleased. With release
        /// false it only reports whether such an object exists.
        /// </summary>
        public bool TryToRelease(string moName, bool release = true)
        {
            if (IsExtraElementAvailable(moName))
            {
                return true;
            }
            // The cast holds because only MovableObjects passed to OnSpawn ever enter this list.
            var availableObjects = _releasableMobjects.Where(p => ((MovableObject)p).name == moName && p.CanBeReleased()).ToArray();
            if (!availableObjects.Any())
            {
                return false;
            }

            if (!release)
            {
                return true;
            }

            // One eligible object is picked by RandomElement, so repeated calls may free different
            // instances.
            var moToRelease = availableObjects.RandomElement();
            moToRelease.Release();
            return true;
        }
        
        #region Global Count Of Elements

        /// <summary>
        /// Reads through CountOfExtraElement, so the first spawn of a new name stores 1.
        /// </summary>
        public void IncrementCount(string pname) {
            _extraQuantityTotal[pname] = CountOfExtraElement(pname) + 1;
        }

        public int CountOfExtraElementCurrentSceneOnStart(string item) {
            _extraQuantityCurrentSceneOnStart.TryGetValue(item, out var result);
            return result;
        }

        private void IncrementCountCurrentSceneOnStart(string pname) {
            _extraQuantityCurrentSceneOnStart[pname] = CountOfExtraElementCurrentSceneOnStart(pname) + 1;
        }

        /// <summary>
        /// The type checks are separate ifs, so an object of more than one kind lands in each
        /// matching list. Only extras reach the counters and the releasable list.
        /// </summary>
        public void OnSpawn(MovableObject mobject, SpawnReason reason)
        {
            if (mobject is CharacterMovableObject)
            {
                // The CHA_AR_ name prefix, not a separate type, decides which character list is
                // used.
                if (mobject.name.StartsWith("CHA_AR_"))
                {
                    AllARCharacters.Add(mobject);
                }
                else
                {
                    AllCharacters.Add(mobject);
                }
            }
            if (mobject is ClothMovableObject)
            {
                AllClothes.Add(mobject);
            }

            if (mobject is ArMovableObject)
            {
                AllARProps.Add(mobject);
            }

            if (!mobject.UniqueId.Extra)
            {
                return;
            }

            if (mobject is IReleasableMO releasableMO)
            {
                _releasableMobjects.Add(releasableMO);
            }
            
            IncrementCount(mobject.name);
            // Spawns that come from loading the current scene are counted a second time here,
            // giving the number that was present when the scene opened.
            if (reason == SpawnReason.StateLoaderCurrentScene)
            {
                IncrementCountCurrentSceneOnStart(mobject.name);
            }
        }
        
        public void OnDespawn(MovableObject mobject) {
            // The indexer throws KeyNotFoundException for a name that was never counted. The catch
            // logs the UniqueId and rethrows, so the list removal and the callback below do not
            // run.
            if (mobject.UniqueId.Extra) {
                try {

                    if (mobject is IReleasableMO releasableMO)
                    {
                        _releasableMobjects.Remove(releasableMO);
                    }
                    _extraQuantityTotal[mobject.name]--;
                }
                catch (Exception)
                {
                    Debug.Log(mobject.UniqueId);
                    throw;
                }
            }

            if (mobject is CharacterMovableObject)
            {
                // Removes every entry sharing this name, not just this instance, from the list
                // OnSpawn put it in.
                AllCharacters.RemoveAll(mo => mo.name == mobject.name);
                // The AR list is filtered as well, whichever list the prefix sent the object to.
                AllARCharacters.RemoveAll(mo => mo.name == mobject.name);
            }
            if (mobject is ClothMovableObject)
            {
                AllClothes.RemoveAll(mo => mo.name == mobject.name);
            }
            
            // Listeners see lists that no longer hold any object with this name.
            OnObjectDespawnCallback?.Invoke(mobject.name, mobject.UniqueId.Extra);
        }
        #endregion
    }
}
