// Stand-in for the Unity engine: AnimatorStateInfo.
namespace UnityEngine
{
    /// <summary>A snapshot of one layer's state: its hashes, time and looping.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int _fullPathHash;
        private readonly int _shortNameHash;
        private readonly int _tagHash;
        private readonly float _normalizedTime;
        private readonly bool _loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float normalizedTime, bool loop)
        {
            _fullPathHash = fullPathHash;
            _shortNameHash = shortNameHash;
            _tagHash = tagHash;
            _normalizedTime = normalizedTime;
            _loop = loop;
        }

        public int fullPathHash
        {
            get { return _fullPathHash; }
        }

        public int tagHash
        {
            get { return _tagHash; }
        }

        /// <summary>Time in the state divided by its length; the whole part counts the loops done.</summary>
        public float normalizedTime
        {
            get { return _normalizedTime; }
        }

        public bool loop
        {
            get { return _loop; }
        }

        /// <summary>True for the state's full path ("Layer.State") or its short name.</summary>
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == _fullPathHash || hash == _shortNameHash;
        }
    }
}
