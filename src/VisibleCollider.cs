/*
 * Draws this object's BoxCollider as a green wire cube in the Scene view, sized as twice the world
 * vector from its min corner to its center.
 */
using UnityEngine;

public class VisibleCollider : MonoBehaviour
{
	private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        BoxCollider c = GetComponent("BoxCollider") as BoxCollider;
        Vector3 corner = c.center - c.size / 2;
        corner = c.transform.TransformPoint(corner);
        Vector3 center = c.transform.TransformPoint(c.center);
        Gizmos.DrawWireCube(center, (center - corner) * 2);
    }
}
