namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Defines a Module that can be passed as an Input to other modules
   /// </summary>
   public interface IOnRequestProcessing
    {
        /// <summary>
        /// Returns the requested Data
        /// </summary>
        /// <param name="requestedBy">The ModuleInputSlot that requests the data</param>
        /// <param name="requestedSlot">The ModuleOutputSlot that is asked for the data</param>
        /// <param name="requests">Requested Data</param>
        /// <returns>An array representing the requested data (maybe empty if nothing could be returned)</returns>
        CGData[] OnSlotDataRequest(CGModuleInputSlot requestedBy, CGModuleOutputSlot requestedSlot, params CGDataRequestParameter[] requests);

    }
}
