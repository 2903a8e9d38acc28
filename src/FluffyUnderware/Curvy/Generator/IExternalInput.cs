namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Provides an interface for External input sources
   /// </summary>
   public interface IExternalInput
    {
        /// <summary>
        /// true if the Input type supports Instant Property Export
        /// </summary>
        bool SupportsIPE {  get; }
    }
}
