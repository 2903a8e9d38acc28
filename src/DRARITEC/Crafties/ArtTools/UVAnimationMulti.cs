/*
 * Supplies UVAnimation with one local transform channel of the inherited _animatedNode, picked by
 * the serialized _attribute through the GetValue override. Translation and scale are read straight
 * from localPosition and localScale.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace DRARITEC.Crafties.ArtTools
{
    internal class UVAnimationMulti : UVAnimation
    {
        public enum AnimatedAttribute
        {
            TranslateX,
            TranslateY,
            TranslateZ,
            RotateX,
            RotateY,
            RotateZ,
            ScaleX,
            ScaleY,
            ScaleZ
        }

        [SerializeField] private AnimatedAttribute _attribute;

        protected override float GetValue() {
            switch (_attribute) {
                case AnimatedAttribute.TranslateX:
                    return _animatedNode.transform.localPosition.x;
                case AnimatedAttribute.TranslateY:
                    return _animatedNode.transform.localPosition.y;
                case AnimatedAttribute.TranslateZ:
                    return _animatedNode.transform.localPosition.z;
                case AnimatedAttribute.RotateX:
                    // Rotation channels come from eulerAngles, which are in degrees from 0 to 360,
                    // so a rotation of -30 about an axis reads as 330.
                    return _animatedNode.transform.localRotation.eulerAngles.x;
                case AnimatedAttribute.RotateY:
                    return _animatedNode.transform.localRotation.eulerAngles.y;
                case AnimatedAttribute.RotateZ:
                    return _animatedNode.transform.localRotation.eulerAngles.z;
                case AnimatedAttribute.ScaleX:
                    return _animatedNode.transform.localScale.x;
                case AnimatedAttribute.ScaleY:
                    return _animatedNode.transform.localScale.y;
                case AnimatedAttribute.ScaleZ:
                    return _animatedNode.transform.localScale.z;
                // An enum value outside the listed members falls back to the local X position, the
                // same as TranslateX.
                default:
                    return _animatedNode.transform.localPosition.x;
            }
        }
    }
}
