// Stand-in for the Unity engine: running coroutines frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the running coroutines and resumes each when what it waits for has happened.</summary>
    internal static class Coroutines
    {
        internal enum WaitKind
        {
            Frame,
            Seconds,
            EndOfFrame,
            Coroutine,
            Operation
        }

        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static int _endOfFrameTick;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.GameObjectOwner == null || !owner.GameObjectOwner.activeInHierarchy || owner.GameObjectOwner.SceneHandle == 0)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.Owner = owner;
            co.Routine = routine;
            co.Stack.Push(routine);
            _running.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                co.WaitFrame = Time.frameCount;
                co.WaitTarget = null;
                if (yielded is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds seconds)
                {
                    co.Wait = WaitKind.Seconds;
                    co.WaitUntilTime = Time.time + seconds.Seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.Wait = WaitKind.EndOfFrame;
                    co.WaitTick = _endOfFrameTick;
                }
                else if (yielded is Coroutine other)
                {
                    co.Wait = WaitKind.Coroutine;
                    co.WaitTarget = other;
                }
                else if (yielded is AsyncOperation operation)
                {
                    co.Wait = WaitKind.Operation;
                    co.WaitTarget = operation;
                }
                else
                {
                    // Any other value, null included, resumes after the next frame's Update;
                    // unlike Unity, no other yield instruction gets a timing of its own here.
                    co.Wait = WaitKind.Frame;
                }
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.Done = true;
            co.Stack.Clear();
            _running.Remove(co);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case WaitKind.Frame:
                    return Time.frameCount > co.WaitFrame;
                case WaitKind.Seconds:
                    return Time.frameCount > co.WaitFrame && Time.time >= co.WaitUntilTime;
                case WaitKind.Coroutine:
                    return ((Coroutine)co.WaitTarget).Done;
                case WaitKind.Operation:
                    return ((AsyncOperation)co.WaitTarget).isDone;
                default:
                    return false;
            }
        }

        /// <summary>The frame's coroutine phase (after Update).</summary>
        internal static void RunFramePhase()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (!co.Done && Ready(co))
                {
                    Advance(co);
                }
            }
        }

        /// <summary>Resumes the coroutines waiting for the end of the frame.</summary>
        internal static void RunEndOfFramePhase()
        {
            _endOfFrameTick++;
            foreach (Coroutine co in _running.ToArray())
            {
                if (!co.Done && co.Wait == WaitKind.EndOfFrame && co.WaitTick < _endOfFrameTick)
                {
                    Advance(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co.Owner == (object)owner && co.Routine == routine)
                {
                    Finish(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.Owner == (object)owner)
            {
                Finish(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co.Owner == (object)owner)
                {
                    Finish(co);
                }
            }
        }

        internal static void Reset()
        {
            _running.Clear();
            _endOfFrameTick = 0;
        }
    }
}
