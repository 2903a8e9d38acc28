/*
 * Named Unity layers resolved lazily. Each Layer stores only its name at construction, then looks
 * up its layer index and bit mask on the first read of LayerIndex or Mask and caches both. The
 * static helpers OR several masks together into combined masks named for ground, movable and
 * clickable objects.
 */
using System;
using UnityEngine;

namespace QuabeVia
{
    public static class Layers
    {
        public class Layer
        {
            private readonly string _name;

            private int _index;

            private int _mask;

            /// <summary>
            /// Guards Init so the two lookups run only once per Layer.
            /// </summary>
            private bool _inited;

            public Layer(string name)
            {
                _name = name;
                _inited = false;

                if (_index == -1) {
                    throw new Exception("No layer specified for " + name); }
            }

            private void Init()
            {
                if (_inited) {
                    return; }
                // An unknown name gives index -1 from NameToLayer and adds no bit to the mask, so
                // a missing layer yields mask 0 rather than an error.
                _index = LayerMask.NameToLayer(_name);
                _mask = LayerMask.GetMask(_name);
                _inited = true;
            }

            public string Name
            {
                get { return _name; }
            }

            public int LayerIndex
            {
                get
                {
                    Init();

                    return _index;
                }
            }

            public int Mask
            {
                get
                {
                    Init();

                    return _mask;
                }
            }

            public override string ToString()
            {
                return _name;
            }
        }
        
        public static readonly Layer Default = new Layer("Default");

        public static readonly Layer IgnoreRaycast = new Layer("Ignore Raycast");

        public static readonly Layer Water = new Layer("Water");

        public static readonly Layer UI = new Layer("UI");

        public static readonly Layer Static = new Layer("Static");

        public static readonly Layer Tap = new Layer("Tap");

        public static readonly Layer Drag = new Layer("Drag");

        public static readonly Layer Drop = new Layer("Drop");

        public static readonly Layer Characters = new Layer("Characters");

        public static readonly Layer CharStand = new Layer("CharStand");

        public static readonly Layer SpaceChecker = new Layer("SpaceChecker");

        public static readonly Layer Props = new Layer("Props");

        public static readonly Layer Props3D = new Layer("Props3D");

        public static int GroundMask()
        {
            // Default is layer 0, bit 1. If Static were layer 8 (bit 256), the result would be
            // 257, and any layer missing from the project contributes 0.
            return Default.Mask | Static.Mask;
        }

        public static int MovableMask()
        {
            return Characters.Mask | Props.Mask | Props3D.Mask;
        }

        public static int ClickMask()
        {
            return UI.Mask | Characters.Mask | Drop.Mask | Drag.Mask | Tap.Mask | Props.Mask | Props3D.Mask;
        }
    }
}
