/*
 * Character piece that can be dragged, dressed and fed. Awake caches the mouth slot, animator,
 * animation controller and hint target from its own hierarchy. Start then subscribes to the mouth
 * slot, so anything dropped into the mouth can apply its special effect to the character. Pressing
 * on the character disables the box colliders of objects held in its hands, and the saved state
 * carries a Cloth entry alongside the base state.
 */
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Drop;
using DRARITEC.State;
using DRARITEC.UI;
using QuabeVia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Controllers
{
    public class CharacterMovableObject : MovableObject
    {
        public SkinnedMeshRenderer Head;
        public SkinnedMeshRenderer Body;
        public SkinnedMeshRenderer Tail;
        public SkinnedMeshRenderer[] Ears;

        [SerializeField] private Sprite _spriteHintChar;

        public Sprite SpriteHintChar { get { return _spriteHintChar; } }
        public Animator Animator { get; private set; }
	    public HintTarget HintTarget { get; private set;}
        private MouthSlotDropDetector _mouth;

        protected CharacterAnimationController _animationController;
        public CharacterAnimationController AnimationController { get { return _animationController; } }

	    private string ClothGuid { get; set; }
        public bool IsAddPanel { get; set; }

        public void SetStand()
        {
            _animationController.SetBodyState(CharacterBodyState.Stand);
        }

        public void SetHandsSlotsActive(bool isActive)
        {
            // Unity's bool conversion treats destroyed or unassigned components as missing, so
            // nothing is toggled unless both hands exist.
            if (!_animationController || !_animationController.LeftHand || !_animationController.RightHand) return;
            _animationController.LeftHand.gameObject.SetActive(isActive);
            _animationController.RightHand.gameObject.SetActive(isActive);
        }

        void OnApplicationPause(bool isPaused)
        {
            // A pause is handled as a loss of focus, and a resume as regaining it.
            OnApplicationFocus(!isPaused);
        }

        void OnApplicationFocus(bool isFocused)
        {
        }

        public void SetClothSlotActive(bool isActive)
        {
            if (_animationController && _animationController.Head && _animationController.Body)
            {
                _animationController.Head.gameObject.SetActive(isActive);
                _animationController.Body.gameObject.SetActive(isActive);
            }
        }

        public override void Awake()
        {
            base.Awake();
            _mouth = GetComponentInChildren<MouthSlotDropDetector>();
            Animator = GetComponentInChildren<Animator>();
            // Taken from this GameObject, while the mouth, animator and hint target may sit on any
            // child.
            _animationController = GetComponent<CharacterAnimationController>();
	        HintTarget = GetComponentInChildren<HintTarget>();
        }

        protected override void Start()
        {
            base.Start();
            // Needs a MouthSlotDropDetector among the children; without one, _mouth is null and
            // this subscription throws.
            _mouth.OnSlotAcceptCallback += MouthOnSlotAcceptCallback;
        }

        private void MouthOnSlotAcceptCallback(SlotDropDetector slotDropDetector, MovableObject movableObject)
        {
            // Objects without an ICharacterSpetialEffect component are accepted into the mouth
            // with no effect.
            ICharacterSpetialEffect effect = movableObject.GetComponent<ICharacterSpetialEffect>();
            if (effect != null) { effect.ApplyEffect(gameObject); }
        }

        protected override void PlayPlacedSound(DropInfo dropInfo)
        {
            // Only surface and plain drops play the character drop sound; other drop types stay
            // silent.
            switch (dropInfo.Type)
            {
                case DropType.Surface:
                case DropType.Drop:
                    Sound.CharDrop.Play();
                    break;

                default:
                    break;
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);

            DisableHandObjectCollision();   // for characters
        }

        public override bool ReturnToPanel()
        {
            // A disabled character refuses to return and skips the base return steps.
            if (IsDisable) { return false; }

            base.ReturnToPanel(); //first part

            PanelScroll panel = MovableObject.GetPanel<CharacterPanel>();
            return panel && panel.TryToTransmitMovableObjectFromGame(this, true);
        }

        public override State.ObjectState State
        {
            get
            {
                ObjectState state = base.State;

                state.Add("Cloth", ClothGuid);
                return state;
            }
            set
            {
                base.State = value;

                // The Cloth entry is cast to string, so a value of another type throws
                // InvalidCastException, while null stays null.
                ClothGuid = (string)value["Cloth"];
            }
        }

        private void DisableHandObjectCollision()
        {
            HandSlotDropDetector[] hands = GetComponentsInChildren<HandSlotDropDetector>();
            foreach (HandSlotDropDetector hand in hands)
            {
                MovableObject mo = hand.AttachedMovableObject;
                if (!mo) { continue;  }
                // Each held object needs a child named Collision with a BoxCollider, or this line
                // throws.
                BoxCollider collider = mo.transform.Find("Collision").GetComponent<BoxCollider>();
                collider.enabled = false;   // for working ObjectDetection
            }
        }
    }
}
