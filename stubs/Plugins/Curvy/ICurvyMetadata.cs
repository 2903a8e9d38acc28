// Stand-in for Curvy (FluffyUnderware.Curvy): the metadata interface named by the Curvy files in src.
namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// Metadata of a spline control point (plain declaration).
    /// </summary>
    public interface ICurvyMetadata
    {
    }
}
