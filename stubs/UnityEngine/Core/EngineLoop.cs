// Stand-in for the Unity engine: the frame loop, the live objects and their life cycle.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's frame and the bookkeeping of live objects. Other subsystems of the stand-in hook into the
    /// frame by implementing the partial methods below in their own files.
    /// </summary>
    internal static partial class EngineLoop
    {
        static partial void InputStep();
        static partial void InputReset();
        static partial void PhysicsStep();
        static partial void PhysicsReset();
        static partial void AnimationStep();
        static partial void AnimationReset();
        static partial void AudioStep();
        static partial void AudioReset();
        static partial void UiReset();

        private sealed class PendingDestroy
        {
            internal Object Target;
            internal float Due;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly HashSet<GameObject> _registered = new HashSet<GameObject>();
        private static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();

        /// <summary>Adds a GameObject that is in a scene to the live objects.</summary>
        internal static void Register(GameObject go)
        {
            if (_registered.Add(go))
            {
                _objects.Add(go);
            }
        }

        private static void Unregister(GameObject go)
        {
            if (_registered.Remove(go))
            {
                _objects.Remove(go);
            }
        }

        /// <summary>Live GameObjects in loaded scenes, in creation order (a snapshot).</summary>
        internal static List<GameObject> LiveGameObjects()
        {
            List<GameObject> list = new List<GameObject>(_objects.Count);
            foreach (GameObject go in _objects)
            {
                if (!go.IsDestroyed && go.SceneHandle != 0)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        /// <summary>Components of live objects in loaded scenes, in creation order of their objects (a snapshot).</summary>
        internal static List<Component> LiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in _objects)
            {
                if (go.IsDestroyed || go.SceneHandle == 0)
                {
                    continue;
                }
                foreach (Component c in go.Components)
                {
                    if (!c.IsDestroyed)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        /// <summary>What FindObjectsOfType returns: active GameObjects, or components (any type or interface) on them.</summary>
        internal static IEnumerable<Object> FindLiveObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in LiveGameObjects())
                {
                    if (go.activeInHierarchy)
                    {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (Component c in LiveComponents())
            {
                if (type.IsInstanceOfType(c) && c.GameObjectOwner.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool runMessages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.TransformComponent;
            }
            if (type == typeof(RectTransform))
            {
                return go.TransformComponent as RectTransform ?? go.UpgradeToRectTransform();
            }
            foreach (RequireComponent require in (RequireComponent[])Attribute.GetCustomAttributes(type, typeof(RequireComponent), true))
            {
                if (go.GetComponent(require.m_Type0) == null)
                {
                    AddComponent(go, require.m_Type0, runMessages);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            SerializedFields.FillDefaults(component);
            component.GameObjectOwner = go;
            go.Components.Add(component);
            if (runMessages && go.SceneHandle != 0 && go.activeInHierarchy)
            {
                if (DeferredActivations != null)
                {
                    DeferredActivations.Add(go.TransformComponent);
                }
                else
                {
                    Activate(component);
                }
            }
            return component;
        }

        /// <summary>Awake (once) then OnEnable (if an enabled behaviour) for a component whose object is active.</summary>
        private static void Activate(Component c)
        {
            if (!c.Awoken)
            {
                c.Awoken = true;
                Messages.Invoke(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.EnableNotified && !b.IsDestroyed && b.GameObjectOwner.activeInHierarchy)
            {
                b.EnableNotified = true;
                Messages.Invoke(b, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.EnableNotified)
            {
                c.EnableNotified = false;
                Messages.Invoke(c, "OnDisable");
            }
        }

        /// <summary>Sends Awake/OnEnable to a newly active tree (parents first), or OnDisable to a newly inactive one.</summary>
        internal static void HierarchyActivityChanged(GameObject go, bool wasActive)
        {
            if (go.SceneHandle == 0 || go.IsDestroyed)
            {
                return;
            }
            bool nowActive = go.activeInHierarchy;
            if (nowActive == wasActive)
            {
                return;
            }
            if (nowActive)
            {
                ActivateTree(go.TransformComponent);
            }
            else
            {
                DeactivateTree(go.TransformComponent);
            }
        }

        /// <summary>
        /// Set while a scene's content is being built: as when the engine loads a scene, Awake and
        /// OnEnable wait until the whole scene exists, then run in the order the objects were made.
        /// </summary>
        internal static List<Transform> DeferredActivations;

        /// <summary>Activates every object of the tree that is active in the hierarchy.</summary>
        internal static void ActivateTree(Transform root)
        {
            if (DeferredActivations != null)
            {
                DeferredActivations.Add(root);
                return;
            }
            ActivateTreeNow(root);
        }

        private static void ActivateTreeNow(Transform root)
        {
            if (root.IsDestroyed || !root.GameObjectOwner.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in root.GameObjectOwner.Components.ToArray())
            {
                if (!c.IsDestroyed && root.GameObjectOwner.activeInHierarchy)
                {
                    Activate(c);
                }
            }
            foreach (Transform child in root.Children.ToArray())
            {
                ActivateTreeNow(child);
            }
        }

        /// <summary>OnDisable for the tree that just became inactive; children already inactive by themselves are left alone.</summary>
        private static void DeactivateTree(Transform root)
        {
            foreach (Component c in root.GameObjectOwner.Components.ToArray())
            {
                if (!c.IsDestroyed)
                {
                    Deactivate(c);
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                    }
                }
            }
            foreach (Transform child in root.Children.ToArray())
            {
                if (child.GameObjectOwner.activeSelf)
                {
                    DeactivateTree(child);
                }
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b)
        {
            GameObject go = b.GameObjectOwner;
            if (go == null || go.SceneHandle == 0 || b.IsDestroyed || !go.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.Target = target;
            pending.Due = Time.time + (delay < 0f ? 0f : delay);
            _destroys.Add(pending);
        }

        /// <summary>Destroys now: OnDisable, then OnDestroy for what was awake, then the object is gone (== null).</summary>
        internal static void DestroyNow(Object target)
        {
            if (target.IsDestroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                List<Transform> tree = go.TransformComponent.SelfAndDescendants();
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go.TransformComponent);
                }
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.GameObjectOwner.Components.ToArray())
                    {
                        EndComponent(c);
                    }
                }
                if (go.TransformComponent.ParentTransform != null)
                {
                    go.TransformComponent.ParentTransform.Children.Remove(go.TransformComponent);
                    go.TransformComponent.ParentTransform = null;
                }
                foreach (Transform t in tree)
                {
                    GameObject member = t.GameObjectOwner;
                    foreach (Component c in member.Components)
                    {
                        c.IsDestroyed = true;
                    }
                    member.IsDestroyed = true;
                    Unregister(member);
                }
                return;
            }
            if (target is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Deactivate(component);
                EndComponent(component);
                component.IsDestroyed = true;
                component.GameObjectOwner?.Components.Remove(component);
                return;
            }
            if (target is ScriptableObject)
            {
                Messages.Invoke(target, "OnDisable");
                Messages.Invoke(target, "OnDestroy");
            }
            target.IsDestroyed = true;
        }

        private static void EndComponent(Component c)
        {
            if (c.IsDestroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                Invokes.Cancel(mb);
            }
            if (c.Awoken)
            {
                c.Awoken = false;
                Messages.Invoke(c, "OnDestroy");
            }
        }

        /// <summary>Sends a message to every awake component of the active objects (OnApplicationQuit, pause, focus).</summary>
        internal static void BroadcastToAll(string message, object argument)
        {
            foreach (Component c in LiveComponents())
            {
                if (c.Awoken && !c.IsDestroyed && c.GameObjectOwner.activeInHierarchy)
                {
                    Messages.Invoke(c, message, argument);
                }
            }
        }

        private static void CallOnBehaviours(string message, bool startedOnly)
        {
            foreach (Component c in LiveComponents())
            {
                if (c is Behaviour b && b.isActiveAndEnabled && (!startedOnly || b.Started) && Messages.Has(b.GetType(), message))
                {
                    Messages.Invoke(b, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (Component c in LiveComponents())
            {
                if (c is Behaviour b && !b.Started && b.isActiveAndEnabled)
                {
                    b.Started = true;
                    System.Reflection.MethodInfo start = Messages.Find(b.GetType(), "Start", false);
                    if (start == null)
                    {
                        continue;
                    }
                    object result = Messages.Call(b, start, null);
                    if (result is System.Collections.IEnumerator routine && b is MonoBehaviour mb)
                    {
                        Coroutines.Start(mb, routine);
                    }
                }
            }
        }

        /// <summary>One frame, in the engine's order.</summary>
        internal static void Step(float dt)
        {
            Time.Advance(dt);
            InputStep();
            SceneManager.ProcessPending();
            // FixedUpdate runs exactly once per frame whatever dt is, and only on behaviours whose
            // Start ran in an earlier frame, since RunStarts comes later; Unity runs it zero or
            // more times a frame at its fixed timestep and calls Start before a behaviour's first
            // FixedUpdate.
            CallOnBehaviours("FixedUpdate", true);
            PhysicsStep();
            RunStarts();
            CallOnBehaviours("Update", true);
            Coroutines.RunFramePhase();
            Invokes.Run();
            AnimationStep();
            CallOnBehaviours("LateUpdate", true);
            AudioStep();
            Coroutines.RunEndOfFramePhase();
            // Destroys due this frame run after the end-of-frame coroutines, so those still see
            // the objects alive; Unity destroys them before rendering, which comes before
            // WaitForEndOfFrame resumes.
            RunDueDestroys();
        }

        private static void RunDueDestroys()
        {
            foreach (PendingDestroy pending in _destroys.ToArray())
            {
                if (pending.Due <= Time.time)
                {
                    _destroys.Remove(pending);
                    DestroyNow(pending.Target);
                }
            }
        }

        /// <summary>Destroys everything and clears every subsystem's static state.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.IsDestroyed && go.TransformComponent.ParentTransform == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _registered.Clear();
            _destroys.Clear();
            Coroutines.Reset();
            Invokes.Reset();
            InputReset();
            PhysicsReset();
            AnimationReset();
            AudioReset();
            UiReset();
        }
    }
}
