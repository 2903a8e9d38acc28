/*
 * Holds an object's current colour and shows it on the renderer of _mat. The colour is saved and
 * restored through the state system. ChangeColor blends the new colour with the current one, and
 * ApplyColor replaces it.
 */
using DRARITEC.Bears3.Location.Painter.ColorBlender;
using DRARITEC.State;
using Newtonsoft.Json;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location.Painter {
    /// <summary>
    /// контейнер с цветом - применим к объекту
    /// он будет хранить цвет объекта
    /// </summary>
    public class ColorContainer : SceneObject, IStateSerializable {
        /// <summary>
        /// Sets only the stored colour. The renderer shows it only after Start, ChangeColor or
        /// ApplyColor runs.
        /// </summary>
        public Color Color {
            get {
                return _curentColor;
            }
            set {
                _curentColor = value;
            }
        }

        [SerializeField]
        private GameObject _mat;
        private Renderer _renderer;
        [SerializeField]
        private Color _curentColor = Color.white;

        public void Start() {
            // The renderer cached here is what ChangeColor and ApplyColor write to, so they need
            // Start to have run.
            _renderer = _mat.GetComponent<Renderer>();
            _renderer.material.color = _curentColor;
        }

        public void ChangeColor(Color color) {
            // Example: a white current colour is grey, so blending it with red averages in RGB to
            // (1,0.5,0.5).
            _curentColor = ColorBlender.ColorBlender.Blend(_curentColor, color);
            _renderer.material.color = _curentColor;
        }

        public void ApplyColor(Color color) {
            _curentColor = color;
            _renderer.material.color = _curentColor;
        }

        [SerializeField]
        private UniqueId _uniqueId;
        public UniqueId UniqueId {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }
        public ObjectState State {
            get {
                var state = new ObjectState();
                state.Add("Color", new SerializedColorRGB(_curentColor));
                return state;
            }
            set {
                // Reads the "Color" entry back through its string form. It updates only the field,
                // not the material.
                var colorRGB = JsonConvert.DeserializeObject<SerializedColorRGB>(value["Color"].ToString());
                _curentColor = colorRGB.ToColor();
            }

        }
    }
}
