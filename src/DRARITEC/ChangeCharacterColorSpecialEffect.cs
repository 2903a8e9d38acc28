/*
 * Tints a character's head, body, tail and ear materials toward a colour, then back to white after
 * a delay, and then removes itself. A configured instance acts as a template.
 * ApplyEffect(GameObject) adds a fresh copy of this component to the target and passes it the
 * template's colour and cooldown, so the template is not changed or destroyed. The copy reads the
 * target's CharacterMovableObject, runs one coroutine, and destroys itself once white has been
 * requested.
 */
using System;
using System.Collections;
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC
{
    /// <summary>
    /// изменяет цвет персонажа на время заданное параметром cooldown
    /// </summary>
    public class ChangeCharacterColorSpecialEffect : MonoBehaviour, ICharacterSpetialEffect
    {
        [SerializeField] private Color _color;

        /// <summary>
        /// Seconds the coroutine waits between requesting the tint and requesting white. The wait
        /// is counted from when the one-second colour tweens start, not from when they finish.
        /// </summary>
        [SerializeField] private float _cooldown;

        private CharacterMovableObject _character;

        public void ApplyEffect(GameObject go)
        {
            var effect = go.AddComponent<ChangeCharacterColorSpecialEffect>();

            effect.ApplyEffect(_color, _cooldown);
        }

        public void ApplyEffect(Color color, float cooldown)
        {
            _color = color;
            _cooldown = cooldown;
            // Needs a CharacterMovableObject on the same GameObject, because ChangeCharacterColor
            // reads Head and Ears from it without a null check.
            _character = gameObject.GetComponent<CharacterMovableObject>();

            StartCoroutine(WaitAndResetColor());
        }

        private IEnumerator WaitAndResetColor()
        {
            ChangeCharacterColor(_color);

            yield return new WaitForSeconds(_cooldown);

            ChangeCharacterColor(Color.white);

            Destroy(this);
        }

        private void ChangeCharacterColor(Color color)
        {
            foreach (Material m in _character.Head.materials)
            {
                m.DOColor(color, "_TintColor", 1f);
            }

            if (_character.Body)
            {
                foreach (Material m in _character.Body.materials)
                {
                    // Only body materials whose name contains "Body" are tinted; other materials
                    // on the body renderer keep their colour.
                    if (m.name.Contains("Body"))
                    {
                        m.DOColor(color, "_TintColor", 1f);
                    }
                }
            }

            if (_character.Tail)
            {
                foreach (Material m in _character.Tail.materials)
                {
                    m.DOColor(color, "_TintColor", 1f);
                }
            }

            // The first ear stands in for the whole array; a null first entry or an empty array
            // skips every ear.
            if (_character.Ears.Length > 0 && _character.Ears[0])
            {
                foreach (SkinnedMeshRenderer r in _character.Ears)
                {
                    foreach (Material m in r.materials)
                    {
                        m.DOColor(color, "_TintColor", 1f);
                    }
                }
            }
        }
    }
}
