// Stand-in helper shared by the plug-in stand-ins: runs their delayed answers over the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Plugins
{
    /// <summary>
    /// Hidden object "[Plugins]" kept across scene loads. A native dialog, ad, video or store
    /// answers on a later frame, never inside the call that asked; this runner calls those answers
    /// once their time (real time, not scaled) has passed.
    /// </summary>
    internal sealed class PluginRunner : MonoBehaviour
    {
        private sealed class Pending
        {
            public float Due;
            public int Frame;
            public Action Action;
        }

        private static PluginRunner _instance;

        private readonly List<Pending> _pending = new List<Pending>();
        private float _time;

        /// <summary>
        /// Calls the action once the given seconds of real time have passed, at the earliest on
        /// the next frame.
        /// </summary>
        internal static void After(float seconds, Action action)
        {
            if (_instance == null)
            {
                var go = new GameObject("[Plugins]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PluginRunner>();
            }
            _instance._pending.Add(new Pending { Due = _instance._time + seconds, Frame = Time.frameCount, Action = action });
        }

        private void Update()
        {
            _time += Time.unscaledDeltaTime;
            var due = _pending.FindAll(p => p.Due <= _time && p.Frame < Time.frameCount);
            _pending.RemoveAll(due.Contains);
            foreach (var p in due)
            {
                try
                {
                    p.Action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
