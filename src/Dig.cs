/*
 * Tracks whether a dig spot has been dug. Attaching the shovel sets the flag and enables accepts
 * on every slot. The flag is saved under the "PackedMovableObject" key. A restored true flag plays
 * the animation and swaps the stone meshes. The hint counts as complete once the spot is dug.
 */
using DRARITEC.Hint;
using DRARITEC.Manipulation.Drop;
using DRARITEC.State;
using UnityDI.SceneObjectBinding;
using UnityEngine;

public class Dig : SceneObject, IStateSerializable, IHintComplete {
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private MeshRenderer _digStone;
    [SerializeField]
    private MeshRenderer _digStoneAfter;
    [SerializeField]
    private SlotDropDetector[] _slots;
    [SerializeField]
    private UniqueId _uniqueId;
    private bool _isDig;

    public UniqueId UniqueId {
        get { return _uniqueId; }
        set { _uniqueId = value; }
    }

    public void AttachShowel() {
        _isDig = true;
        EnableSlot();
    }

    public ObjectState State {
        get {
            var state = new ObjectState();
            // The bool is boxed into the state and read back by a cast in the setter.
            state.Add("PackedMovableObject", _isDig);
            return state;
        }
        set {
            _isDig = (bool)value["PackedMovableObject"];
            // A restored false flag changes nothing. The slots follow the flag only when
            // EnableSlot runs, from Start or AttachShowel.
            if (_isDig) {
                _animator.SetTrigger("Play");
                _digStone.enabled = !_isDig;
                _digStoneAfter.enabled = _isDig;
            }
        }
    }

    void Start() {
        EnableSlot();
    }

    private void EnableSlot() {
        foreach (var slot in _slots) {
            slot.AcceptEnabled = _isDig;
        }
    }

    public bool IsHintComplete() {
        return _isDig;
    }
}
