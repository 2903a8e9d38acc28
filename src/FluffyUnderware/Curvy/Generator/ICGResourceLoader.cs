using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Interface for classes allowing for create and destroy resources
    /// </summary>
   public interface ICGResourceLoader 
    {
       /// <summary>
        /// Returns an empty Resource (UnityObject or Module)
        /// </summary>
        /// <param name="context">SerializedProperty path that is asking</param>
         /// <param name="module">Calling Module</param>
        /// <returns></returns>
        Component Create(CGModule module, string context);

        /// <summary>
        /// Destroys a Resource
        /// </summary>
        /// <param name="context">SerializedProperty path that is asking</param>
         /// <param name="module">Calling Module</param>
        /// <param name="kill">FALSE: Resource got unreferenced by the module and can be deleted, TRUE: Module gets destroyed and resource has to gbe deleted</param>
        void Destroy(CGModule module, Component obj, string context, bool kill);
    }
}
