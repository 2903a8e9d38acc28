using UnityEngine;
using UnityEngine.XR.iOS;

namespace DRARITEC.Common
{
    public class ARUtils
    {
        /// <summary>
        /// Корректно проставляет позицию, ротацию и зону действия плоскости на основе параметров якоря
        /// </summary>
        /// <param name="plane">плоскость, которую трансформировать</param>
        /// <param name="arPlaneAnchor">экземпляр якоря</param>
        /// <returns>модифицированный экземпляр плоскости</returns>
        public static GameObject UpdatePlaneWithAnchorTransform(GameObject plane, ARPlaneAnchor arPlaneAnchor)
        {
            //плоскость лежит где ей рассказал ваш шаман, технику безопасности не нарушать!
            plane.transform.position = UnityARMatrixOps.GetPosition(arPlaneAnchor.transform);
            // The anchor fixes the world pose. The child mesh below is then fitted to the extent
            // and centre inside that pose.
            plane.transform.rotation = UnityARMatrixOps.GetRotation(arPlaneAnchor.transform);

            //после получения информации о том, где она долджна лежать, лишь немного пододвинем её, чтобы не разъезжалась от центра
            MeshFilter meshFilter = plane.GetComponentInChildren<MeshFilter>();
            if (meshFilter != null)
            {
                // The 0.1 factor matches extents to a mesh whose default size is ten units per
                // side, as a Unity plane is. An extent of 2 × 1 gives a scale of 0.2 × 0.1.
                meshFilter.gameObject.transform.localScale = new Vector3(arPlaneAnchor.extent.x * 0.1f, arPlaneAnchor.extent.y * 0.1f, arPlaneAnchor.extent.z * 0.1f);
                // Z is negated to convert the anchor's right-handed centre into Unity's
                // left-handed space.
                meshFilter.gameObject.transform.localPosition = new Vector3(arPlaneAnchor.center.x, arPlaneAnchor.center.y, -arPlaneAnchor.center.z);
            }
            return plane;
        }
    }
}
