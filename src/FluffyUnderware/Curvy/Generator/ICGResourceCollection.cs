using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Interface for accessing collections of resources (like Components)
    /// </summary>
   public interface ICGResourceCollection
    {
       /// <summary>
       /// Get the Count of resources in this collection
       /// </summary>
       int Count { get; }
        /// <summary>
        /// Array of resources
        /// </summary>
        Component[] ItemsArray { get; }
    }
}
