/*
 * Empty class used as the value type of ItemInfo's Creations dictionary.
 */
namespace DRARITEC.Config
{
    public class Creation
    {
    }
}
