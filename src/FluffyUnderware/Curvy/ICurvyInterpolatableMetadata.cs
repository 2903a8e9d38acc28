using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// Interface for ScriptableObject metadatainterpolators
   /// </summary>
   public interface ICurvyInterpolatableMetadata : ICurvyMetadata
    {
       /// <summary>
       /// The current metadata value, as an object.
       /// </summary>
       object Value { get; }
       /// <summary>
       /// Interpolates the Metadata with another object
       /// </summary>
       /// <param name="b">The target obejct</param>
       /// <param name="f">The interpolation factor</param>
        /// <returns>A new instance containing the interpolated value</returns>
        object InterpolateObject(ICurvyMetadata  b, float f);
    }

   /// <summary>
   /// Interface for ScriptableObject metadatainterpolators
   /// </summary>
   /// <typeparam name="U">Metadata type</typeparam>
   public interface ICurvyInterpolatableMetadata<U>:ICurvyInterpolatableMetadata
    {
       /// <summary>
        /// Interpolates the Metadata with another value
        /// </summary>
        /// <param name="b">The target value</param>
        /// <param name="f">The interpolation factor</param>
        /// <returns>A new instance containing the interpolated value</returns>
        U Interpolate(ICurvyMetadata b, float f);
    }
}
