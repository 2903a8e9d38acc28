/*
 * A movable sword whose blade material and line colour follow interaction results. On each
 * InteractionDrop state change it asks for the interaction with either involved object, then
 * applies the ColorBlade whose material name equals the result's ObjectState. State saves that
 * material name and applies the same lookup when restored.
 */
using DRARITEC.Manipulation.Controllers;
using System.Collections.Generic;
using UnityEngine;
using DRARITEC.Manipulation.Drop;
using DRARITEC.State;
using DRARITEC.Config;
using System;
namespace DRARITEC
{
    public class LaserSword : MovableObject
    {
        [SerializeField]
        private MeshRenderer _meshRenderer;
        [SerializeField]
        private LineRenderer _lineRenderer;

        [SerializeField]
        private List<ColorBlade> _colorBlade;

        protected override void Start()
        {
            base.Start();
            InteractionDrop.OnStateChangedCallback += OnStateChangedCallback;
        }

        private void OnStateChangedCallback(InteractionDropDetector obj)
        {
            InteractionResult interactionResult = GetInteractionWith(obj.MovableObject.name);
            // Falls back to the other object when the first one gives no interaction.
            if (interactionResult == InteractionResult.NoInteraction)
                interactionResult = GetInteractionWith(obj.OtherObjetc.name);
            ColorBlade blade = _colorBlade.Find(c => c.material.name == interactionResult.ObjectState);
            _meshRenderer.material = blade.material;
            Color color = blade.color;
            _lineRenderer.endColor = color;
            _lineRenderer.startColor = color;
        }

        public override ObjectState State
        {
            get
            {
                ObjectState state = base.State;
                // Unity adds " (Instance)" to the name of a material copied through .material.
                // Stripping it lets the saved name match the ColorBlade entries on restore.
                state.Add("ColorBlade", _meshRenderer.material.name.Replace(" (Instance)", string.Empty));
                return state;
            }
            set
            {
                base.State = value;
                ColorBlade blade = _colorBlade.Find(c => c.material.name == (string)value["ColorBlade"]);
                _meshRenderer.material = blade.material;
                Color color = blade.color;
                _lineRenderer.endColor = color;
                _lineRenderer.startColor = color;
            }
        }
    }

    [Serializable]
    public class ColorBlade
    {
        public Material material;
        public Color color;
    }
}
