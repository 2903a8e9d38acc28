using UnityEngine;

public class VisibleCollider : MonoBehaviour
{
	private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Throws in the editor if the object has no BoxCollider.
        BoxCollider c = GetComponent("BoxCollider") as BoxCollider;
        // Takes one corner in local space and transforms both the corner and the centre, so the
        // drawn box picks up the transform's scale. Rotation is not shown, because the wire cube
        // stays axis-aligned.
        Vector3 v3 = c.center - c.size / 2;
        v3 = c.transform.TransformPoint(v3);
        Vector3 v31 = c.transform.TransformPoint(c.center);
        Gizmos.DrawWireCube(v31, (v31 - v3) * 2);
    }
}
