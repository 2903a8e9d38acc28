using System;

namespace FluffyUnderware.Curvy.Utils
{
    /// <summary>
    /// Defines the coordinate space for serializing positions 
    /// </summary>
   [Serializable]
    public enum CurvySerializationSpace
    {
        /// <summary>
        /// Serialize positions to World Space
        /// </summary>
        World,
        /// <summary>
        /// Serialize positions to local Spline space. 
        /// </summary>
        Self,
        /// <summary>
        /// Serialize positions to local World SPline space
        /// </summary>
        WorldSpline
    }
    
}
