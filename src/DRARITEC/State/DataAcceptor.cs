/*
 * Reconciles the live scene with saved state while a scene loads. Designer-placed MovableObject
 * instances of a given type are found with FindObjectsOfType and collected into caller lists. The
 * Remove* passes destroy unwanted instances and return the survivors in input order. Stored groups
 * are either applied to matching scene objects by GUID or spawned through MovableObjectSpawner,
 * and each spawned or matched object then has its slot occupants restored recursively. Group
 * states are taken with PopGroupById/PopGroupByName on a SceneStateBase, so the order in which the
 * caller runs these passes decides which pass claims a given group.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.State
{
    public static class DataAcceptor
    {
        /// <summary>
        /// Appends every scene instance of the type to objects without checking for duplicates; the
        /// cast requires type to be MovableObject or a subclass, otherwise it throws
        /// InvalidCastException.
        /// </summary>
        public static void BindDesignerObjects(System.Type type, List<MovableObject> objects)
        {
            var allDesignerObjs = Object.FindObjectsOfType(type);
            foreach (var designerObj in allDesignerObjs)
            {
                objects.Add((MovableObject)designerObj);
            }
        }

        /// <summary>
        /// Destroys every scene instance of the type, whatever state has been stored for it.
        /// </summary>
        public static void RemoveAllGameDesignerObjects(System.Type type)
        {
            var allDesignerObjs = Object.FindObjectsOfType(type);
            foreach (var designerObj in allDesignerObjs)
            {
                SafeDestroy((MovableObject)designerObj);
            }
        }

        /// <summary>
        /// Keeps only instances already contained in objects; every other scene instance of the
        /// type is destroyed.
        /// </summary>
        public static void RemoveNotInitializedGameDesigner(System.Type type, List<MovableObject> objects)
        {
            var allDesignerObjs = Object.FindObjectsOfType(type);
            foreach (var designerObj in allDesignerObjs)
            {
                var mObj = (MovableObject)designerObj;
                if (!objects.Contains(mObj))
                {
                    SafeDestroy(mObj);
                }
            }
        }

        /// <summary>
        /// objects maps object name to location key. An instance is added when its name has no
        /// entry or maps to currentScene; others are left in the scene, not destroyed. Example:
        /// with {"Cup": "Kitchen"}, Cup is added when currentScene is "Kitchen" and skipped when it
        /// is "Garden".
        /// </summary>
        public static void BindDesignerObjectWithStoredObjectFromPanel(System.Type type,
            Dictionary<string, string> objects, List<MovableObject> allObjects, string currentScene)
        {
            var allDesignerObjs = Object.FindObjectsOfType(type);
            foreach (var designerObj in allDesignerObjs)
            {
                var mObj = (MovableObject)designerObj;
                if (!objects.ContainsKey(mObj.name) || objects[mObj.name] == currentScene)
                {
                    allObjects.Add(mObj);
                }
            }
        }

        /// <summary>
        /// Spawns one object at the origin, with physics disabled, for each ObjectInfo name that
        /// matches no object in objects. objects is not updated inside the loop, so a name that is
        /// absent from it and repeated in objInfo is spawned once per repeat.
        /// </summary>
        public static void CreateRemainingGameObjects(ObjectInfo[] objInfo, List<MovableObject> objects, MovableObjectSpawner spawner)
        {
            Debug.Log("#@_" + string.Join(",", objects.ConvertAll(o => o.name).ToArray()));
            foreach (var t in objInfo)
            {
                Debug.Log($"#@_t.Name: {t.Name}");
                var name = t.Name;
                if (objects.Count(mo => mo.name == name) == 0)
                {
                    spawner.Spawn(name, Vector3.zero, Ease.Unset, PhysicsSpawnState.Disabled, SpawnReason.StateLoaderOtherScene, -1f);
                }
            }
        }

        /// <summary>
        /// Entries located in currentScene are spawned from this scene's state together with their
        /// slot contents. For entries stored elsewhere, the same-named group is popped from this
        /// scene's state, along with every group referenced by an item's "Attached" value, so that
        /// state is consumed here rather than restored.
        /// </summary>
        public static void CreateStoredObjectFromCurrentScene(Dictionary<string, string> objects, ObjectIndexer objectIndexer,
            MovableObjectSpawner spawner, string currentScene, List<MovableObject> gameDesignerItems)
        {
            // currentScene must be a key of AllStates; there is no TryGetValue guard here, unlike
            // in CreateStoredObjectsFromOtherScenes.
            SceneStateBase sceneState = objectIndexer.AllStates[currentScene];
            foreach (var obj in objects)
            {
                if (obj.Value == currentScene)
                {
                    SpawnObjectFromScene(spawner, sceneState, obj.Key, gameDesignerItems, SpawnReason.StateLoaderCurrentScene);
                }
                else
                {
                    var group = sceneState.PopGroupByName(obj.Key);
                    // No group is stored under this name in the current scene.
                    if (group == null) continue;

                    foreach (var fullObjectState in group.Items)
                    {
                        object attached;
                        // Only items whose state holds an "Attached" entry reference another
                        // group; the value is cast to string and used as that group's id.
                        if (!fullObjectState.Value.State.TryGetValue("Attached", out attached)) continue;
                        var attachedId = (string)attached;

                        sceneState.PopGroupById(attachedId);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns only entries whose location is the literal "LOC_Panel", taking their groups from
        /// PanelState and tagging them StateLoaderOtherScene.
        /// </summary>
        public static void CreateStoredObjectFromPanel(Dictionary<string, string> objects, ObjectIndexer objectIndexer,
            MovableObjectSpawner spawner, List<MovableObject> gameDesignerItems)
        {
            foreach (var obj in objects)
            {
                if (obj.Value == "LOC_Panel")
                {
                    SpawnObjectFromScene(spawner, objectIndexer.PanelState, obj.Key, gameDesignerItems, SpawnReason.StateLoaderOtherScene);
                }
            }
        }

        /// <summary>
        /// Spawns each entry located outside currentScene from that location's stored state.
        /// Locations with no entry in AllStates are skipped, which includes "LOC_Panel" unless it
        /// is a key there.
        /// </summary>
        public static void CreateStoredObjectsFromOtherScenes(Dictionary<string, string> objects, ObjectIndexer objectIndexer,
            MovableObjectSpawner spawner, string currentScene, List<MovableObject> gameDesignerItems)
        {
            foreach (var obj in objects)
            {
                if (obj.Value == currentScene) continue;
                SceneState sceneState;
                objectIndexer.AllStates.TryGetValue(obj.Value, out sceneState);
                if (sceneState != null)
                    SpawnObjectFromScene(spawner, sceneState, obj.Key, gameDesignerItems, SpawnReason.StateLoaderOtherScene);
            }
        }

        /// <summary>
        /// For each slot detector on mobject that holds an AttachedUniqueId, the attached group is
        /// popped by id. It is then either applied to the designer item with that GUID, which is
        /// removed from gameDesignerItems so it cannot be matched again, or spawned fresh. The
        /// occupant's own slots are processed the same way, and recursion stops at occupants with
        /// no filled slots. With gameDesignerItems null, every occupant is spawned.
        /// </summary>
        static void RestoreObjectsInSlots(MovableObjectSpawner spawner, MovableObject mobject,
            SceneStateBase sceneState, List<MovableObject> gameDesignerItems, SpawnReason spawnReason)
        {
            // The query is lazy and runs as the foreach enumerates it, keeping only
            // SlotDropDetector components with a non-null attachment id.
            var occupiedSlots =
                mobject.IterateStateSerializable()
                    .Where(state => state as SlotDropDetector != null && ((SlotDropDetector)state).AttachedUniqueId != null)
                    .Cast<SlotDropDetector>();

            foreach (var slot in occupiedSlots)
            {
                var candidate = gameDesignerItems != null
                    ? gameDesignerItems.FirstOrDefault(mo => mo.UniqueId.Guid == slot.AttachedUniqueId)
                    : null;
                // Popped whether or not a designer item matched. When no group is found, a matched
                // candidate keeps its current state and stays in gameDesignerItems, but is still
                // recursed into.
                var groupState = sceneState.PopGroupById(slot.AttachedUniqueId);
                if (groupState != null)
                {
                    if (candidate == null)
                    {
                        candidate = spawner.InitializeFromState(groupState, spawnReason);
                    }
                    else
                    {
                        candidate.SetGroupState(groupState);
                        gameDesignerItems.Remove(candidate);
                    }
                }

                // A hat slot's PrevHatGuid group is spawned as a separate object; its own slots
                // are not recursed into.
                var hatSlot = slot as HatDropDetector;
                if (hatSlot && !string.IsNullOrEmpty(hatSlot.PrevHatGuid))
                {
                    var prevHatGroupState = sceneState.PopGroupById(hatSlot.PrevHatGuid);
                    if (prevHatGroupState != null)
                    {
                        spawner.InitializeFromState(prevHatGroupState, spawnReason);
                    }
                }

                // Unity's bool conversion treats null and destroyed objects as false, so those are
                // not recursed into.
                if (candidate)
                {
                    RestoreObjectsInSlots(spawner, candidate, sceneState, gameDesignerItems, spawnReason);
                }
            }
        }

        /// <summary>
        /// Looks the group up by name, not id; a missing group spawns nothing and restores no
        /// slots.
        /// </summary>
        private static void SpawnObjectFromScene(MovableObjectSpawner spawner, SceneStateBase sceneState,
            string groupKey, List<MovableObject> gameDesignerItems, SpawnReason spawnReason)
        {
            var groupState = sceneState.PopGroupByName(groupKey);
            if (groupState != null) {
                var instance = spawner.InitializeFromState(groupState, spawnReason);

                RestoreObjectsInSlots(spawner, instance, sceneState, gameDesignerItems, spawnReason);
            }
        }

        /// <summary>
        /// Applies each stored group to the existing object with the same GUID and returns the
        /// objects that had none. Character and cloth objects are skipped and are not returned.
        /// Example: for objects A and B with only A's GUID stored, A receives its state and [B] is
        /// returned.
        /// </summary>
        public static List<MovableObject> RestoreMovableObjects(SceneState sceneState, List<MovableObject> mobjects)
        {
            var nonIndexedObjects = new List<MovableObject>();
            foreach (var mobject in mobjects)
            {
                if (mobject is CharacterMovableObject) continue;
                if (mobject is ClothMovableObject) continue;

                var groupState = sceneState.PopGroupById(mobject.UniqueId.Guid);
                if (groupState == null)
                {
                    nonIndexedObjects.Add(mobject);
                    continue;
                }

                mobject.SetGroupState(groupState);
            }
            return nonIndexedObjects;
        }

        /// <summary>
        /// Copies stored state onto each SceneObject implementing IStateSerializable whose UniqueId
        /// equals a stored entry's UniqueId, using the first match; unmatched objects keep their
        /// current state.
        /// </summary>
        public static void RestoreStaticObjects(SceneState sceneState)
        {
            var sceneObjects = Object.FindObjectsOfType<SceneObject>();
            foreach (var obj in sceneObjects)
            {
                var stateSerializable = obj as IStateSerializable;
                if(stateSerializable == null) continue;

                var state = sceneState.ObjectStates.FirstOrDefault(l => l.UniqueId == stateSerializable.UniqueId);
                if (state != null)
                {
                    stateSerializable.State = state.State;
                }
            }
        }

        /// <summary>
        /// Spawns a group still listed in sceneState only when three conditions hold: no live
        /// MovableObject has its id, its name starts with neither "CHA_" nor "CLOTH_", and its id
        /// appears in PanelState or any state in AllStates.
        /// </summary>
        public static void RestoreRemainingMovableObjects(ObjectIndexer objectIndexer, MovableObjectSpawner spawner, SceneState sceneState)
        {
            foreach (var groupState in sceneState.GroupStates)
            {
                var currentObj = ObjectIndexer.GetMovableObjectById(groupState.GroupId);
                if (!(groupState.GroupName.StartsWith("CHA_") || groupState.GroupName.StartsWith("CLOTH_")) &&  currentObj == null
                    && IsExistInOtherScene(objectIndexer, groupState.GroupId))
                {
                    spawner.InitializeFromState(groupState, SpawnReason.StateLoaderCurrentScene);
                }
            }
        }


        /// <summary>
        /// Increments the indexer's count for a group's name once per group whose item under key 0
        /// is marked Extra. It covers PanelState and every scene state except currentScene.
        /// Example: two Extra panel groups named Hat raise Hat's count by 2.
        /// </summary>
        public static void CountExtraObjectsFromOtherScenes(ObjectIndexer objectIndexer, string currentScene)
        {
            foreach (var groupState in objectIndexer.PanelState.GroupStates)
            {
                // Items is looked up by key 0; DataCollector only stores groups that contain that
                // key.
                if (groupState.Items[0].UniqueId.Extra)
                {
                    objectIndexer.IncrementCount(groupState.GroupName);
                }
            }

            foreach (var sceneKeyValue in objectIndexer.AllStates)
            {
                if (sceneKeyValue.Key == currentScene) continue;
                foreach (var groupState in sceneKeyValue.Value.GroupStates)
                {
                    if (groupState.Items[0].UniqueId.Extra)
                    {
                        objectIndexer.IncrementCount(groupState.GroupName);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys each candidate whose GUID matches a group id in the panel or any scene state,
        /// returning the rest in input order.
        /// </summary>
        public static List<MovableObject> RemoveGameDesignerObjectsInOtherScene(ObjectIndexer objectIndexer,
            IEnumerable<MovableObject> candidates)
        {
            var remainingObjects = new List<MovableObject>();
            foreach (var mobj in candidates)
            {
                if (IsExistInOtherScene(objectIndexer, mobj.UniqueId.Guid))
                {
                    SafeDestroy(mobj);
                }
                else
                {
                    remainingObjects.Add(mobj);
                }
            }

            return remainingObjects;
        }

        /// <summary>
        /// Checks PanelState first, then every SceneState in AllStates, excluding no key, and
        /// returns true on the first group whose id equals id.
        /// </summary>
        private static bool IsExistInOtherScene(ObjectIndexer objectIndexer, string id)
        {
            if (objectIndexer.PanelState.GroupStates.Any(g => g.GroupId == id))
            {
                return true;
            }

            if (objectIndexer.AllStates.Values.SelectMany(state => state.GroupStates.Where(g => g.GroupId == id))
                .Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destroys each candidate whose name the indexer reports as unavailable for creation and
        /// returns the rest in input order.
        /// </summary>
        public static List<MovableObject> RemoveGameDesignerObjectsExtraLimitIsReached(ObjectIndexer objectIndexer,
            IEnumerable<MovableObject> candidates, IItemsConfig itemsConfig)
        {
            var remainingObjects = new List<MovableObject>();
            foreach (var mobj in candidates)
            {
                bool removed = false;
                if (!objectIndexer.IsCreationSubElementAvaiable(mobj.name))
                {
                    removed = true;
                    SafeDestroy(mobj);
                }

                if (!removed)
                {
                    remainingObjects.Add(mobj);
                }
            }

            return remainingObjects;
        }

        public static List<MovableObject> RemoveGameDesignerObjectsConflictingInSlots(IEnumerable<MovableObject> candidates)
        {
            // Check if there are objects from other groups that take the slot
            var remainingObjects = new List<MovableObject>();
            foreach (var mobj in candidates)
            {
                // GetComponentInParent also searches the candidate's own components, so a slot
                // detector on the candidate itself counts too.
                var parentSlot = mobj.GetComponentInParent<SlotDropDetector>();
                if (parentSlot != null && parentSlot.AttachedUniqueId != null)
                {
                    SafeDestroy(mobj);
                }
                else
                {
                    remainingObjects.Add(mobj);
                }
            }
            return remainingObjects;
        }

        /// <summary>
        /// Only candidates that are not under any IDropDetector are tested. Five points are
        /// sampled: the collision bounds' center and the four XY corners at center z. A candidate
        /// is destroyed if any point lies in a movable-layer collider that does not belong to it.
        /// Example: center (0,0,0) and extents (1,2,3) give (0,0,0), (-1,-2,0), (-1,2,0), (1,-2,0)
        /// and (1,2,0).
        /// </summary>
        public static List<MovableObject> RemoveGameDesignerObjectsConflictingWithObjects(IEnumerable<MovableObject> candidates)
        {
            // Check if mobj is parented under slot, placing overlaps might occur
            var remainingObjects = new List<MovableObject>();
            foreach (var mobj in candidates)
            {
                var destroyed = false;
                if (mobj.GetComponentInParent<IDropDetector>() == null)
                {
                    var bounds = mobj.Collision.GetBounds();
                    Vector3[] positioningPoints =
                    {
                        bounds.center,
                        new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z),
                        new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z),
                        new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z),
                        new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z)
                    };

                    foreach (var position in positioningPoints)
                    {
                        Debug.DrawLine(mobj.transform.position, position, Color.blue, 2f);
                        // A zero-radius sphere tests whether the point lies inside a collider;
                        // hits whose parent MovableObject is mobj itself are ignored, while hits
                        // with no MovableObject parent still count.
                        var cols = Physics.OverlapSphere(position, 0, QuabeVia.Layers.MovableMask());
                        foreach (var hit in cols)
                        {
                            var candidate = hit.GetComponentInParent<MovableObject>();
                            if (mobj == candidate) continue;
                            SafeDestroy(mobj);
                            destroyed = true;
                            break;
                        }

                        // Stops sampling after a destroy so the candidate is destroyed once and is
                        // left out of the result.
                        if (destroyed) break;
                    }
                }

                if (!destroyed)
                {
                    remainingObjects.Add(mobj);
                }
            }

            return remainingObjects;
        }

        /// <summary>
        /// Object.Destroy is deferred to the end of the frame, so the object is detached first; for
        /// the rest of this frame it no longer appears under its former parent, for example a slot.
        /// </summary>
        private static void SafeDestroy(MovableObject mo)
        {
            mo.transform.parent = null;
            Object.Destroy(mo.gameObject);
        }
    }
}
