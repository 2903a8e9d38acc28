// Stand-in for the Unity engine: AnimatorControllerParameter and AnimatorControllerParameterType.
namespace UnityEngine
{
    /// <summary>The kind of value an animator parameter holds.</summary>
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    /// <summary>A parameter declared by a controller: its name, kind and starting value.</summary>
    [System.Serializable]
    public class AnimatorControllerParameter
    {
        public string name = string.Empty;
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Bool;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash
        {
            get { return Animator.StringToHash(name); }
        }
    }
}
