/*
 * A slot for craft items that unlocks cloth items in the cloth panel and switches panel icons
 * while a craft item is dragged. Accepting an object finds every cloth in ObjectIndexer.ClothInfo
 * whose config lists the object's exact name among its craft items. For each such cloth it raises
 * CraftItem, and for a locked cloth with a tray icon it scrolls to the icon and unlocks it. The
 * static ChangeIconClothPanel broadcasts a drag start or end to every instance that ran Awake.
 * Drops reported by _eventSystemsAction are sent to Accept as code accepts.
 */
using System;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.UI;
using QuabeVia.Manipulation;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ObjectIndexer = DRARITEC.State.ObjectIndexer;

namespace DRARITEC.Manipulation.Drop
{
    public class CraftDropDetector : SlotDropDetector
    {
        public event Action<string> CraftItem;
        
        [SerializeField]
        private EventSystemsAction _eventSystemsAction;

        [SerializeField]
        private GameObject _icon;
        [SerializeField]
        private GameObject _craft;

        [Dependency]
        public IItemsConfig ItemsConfig { private get; set; }
        /// <summary>
        /// Looked up on first use and cached: the GameplayInterface is found first, then its Panels
        /// child, including inactive ones.
        /// </summary>
        private Panels Panels
        {
            get
            {
                if (!_panels)
                {
                    _panels = GameplayInterface.GetComponentInChildren<Panels>(true);
                }
                return _panels;
            }
        }

        private GameplayInterface GameplayInterface
        {
            get
            {
                if (!_gameplayInterface)
                {
                    _gameplayInterface = FindObjectOfType<GameplayInterface>();
                }
                return _gameplayInterface;
            }
        }

        private Panels _panels;
        private GameplayInterface _gameplayInterface;

        private ClothPanel _clothPanel;

        /// <summary>
        /// Static, so one raise reaches every instance that has subscribed in Awake.
        /// </summary>
        private static event Action<string, bool> DragCraftItem;

        public CraftDropDetector()
        {
            _acceptedFlags = ItemType.Craft;
        }

        public override void Awake()
        {
            base.Awake();

            DragCraftItem += StartMovedCraftItem;

            _eventSystemsAction.Drop += OnDrop;
        }

        protected override void Start()
        {
            base.Start();

            _clothPanel = (ClothPanel) GameplayInterface.Panels[typeof(ClothPanel).ToString()];
        }

        public static void ChangeIconClothPanel(string nameCraftObj, bool isStart)
        {
            // Raises the static event without a null check, so at least one instance must have run
            // Awake first.
            DragCraftItem(nameCraftObj, isStart);
        }
        
        /// <summary>
        /// Unlike Accept, this matches by substring: a craft name that contains nameCraftObj
        /// counts. When several cloths match, the last one found wins.
        /// </summary>
        private void StartMovedCraftItem(string nameCraftObj, bool isStart)
        {
            PanelIcon iconSelected = null;

            ClothPanel clothPanel = (ClothPanel) GameplayInterface.Panels[typeof(ClothPanel).ToString()];

            foreach (var clothInfo in ObjectIndexer.ClothInfo)
            {
                ItemInfo itemInfo = ItemsConfig.GetItemInfo(clothInfo.Name);

                if (itemInfo.CraftItems.Length != 0 &&
                    itemInfo.CraftItems.ToList().Exists(c => c.Contains(nameCraftObj)))
                {
                    iconSelected = clothPanel.Icons.Find(i => i.MovableObject.name == clothInfo.Name);
                }
            }

            // Returns early when the matched cloth is already unlocked; with no match, or a locked
            // match, the panel is updated. For example, when isStart is true and the matched cloth
            // is locked, the cloth panel opens, Panels.Show(0.5f) runs, _icon is hidden and _craft
            // is shown. When isStart is false, _icon is shown and _craft is hidden.
            if (iconSelected && !iconSelected.MovableObject.IsDisable) return;

            if (isStart)
            {
                clothPanel.OpenPanel();
            }

            Panels.Show(0.5f);

            if (_icon != null)
            {
                _icon.SetActive(!isStart);
            }

            if (_craft != null)
            {
                _craft.SetActive(isStart);
            }
        }
        
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // The out position is the object's last stable position, whatever the result.
            resultPos = otherObject.LastStablePos;

            var dontAccept = !CanAccept(otherObject);

            var result = SlotAcceptResult.Accept;

            if (dontAccept)
            {
                result = SlotAcceptResult.DontAccept;
            }

            if (result == SlotAcceptResult.Accept)
            {
                foreach (var clothInfo in ObjectIndexer.ClothInfo)
                {
                    ItemInfo itemInfo = ItemsConfig.GetItemInfo(clothInfo.Name);

                    if (itemInfo.CraftItems.Length != 0 &&
                        itemInfo.CraftItems.ToList().Exists(c => c == otherObject.name))
                    {
                        // The event fires per matching cloth before its lock is checked, so
                        // already-unlocked items and those not in the tray still raise it.
                        CraftItem?.Invoke(clothInfo.Name);

                        PanelIcon iconSelected =
                            _clothPanel.Icons.Find(i => i.MovableObject.name == clothInfo.Name);

                        // An already-unlocked match, or one with no icon in the tray (it lies in
                        // the scene), is skipped; later matching cloths are still unlocked.
                        if (!iconSelected || !iconSelected.MovableObject.IsDisable)
                        {
                            continue;
                        }

                        StartCoroutine(_clothPanel.ScrollTo(iconSelected));

                        iconSelected.MovableObject.IsDisable = false;
                    }
                }
            }

            return result;
        }

        public void OnDrop(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The dragged object is taken from pointerPress; nothing happens when that object has
            // no MovableObject.
            MovableObject movableObject = eventData.pointerPress.GetComponent<MovableObject>();

            if (!movableObject)
            {
                return;
            }

            AcceptInfo info = new AcceptInfo {AcceptType = AcceptType.CodeAccept};

            Vector3 fakePositon;
            Accept(movableObject, out fakePositon, info);
        }
    }
}
