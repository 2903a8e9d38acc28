using UnityEngine;

namespace DRARITEC.Bears3.Location
{
    public partial struct Cube
    {
        /// <summary>
        /// The corners of the box of this size around center: max and min.
        /// </summary>
        private void MaxMin(Vector3 center, ref Vector3 max, ref Vector3 min)
        {
            max = center + _size / 2f;
            min = center - _size / 2f;
        }
    }
}
