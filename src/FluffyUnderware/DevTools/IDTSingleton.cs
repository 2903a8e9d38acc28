using UnityEngine;

namespace FluffyUnderware.DevTools
{
    /// <summary>
    /// Interface implemented by scripts derived from DTSingletonMonobehaviour
    /// </summary>
    public interface IDTSingleton
    {
        /// <summary>
        /// Called when a second instance of a singleton loads, so it can be merged into the
        /// existing one.
        /// </summary>
        void MergeDoubleLoaded(IDTSingleton newInstance);
    }
}
