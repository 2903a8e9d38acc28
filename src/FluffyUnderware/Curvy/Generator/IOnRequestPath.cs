namespace FluffyUnderware.Curvy.Generator
{
    /// <summary>
    /// Defines a PathModule that can be passed as an Input to other modules
   /// </summary>
    public interface IOnRequestPath : IOnRequestProcessing
    {

        /// <summary>
        /// The Final Length
        /// </summary>
        float PathLength { get; }
        /// <summary>
        /// TRUE if the Path is closed
        /// </summary>
        bool PathIsClosed { get; }
    }
}
