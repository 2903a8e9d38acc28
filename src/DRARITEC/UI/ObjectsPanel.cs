/*
 * Keeps a scrollable row of PanelIcon entries, one per MovableObject parked in the panel, and
 * moves objects between the panel and the game scene. Fill builds the row, and
 * TryToTransmitMovableObjectFromGame puts a scene object back. Both go through AddObject, which
 * hides the object, parks it off-screen via PanelIcon.Init and wires the icon's events. While a
 * character or AR icon is dragged out, OnIconMoved drops it from _icons and blocks icon raycasts
 * until IconDropped restores them. Purchase events from InAppManager unlock icons, and hint
 * components register themselves into PanelHints by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Bears3;
using DRARITEC.Config;
using DRARITEC.InApp;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.State;
using QuabeVia;
using QuabeVia.UserInput;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    [Serializable]
    public class ObjectsPanel : EventDrop
    {
        [SerializeField]
        protected HorizontalLayoutGroup _group;
        [SerializeField]
        protected GameObject _iconPrefab;
        [SerializeField]
        private GameObject _unlockFX;
        [SerializeField]
        private CurtainController _curtain;
        [SerializeField]
        protected bool _isTapItem;
        protected System.Collections.Generic.List<PanelIcon> _icons = new System.Collections.Generic.List<PanelIcon>();

        /// <summary>
        /// Local x handed to each icon's Init, so objects held by the panel are parked at (-3000,
        /// 0, 0) under their parent.
        /// </summary>
        private float _currentOffset = -3000f;

        private MovableObject _tookFromThePanel;

        private bool _isIconDragging;

        /// <summary>
        /// Filled by PanelHint components on the same GameObject in their Start, keyed by their
        /// HintType; PanelIcon looks up the craft hint here.
        /// </summary>
        private Dictionary<HintType, PanelHint> _panelHints = new Dictionary<HintType, PanelHint>();

        [Dependency]
        public InAppPurchaseManager InAppManager { get; set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer { get; set; }

        [Dependency]
        public SceneController SceneController { get; set; }

        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        public Dictionary<HintType, PanelHint> PanelHints
        {
            get { return _panelHints; }
            set { _panelHints = value; }
        }

        public bool IsPointerDownOnThePanel { get; set; }

        public List<PanelIcon> Icons
        {
            get { return _icons; }
        }

        [Serializable]
        public enum HintType
        {
            CraftHint
        }

        public virtual void Start()
        {
        }

        /// <summary>
        /// Subscribed on every enable, as OnDisable unsubscribes, so a panel enabled again still
        /// gets purchase events.
        /// </summary>
        void OnEnable()
        {
            InAppManager.OnPurchaseSuccessObjs += OnPurchaseSuccess;
        }

        public void SetEnabled(bool isEnabled)
        {
            // Toggles raycasts on every icon image so icons cannot be grabbed while another object
            // is being dragged; destroyed icons compare equal to null in Unity and are skipped.
            foreach (var icon in _icons)
                if (icon != null)
                    icon.GetComponent<Image>().raycastTarget = isEnabled;
        }

        public virtual bool TryToTransmitMovableObjectFromGame(MovableObject movableObject, bool isOpenPanel = true)
        {
            // An object already parked returns true without a new icon, so repeated calls for the
            // same object do not duplicate it.
            if (movableObject.WasDroppedToPanel)
                return true;
            if (!_iconPrefab)
                return false;
            movableObject.LasSlot = null;
            AddObject(movableObject, Vector3.zero);
            // Sorting and then setting sibling indexes makes the layout group's order match
            // SortIndex; for example, indexes 3, 1, 2 end up as children 0, 1, 2 holding 1, 2, 3.
            _icons.Sort((obj1, obj2) => { return obj1.SortIndex.CompareTo(obj2.SortIndex); });
            for (int i = 0; i < _icons.Count; i++)
            {
                if (_icons[i])
                    _icons[i].transform.SetSiblingIndex(i);
            }

            SoundExtensions.Play(Sound.CharPushToPanel);

            return true;
        }

        public PanelIcon GetByName(string name)
        {
            foreach (var icon in _icons)
            {
                // Returns the first icon whose object has that name, or null; each icon must
                // already hold a MovableObject from Init.
                if (icon.MovableObject.name == name)
                    return icon;
            }

            return null;
        }

        public void SetGroupActive(bool active)
        {
            _group.gameObject.SetActive(active);
        }

        private void AddObject(MovableObject movableObject, Vector3 pos, bool onAwake = false)
        {
            GameObject icon = Instantiate(_iconPrefab);

            icon.transform.SetParent(_group.transform);
            icon.transform.localScale = Vector2.one;
            if (movableObject.SpriteForPanel == null)
            {
                Debug.LogError("Icon for panel is not found on " + movableObject.name);
            }

            PanelIcon iconScript = icon.GetComponent<PanelIcon>();
            iconScript.Sprite = movableObject.SpriteForPanel;
            // Activate runs first and Deactivate below may override it, so a locked icon ends with
            // the locked sprite and an enabled Button.
            iconScript.Activate();
            iconScript.SortIndex = movableObject.SortIndex;
            iconScript.IsTap = _isTapItem;
            // Icons for objects that are both disabled and hidden from the panel stay inactive.
            iconScript.gameObject.SetActive(!(movableObject.IsDisable && movableObject.IsHidePanel));
            _icons.Add(iconScript);
            if (!onAwake)
                SoundExtensions.Play(Sound.CharPushToPanel);

            // When a cloth object lands in the last slot outside the initial fill, the row is
            // scrolled to its end so the new icon is visible.
            if (movableObject is ClothMovableObject && _icons.Count - 1 == iconScript.SortIndex && onAwake == false)
            {
                StartCoroutine(UpdateGroup());
            }
            // Icons lock when the object is not purchasable yet or is disabled; with no
            // LockedSprite, Deactivate hides the icon entirely.
            if (!InAppManager.IsPurchasableObjectAvailable(movableObject.name) || movableObject.IsDisable)
            {
                iconScript.LockedSprite = movableObject.LockedSpriteForPanel;
                iconScript.Deactivate();
            }

            movableObject.SetVisible(false);
            movableObject.WasDroppedToPanel = true;
            iconScript.Init(movableObject, gameObject, _currentOffset, this);

            if (movableObject is CharacterMovableObject)
            {
                // Only character and AR icons report being moved out, which removes them from
                // _icons; cloth icons stay because dragging spawns a copy.
                iconScript.OnIconMovedCallback += OnIconMoved;
            }

            if (movableObject is ArMovableObject)
            {
                iconScript.OnIconMovedCallback += OnIconMoved;
            }

            iconScript.IconDropped += IconDropped;
        }

        private IEnumerator UpdateGroup()
        {
            RectTransform rect = _group.GetComponent<RectTransform>();
            // Waits until the end of the frame before reading the group's size. Then x is set to
            // minus the width, so a width of 1200 gives x = -1200 and shows the right end of the
            // row.
            yield return new WaitForEndOfFrame();
            rect.anchoredPosition = new Vector2(-rect.sizeDelta.x, rect.anchoredPosition.y);
        }

        public void OnPurchaseSuccess(string[] obj)
        {
            if (obj == null)
                return;
            // Iterates over a copy because matching icons may be removed from _icons inside the
            // loop.
            var tempIcons = new List<PanelIcon>(_icons);
            foreach (var icon in tempIcons)
            {
                if (icon.MovableObject && obj.Contains(icon.MovableObject.name))
                {
                    icon.Activate();
                    string identificator = InAppManager.GetPurchaseIdendificator(icon.MovableObject.name);
                    // In the LOC_Spaceship scene, a purchase whose identifier contains "team"
                    // destroys both the icon and its object and removes the icon from the list,
                    // instead of leaving it unlocked.
                    if (SceneController.CurrentScene == Scenes.LOC_Spaceship.ToString() && identificator.Contains("team"))
                    {
                        var tmpIcon = _icons.Find(i => i.MovableObject.name == icon.MovableObject.name);
                        Destroy(tmpIcon.MovableObject.gameObject);
                        Destroy(tmpIcon.gameObject);
                        _icons.Remove(icon);
                    }
                }
            }
        }

        protected virtual void Fill(IEnumerable<MovableObject> elements)
        {
            // Hooks one save only; Saving unhooks itself after it runs, so each Fill covers just
            // the next save.
            StateSerializer.Saving += Saving;

            // DestroyImmediate takes each child out at once, so childCount drops and the loop
            // ends when the group is empty.
            while (_group.transform.childCount > 0)
            {
                DestroyImmediate(_group.transform.GetChild(0).gameObject);
            }

            foreach (var element in elements)
            {
                // Passing onAwake as true skips the push sound and the scroll-to-end step for
                // these initial entries.
                AddObject(element, Vector3.zero, true);
            }
        }

        private void Saving()
        {
            // Before state is saved, an object taken from the panel is pushed back so it is stored
            // as a panel item.
            if (_tookFromThePanel != null)
            {
                TryToTransmitMovableObjectFromGame(_tookFromThePanel);
            }
            StateSerializer.Saving -= Saving;
        }


        private void IconDropped(PanelIcon icon)
        {
            _tookFromThePanel = null;
            _isIconDragging = false;
            SetEnabled(true);
        }

        private void OnIconMoved(PanelIcon movedIcon)
        {
            // Blocks raycasts on all icons during the drag and forgets the moved icon, whose
            // GameObject PanelIcon.Detach destroys.
            _isIconDragging = true;
            SetEnabled(false);
            _icons.Remove(movedIcon);
        }

        void OnDisable()
        {
            // Pairs with OnEnable so a disabled panel stops reacting and a re-enabled one does not
            // add a second handler.
            InAppManager.OnPurchaseSuccessObjs -= OnPurchaseSuccess;
        }

        protected virtual void OnDestroy()
        {
            InAppManager.OnPurchaseSuccessObjs -= OnPurchaseSuccess;
        }

        public void CloseOpenCurtain(Action callback)
        {
            // Does nothing when no curtain is assigned, and the callback is then never invoked.
            if (_curtain)
            {
                _curtain.CloseOpenCurtain(callback);
            }
        }
    }
}
