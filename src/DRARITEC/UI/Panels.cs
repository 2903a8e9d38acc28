/*
 * Lays out the child scroll strips when it starts and slides the whole container up or down.
 * RebuildPanel walks the strips in list order. Strips not named "Block" are stretched along the
 * bottom edge, each m_Distance further right than the one before, and their mask, "Collision",
 * "Back" and "Viewport" children are sized from m_SizeIcon. Strips named "Block" are placed past
 * the container's width and make the previous strip's viewport opaque. Show and Hide tween the
 * container's anchored y and the arrow rotation, and ChangeVisible toggles between them and
 * reports the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityDI;
using UnityDI.SceneObjectBinding;
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class Panels : SceneObject
    {
        /// <summary>
        /// Raised by ChangeVisible only, with true after Show and false after Hide.
        /// </summary>
        public event Action<bool> OnVisiblePanel;

        [SerializeField]
        private int m_PositionY;
        [SerializeField]
        private int m_Distance;

        /// <summary>
        /// Ширина высота иконок на панелях.
        /// </summary>
        [SerializeField]
        private Vector2 m_SizeIcon;

        [SerializeField]
        private int m_BlockPositionX;
        [SerializeField]
        private int m_DownHeight;
        [SerializeField]
        private int m_UpHeight;
        [Dependency]
        public UIController UiController { get; set; }
        [SerializeField]
        private GameObject _arrowToggle;

        private bool _isVisible = true;

        private void Start()
        {
            var scrolls = GetComponentsInChildren<PanelScroll>().ToList();
            // A PanelScroll on the container itself is not laid out as a strip.
            scrolls.Remove(GetComponent<PanelScroll>());

            RebuildPanel(scrolls.ToArray());
        }

        /// <summary>
        /// List order decides positions. blockIndex and posX advance only for regular strips, so a
        /// "Block" entry reads panels[blockIndex - 1]. That is the strip just before it only when
        /// all blocks come after the regular strips; for example, with A, B, Block, it reads
        /// panels[1] = B.
        /// </summary>
        public void RebuildPanel(IList<PanelScroll> panels)
        {
            var posX = 0;

            var blockIndex = 0;
            foreach (var panel in panels)
            {
                if (panel.name.Contains("Block"))
                {
                    var previousViewport = panels[blockIndex - 1].transform.Find("Viewport").GetComponent<Image>();
                    previousViewport.color = new Color(1f, 1f, 1f, 1f);
                    var rect = panel.GetComponent<RectTransform>();
                    var thisRect = GetComponent<RectTransform>();

                    rect.anchorMin = new Vector2(0, 0);
                    rect.anchorMax = new Vector2(1, 0);
                    // The block is offset right by the container's width and narrowed by the same
                    // amount across its stretched anchors.
                    rect.anchoredPosition = new Vector2(thisRect.rect.width, 0);
                    rect.sizeDelta = new Vector2(-thisRect.rect.width, 0);
                    continue;
                }

                var viewport = panel.transform.Find("Viewport").GetComponent<Image>();
                // Regular strips start with a transparent viewport; the scroll code fades them in
                // and out later.
                viewport.color = new Color(1f, 1f, 1f, 0f);

                var panelRect = panel.GetComponent<RectTransform>();
                panelRect.anchorMin = new Vector2(0, 0);
                panelRect.anchorMax = new Vector2(1, 0);
                panelRect.pivot = new Vector2(0, 0);
                // With a bottom-left pivot, the left offset posX moves each strip m_Distance
                // further right. For example, with m_Distance 100, the third regular strip starts
                // at 200.
                panelRect.position = new Vector3(posX * panelRect.lossyScale.x, 0);
                panelRect.offsetMin = new Vector2(posX, m_PositionY);
                panelRect.offsetMax = new Vector2(0, m_PositionY);

                RectTransform mask = panel.GetComponentInChildren<Mask>().GetComponent<RectTransform>();

                mask.sizeDelta = new Vector2(mask.sizeDelta.x, m_SizeIcon.y);
                mask.offsetMin = new Vector2(m_Distance, mask.offsetMin.y);

                // The mask's right inset shrinks for later strips: with 4 list entries and
                // m_Distance 100, blockIndex 0 gives -200, blockIndex 1 gives -100, and blockIndex
                // 2 gives 0.
                int offsetMax = -m_Distance * ((panels.Count - 2) - blockIndex);
                mask.offsetMax = new Vector2(offsetMax, mask.offsetMax.y);

                // Children are matched by name substring. "Collision" becomes an m_Distance-wide
                // tab of icon height, and "Back" becomes icon-sized with its "Icon" child inset 5
                // on each side. "Viewport" keeps its full width but is given icon height. All
                // three are centred on the strip's vertical middle.
                foreach (Transform tr in panel.transform)
                {
                    if (tr.name.Contains("Collision"))
                    {
                        tr.GetComponent<RectTransform>().offsetMax = new Vector2(m_Distance, m_SizeIcon.y / 2);
                        tr.GetComponent<RectTransform>().offsetMin = new Vector2(0, -m_SizeIcon.y / 2);
                    }

                    if (tr.name.Contains("Back"))
                    {
                        tr.GetComponent<RectTransform>().offsetMax = new Vector2(m_SizeIcon.x , m_SizeIcon.y / 2);
                        tr.GetComponent<RectTransform>().offsetMin = new Vector2(0, -m_SizeIcon.y / 2);

                        var child = tr.Find("Icon");
                        child.GetComponent<RectTransform>().offsetMax = new Vector2(-5f , m_SizeIcon.y / 2);
                        child.GetComponent<RectTransform>().offsetMin = new Vector2(5f, -m_SizeIcon.y / 2);
                        continue;
                    }

                    if (tr.name.Contains("Viewport"))
                    {
                        tr.GetComponent<RectTransform>().offsetMax = new Vector2(0f , m_SizeIcon.y / 2);
                        tr.GetComponent<RectTransform>().offsetMin = new Vector2(0, -m_SizeIcon.y / 2);
                    }
                }

                blockIndex++;
                posX += m_Distance;
            }
        }
        public void ChangeVisible()
        {
            if (_isVisible)
            {
                Hide();
            }
            else
            {
                Show();
            }
            // The event carries the state after the toggle.
            OnVisiblePanel?.Invoke(_isVisible);
        }

        /// <summary>
        /// Показать панель.
        /// </summary>
        public void Show(float time = 0.5f)
        {
            _isVisible = true;
            Sound.CharPanelShow.Play();
            var rect = GetComponent<RectTransform>();
            // Raising the container to m_UpHeight and turning the arrow back to zero happen over
            // the same duration.
            rect.DOAnchorPos(new Vector2(0, m_UpHeight), time);
            _arrowToggle.GetComponent<RectTransform>().DOLocalRotate(Vector3.zero, time);
        }

        /// <summary>
        /// Скрыть панель.
        /// </summary>
        public void Hide(float time = 0.5f)
        {
            _isVisible = false;
            Sound.CharPanelHide.Play();
            var rect = GetComponent<RectTransform>();
            var controllerRect = UiController.GetComponent<RectTransform>();
            // The lowered y hides all but the bottom part, using the height left in the UI
            // controller above this container. For example, a controller 1080 tall, a panel 300
            // tall and m_DownHeight 50 give y = -830. This needs UiController to have been
            // injected.
            var height = controllerRect.rect.height - rect.rect.height;
            rect.DOAnchorPos(new Vector2(0, -(m_DownHeight + height)), time);
            _arrowToggle.GetComponent<RectTransform>().DOLocalRotate(Vector3.forward * -180f, time);
        }
    }
}
