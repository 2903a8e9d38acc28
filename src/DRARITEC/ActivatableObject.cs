/*
 * Shows and hides a scene object and drives the IsVisible bool on the Animators in its hierarchy.
 * Both showing and hiding go through a MovableObject's SetVisible when the object has one, and
 * through GameObject.SetActive otherwise. The IsActive setter, Activate(bool) and the
 * parameterless methods all route to the same Activate and Deactivate, which keep _isActive in
 * step.
 */
using System.Collections;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Interfaces;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC
{
    public class ActivatableObject : SceneObject, IActivatable
    {
        protected bool _isActive;
        
        private Animator[] _animators;  

        public override void Awake()
        {
            base.Awake();
            _animators = GetComponentsInChildren<Animator>();
        }

        public virtual bool IsActive
        {
            get => _isActive;
            set
            {
                if (value)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        public virtual void Activate()
        {
            _isActive = true;
            var movableObject = GetComponent<MovableObject>();
            if (movableObject)
            {
                movableObject.SetVisible(true);
            }
            else
            {
                gameObject.SetActive(true);
            }

            // Animators are gathered again after showing, because GetComponentsInChildren without
            // includeInactive skips inactive children, and the hierarchy may have changed since
            // Awake.
            _animators = GetComponentsInChildren<Animator>();
            foreach (var anim in _animators)
            {
                anim.SetBool("IsVisible", true);
            }
        }

        /// <summary>
        /// Hides the object the same way ActualDiactivate does, but leaves _isActive unchanged.
        /// </summary>
        public void GameObjectSetActiveFalse()
        {
            var movableObject = GetComponent<MovableObject>();
            if (movableObject)
            {
                movableObject.SetVisible(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public virtual void Deactivate()
        {
            _isActive = false;
            _animators = GetComponentsInChildren<Animator>();
            // With no animators there is nothing to animate, so the object is hidden directly.
            if (_animators.Length == 0)
            {
                ActualDiactivate();
                return;
            }

            foreach (var anim in _animators)
            {
                anim.SetBool("IsVisible", false);
                ActualDiactivate();
            }
        }

        private void StateExit(Animator arg1, AnimatorStateInfo arg2, int arg3)
        {
            if (!_isActive)
            {
                ActualDiactivate();
            }
        }

        private void ActualDiactivate()
        {
            var movableObject = GetComponent<MovableObject>();
            if (movableObject)
            {
                movableObject.SetVisible(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(2f);
            ActualDiactivate();
        }

        /// <summary>
        /// Callers going through IActivatable get a method instead of the property; both read
        /// _isActive.
        /// </summary>
        bool IActivatable.IsActive()
        {
            return _isActive;
        }

        /// <summary>
        /// Activates, or deactivates when passed false.
        /// </summary>
        public void Activate(bool active)
        {
            if (active)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }
    }
}
