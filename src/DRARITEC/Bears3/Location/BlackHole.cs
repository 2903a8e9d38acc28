/*
 * Trigger volume that removes entering objects: characters return to their panel, and any other
 * movable object is destroyed.
 */
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Bears3.Location
{
    public class BlackHole : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            DestroyObj(other.gameObject);
        }

        private void DestroyObj(GameObject go)
        {
            // The parent lookup lets a child collider resolve to the object that owns it.
            MovableObject mo = go.GetComponentInParent<MovableObject>();
            if (mo is CharacterMovableObject)
            {
                mo.ReturnToPanel();
            }
            else
            {
                Destroy(mo.gameObject);
            }
        }
    }
}
