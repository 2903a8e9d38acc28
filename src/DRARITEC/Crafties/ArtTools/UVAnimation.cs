using UnityEngine;

namespace DRARITEC.Crafties.ArtTools
{
    /// <summary>
    /// Scrolls the texture of this object's material by a value read every frame, by default the
    /// local X position of an animated node, so that an animation moving the node drives the UVs.
    /// </summary>
    public class UVAnimation : MonoBehaviour
    {
        [SerializeField] protected GameObject _animatedNode;

        /// <summary>
        /// Texture offset per unit of the value.
        /// </summary>
        [SerializeField] private Vector2 _offsetPerUnit = Vector2.right;

        private Material _material;

        private void Start() {
            _material = GetComponent<Renderer>().material;
        }

        private void LateUpdate() {
            _material.mainTextureOffset = _offsetPerUnit * GetValue();
        }

        protected virtual float GetValue() {
            return _animatedNode.transform.localPosition.x;
        }
    }
}
