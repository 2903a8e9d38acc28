/*
 * Stores a colour's r, g and b as plain fields; alpha is dropped, and ToColor rebuilds the colour
 * with alpha 1.
 */
using UnityEngine;

namespace DRARITEC.State
{
    public struct SerializedColorRGB
    {
        public float r;
        public float g;
        public float b;

        public SerializedColorRGB(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
        }

        public Color ToColor() => new Color(r, g, b);
    }
}
