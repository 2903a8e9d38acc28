// Stand-in for the Unity engine: AnimatorStateInfo.
namespace UnityEngine
{
    /// <summary>A snapshot of one layer's state: its hashes, time, length and looping.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int _fullPathHash;
        private readonly int _shortNameHash;
        private readonly int _tagHash;
        private readonly float _normalizedTime;
        private readonly float _length;
        private readonly float _speed;
        private readonly float _speedMultiplier;
        private readonly bool _loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float normalizedTime,
            float length, float speed, float speedMultiplier, bool loop)
        {
            _fullPathHash = fullPathHash;
            _shortNameHash = shortNameHash;
            _tagHash = tagHash;
            _normalizedTime = normalizedTime;
            _length = length;
            _speed = speed;
            _speedMultiplier = speedMultiplier;
            _loop = loop;
        }

        public int fullPathHash
        {
            get { return _fullPathHash; }
        }

        public int shortNameHash
        {
            get { return _shortNameHash; }
        }

        /// <summary>The old name of fullPathHash.</summary>
        public int nameHash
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

        public float length
        {
            get { return _length; }
        }

        public float speed
        {
            get { return _speed; }
        }

        public float speedMultiplier
        {
            get { return _speedMultiplier; }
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

        public bool IsTag(string tag)
        {
            return Animator.StringToHash(tag) == _tagHash;
        }
    }
}
