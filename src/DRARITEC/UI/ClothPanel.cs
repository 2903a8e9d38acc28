/*
 * Builds the clothing tray from the saved map of cloth name to scene, takes clothes back from the
 * game, and plays a crafting animation when a crafted cloth is revealed. Crafting starts when the
 * craft drop detector raises CraftItem, which activates the matching tray icon. ScrollTo then
 * shows the cloth enlarged in the screen center and flies it to its icon. Any scrolling of the
 * tray hides the craft hint.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Bears3.Stats;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using QuabeVia.Manipulation;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Dependency = UnityDI.Dependency;
using DRARITEC.Audio;

namespace DRARITEC.UI
{
    public class ClothPanel : PanelScroll
    {
        [SerializeField]
        private CraftDropDetector _craftDropDetector;

        [SerializeField]
        private CraftPanelHint _craftPanelHint;

        [SerializeField]
        private RectTransform _craftCloth;

        [SerializeField]
        private Image _craftPlate;

        [SerializeField]
        private Image _cloth;

        /// <summary>
        /// Seconds the crafted cloth takes to fly to its icon and shrink back to normal size.
        /// </summary>
        [SerializeField]
        private float _timeMoveCraftCloth = 1;

        private static List<string> TempOrder = null;
        private static string TempOrderScene = null;

        public ClothPanel()
        {
        }

        /// <summary>
        /// Fills the saved map from ClothInfo on first use, then adds to the tray every cloth whose
        /// recorded scene is not the current one. Only the unslotted instance of each name (LasSlot
        /// null) is used, and First throws if none exists.
        /// </summary>
        public override void Init() {
            bool needFill = ObjectIndexer.PanelState.Clothes.Count == 0;
            IEnumerable<string> keys = null;

            if (needFill)
            {
                foreach (ObjectInfo obj in ObjectIndexer.ClothInfo)
                {
                    ObjectIndexer.PanelState.Clothes.Add(obj.Name, obj.OriginalScene);
                }
            }
            else
            {
                if (TempOrder != null && TempOrderScene == SceneController.CurrentScene)
                {
                    keys = TempOrder;
                }
            }

            if (keys == null)
            {
                keys = ObjectIndexer.PanelState.Clothes.Keys;
            }

            List<MovableObject> movableObjects = new List<MovableObject>();
            int sortIndex = 0;
            foreach (string clothName in keys)
            {
                var cloth = ObjectIndexer.AllClothes.First(mo => mo != null && mo.name == clothName && mo.LasSlot == null);
                cloth.SetSortIndex(sortIndex);
                sortIndex++;

                if (ObjectIndexer.PanelState.Clothes[clothName] != SceneController.CurrentScene)
                {
                    movableObjects.Add(cloth);
                }
            }

            Fill(movableObjects);

            // Icons are subscribed after Fill so that scrolling any of them hides the craft hint.
            foreach (var icon in Icons)
            {
                icon.OnScrollIcon += OnScrollIcon;
            }
        }

        public override void Start()
        {
            base.Start();
            _craftDropDetector.CraftItem += CraftItem;
        }

        /// <summary>
        /// Accepts only unattached objects whose flags are exactly Cloth; objects with combined
        /// flags are refused. A cloth whose name already has a tray icon is destroyed and reported
        /// as accepted, so the tray never holds two icons for one cloth.
        /// </summary>
        public override bool TryToTransmitMovableObjectFromGame(MovableObject movableObject, bool isOpenPanel = true)
        {
            if (!(movableObject is ClothMovableObject))
            {
                if (isOpenPanel)
                {
                    OpenPanel(movableObject);
                }
                return false;
            }

            if (movableObject.ItemCurrentFlags != ItemType.Cloth)
            {
                return false;
            }

            if (movableObject.IsAttached)
            {
                return false;
            }

            if (_icons.Exists(i => i.MovableObject.name == movableObject.name))
            {
                Destroy(movableObject.gameObject);
                return true;
            }

            base.TryToTransmitMovableObjectFromGame(movableObject, true);

            var objectInfo = ObjectIndexer.GetInfo(movableObject.name, ObjectIndexer.ClothInfo);
            // The object is made visible again whether or not ClothInfo knows it.
            movableObject.SetVisible(true);
            if (objectInfo == null)
            {
                return false;
            }

            ObjectIndexer.PanelState.Clothes[movableObject.name] = "LOC_Panel";
            ObjectIndexer.PanelState.OnClothSceneChanged(movableObject.name);
            return true;
        }

        private void CraftItem(string nameIcon)
        {
            // Find returns null for a cloth with no icon in the tray (one lying in the scene).
            var targetIcon = _icons.Find(i => i.MovableObject.name == nameIcon);
            // Unity's bool conversion also treats a destroyed icon as absent.
            if (targetIcon)
            {
                targetIcon.Activate();
            }
        }

        /// <summary>
        /// After the base scroll, the plate appears at full opacity and both images start at zero
        /// scale in the screen center. 0.5 s later they grow to scale 2 over 0.3 s, and 0.7 s after
        /// that the cloth flies to the icon over _timeMoveCraftCloth while shrinking to 1, as the
        /// plate fades out over 0.3 s. With the default 1 s move, the overlay hides about 2.2 s
        /// after scrolling ends.
        /// </summary>
        public override IEnumerator ScrollTo(PanelIcon targetIcon)
        {
            yield return base.ScrollTo(targetIcon);

            _cloth.overrideSprite = targetIcon.Sprite;
            _craftCloth.gameObject.SetActive(true);
            RectTransform crt = _cloth.GetComponent<RectTransform>();
            RectTransform cprt = _craftPlate.GetComponent<RectTransform>();
            RectTransform tirt = targetIcon.GetComponent<RectTransform>();

            crt.position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // A zero-duration fade sets the plate's alpha to 1 at once, undoing the fade-out left
            // by a previous craft.
            _craftPlate.DOFade(1, 0f);
            cprt.localScale = Vector3.zero;
            crt.localScale = Vector3.zero;

            Sound.CraftCloth.Play();

            yield return new WaitForSeconds(0.5f);
            cprt.DOScale(2, 0.3f);
            crt.DOScale(2, 0.3f);
            yield return new WaitForSeconds(0.7f);
            // The overlay is hidden only when the move finishes; the scale tween runs for the same
            // time.
            crt.DOMove(tirt.position, _timeMoveCraftCloth, false).OnComplete(() =>
            {
                _craftCloth.gameObject.SetActive(false);
            });
            crt.DOScale(1, _timeMoveCraftCloth);
            _craftPlate.DOFade(0, 0.3f);
        }

        private void MoveToPanel()
        {

        }

        /// <summary>
        /// Hides the craft hint after the base handling, as RecursiveScrollTap does for tap
        /// scrolls.
        /// </summary>
        public override void OnScrollIcon()
        {
            base.OnScrollIcon();
            _craftPanelHint.CraftHolder.SetActive(false);
        }

        protected override Tween RecursiveScrollTap(PanelScroll tapPanel, PanelScroll panel, bool toRight)
        {
            Tween tween = base.RecursiveScrollTap(tapPanel, panel, toRight);
            _craftPanelHint.CraftHolder.SetActive(false);
            return tween;
        }
    }
}
