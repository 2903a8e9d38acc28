// Stand-in for the Unity engine: Material (property values kept in dictionaries).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>A shader and its property values: colours, floats and textures by property name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        /// <summary>The renderer this is the own copy of (set by Renderer.material/materials).</summary>
        internal Renderer Owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public Shader shader { get; set; }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>The "_MainTex" texture's offset, kept with the other properties.</summary>
        public Vector2 mainTextureOffset
        {
            get { return _offsets.TryGetValue("_MainTex", out Vector2 value) ? value : Vector2.zero; }
            set { _offsets["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public Color GetColor(string name)
        {
            _colors.TryGetValue(name, out Color value);
            return value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            _textures.TryGetValue(name, out Texture value);
            return value;
        }

        /// <summary>
        /// Builds a material from its placeholder resource: JSON {"shader": name, "colors": {"_Color": [r,g,b,a]},
        /// "floats": {"_Glossiness": 0.5}} (all optional); the name is the file's.
        /// </summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            JObject data = string.IsNullOrWhiteSpace(fileText) ? new JObject() : JObject.Parse(fileText);
            var material = new Material(new Shader((string)data["shader"] ?? "Standard"));
            if (data["colors"] is JObject colors)
            {
                foreach (KeyValuePair<string, JToken> pair in colors)
                {
                    float[] c = pair.Value.ToObject<float[]>();
                    material.SetColor(pair.Key, new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f));
                }
            }
            if (data["floats"] is JObject floats)
            {
                foreach (KeyValuePair<string, JToken> pair in floats)
                {
                    material.SetFloat(pair.Key, (float)pair.Value);
                }
            }
            material.name = System.IO.Path.GetFileName(path);
            return material;
        }
    }
}
