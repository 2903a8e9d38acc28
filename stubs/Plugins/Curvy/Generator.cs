// Stand-in for Curvy (FluffyUnderware.Curvy.Generator): the generator types named by the Curvy files in src.
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// A generator module (plain declaration).
    /// </summary>
    public class CGModule : MonoBehaviour
    {
    }

    /// <summary>
    /// Data passed between generator modules (plain declaration).
    /// </summary>
    public class CGData
    {
    }

    /// <summary>
    /// A module's input slot (plain declaration).
    /// </summary>
    public class CGModuleInputSlot
    {
    }

    /// <summary>
    /// A module's output slot (plain declaration).
    /// </summary>
    public class CGModuleOutputSlot
    {
    }

    /// <summary>
    /// A parameter of a data request between modules (plain declaration).
    /// </summary>
    public class CGDataRequestParameter
    {
    }
}
