/*
 * Re-raises Unity's 2D trigger enter and exit messages as events carrying the other object; these
 * messages come only from trigger colliders, and with no subscribers nothing happens.
 */
using System;
using UnityEngine;

namespace DRARITEC.UI
{
    public class CollisionUI : MonoBehaviour
    {
        public event Action<GameObject> CollisionEnter;
        public event Action<GameObject> CollisionExit;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (CollisionEnter != null)
            {
                CollisionEnter.Invoke(collision.gameObject);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (CollisionExit != null)
            {
                CollisionExit.Invoke(collision.gameObject);
            }
        }
    }
}
