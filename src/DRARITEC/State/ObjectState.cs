/*
 * Holds one object's saved fields, with arbitrary values stored under string keys.
 */
using System.Collections.Generic;

namespace DRARITEC.State
{
    public class ObjectState : Dictionary<string, object>
    {
    }
}
