/*
 * Interactive object that exposes the color set in the inspector through IColor.
 */
using DRARITEC.Bears3.Location.Painter;
using QuabeVia.Manipulation;
using UnityEngine;

namespace DRARITEC.Manipulation
{
    class ColorsController : InteractiveObjectController, IColor
    {
        [SerializeField] private Color _color;
        public Color Color { get { return _color; } }
    }
}
