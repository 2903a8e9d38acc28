/*
 * Serializable identity value compared field by field on Name, Guid and Extra; the == and !=
 * operators use the same comparison.
 */
using System;

namespace DRARITEC.State
{
    [Serializable]
    public struct UniqueId
    {
        public string Name;
        public string Guid;
        public bool Extra;
        
        public override bool Equals(object obj)
        {
            // A boxed object of any other type compares unequal.
            return obj is UniqueId && Equals((UniqueId) obj);
        }

        public bool Equals(UniqueId other)
        {
            return Name == other.Name && Guid == other.Guid && Extra == other.Extra;
        }

        public static bool operator ==(UniqueId lhs, UniqueId rhs)
        {
            return lhs.Equals(rhs);
        }

        public static bool operator !=(UniqueId lhs, UniqueId rhs)
        {
            return !lhs.Equals(rhs);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Produces, for example, "Name: A Guid: 1 Extra: False".
            return $"Name: {Name} Guid: {Guid} Extra: {Extra}";
        }
    }
}
