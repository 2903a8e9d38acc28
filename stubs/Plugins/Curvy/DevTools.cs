// Stand-in for Curvy's DevTools (FluffyUnderware.DevTools): the pool settings type named by IPool in src.
namespace FluffyUnderware.DevTools
{
    /// <summary>
    /// Settings of a pool (plain declaration).
    /// </summary>
    public class PoolSettings
    {
    }
}
