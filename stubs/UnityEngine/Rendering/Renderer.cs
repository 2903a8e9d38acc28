// Stand-in for the Unity engine: Renderer (data only; nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Holds what a renderer would draw with: whether it is enabled and its materials. Reading
    /// material/materials gives this renderer its own copies, as the engine does.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material[] _materials = new Material[0];

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0)
                {
                    _materials = new Material[1];
                }
                _materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The first material, copied for this renderer on first read.</summary>
        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                {
                    return null;
                }
                _materials[0] = OwnCopy(_materials[0]);
                return _materials[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials, each copied for this renderer on first read.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++)
                {
                    _materials[i] = OwnCopy(_materials[i]);
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material OwnCopy(Material shared)
        {
            if (shared == null || ReferenceEquals(shared.Owner, this))
            {
                return shared;
            }
            var copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            copy.Owner = this;
            return copy;
        }
    }

    /// <summary>Renderer of a mesh.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Renderer of a skinned mesh.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh _sharedMesh;
        [SerializeField] private Transform[] _bones = new Transform[0];
        [SerializeField] private Transform _rootBone;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set { _sharedMesh = value; }
        }

        /// <summary>The transforms the mesh is skinned to.</summary>
        public Transform[] bones
        {
            get { return (Transform[])_bones.Clone(); }
            set { _bones = value ?? new Transform[0]; }
        }

        public Transform rootBone
        {
            get { return _rootBone; }
            set { _rootBone = value; }
        }
    }

    /// <summary>Renderer of a line: its end colours.</summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] private Color _startColor = Color.white;
        [SerializeField] private Color _endColor = Color.white;

        public Color startColor
        {
            get { return _startColor; }
            set { _startColor = value; }
        }

        public Color endColor
        {
            get { return _endColor; }
            set { _endColor = value; }
        }
    }
}
