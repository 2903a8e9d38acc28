/*
 * Plays the animator's Play trigger only when the item generator reports it can generate and an
 * animator is assigned. It does not call the generator itself.
 */
using DRARITEC.Manipulation.Generators;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class HotDogMachine : SceneObject {
        [SerializeField]
        private ItemsGenerator _generator;
        [SerializeField]
        private Animator _animator;

        public void GenerateHotDog() {
            if (_generator.CanGenerate() && _animator) {
                _animator.SetTrigger("Play");
            }
        }
    }
}
