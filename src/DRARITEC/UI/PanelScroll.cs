/*
 * Scrolls a row of sibling strips left or right as a chain. One frame after Start, each strip
 * finds its nearest left and right siblings by world x under the same parent. A tap on the strip
 * (pointer-up over a "Collision" object), a drag starting on a "Back" object, or a movable object
 * sent to another strip then starts a recursive walk over these neighbour links. The walk tweens
 * each strip's local x and fades the strips' "Viewport" images, one strip after another through
 * tween completion callbacks. Handlers on the serialized EventSystemsAction are added in Start and
 * removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class PanelScroll : ObjectsPanel
    {
        /// <summary>
        /// Nearest sibling strips to the left and right by world x, filled by InitPanel; null for a
        /// strip at that end of the row.
        /// </summary>
        private PanelScroll _leftBlock;
        private PanelScroll _rightBlock;
        [SerializeField]
        private EventSystemsAction _eventSystemsAction;

        /// <summary>
        /// A strip with this off is never moved; the tap walk stops there, and a neighbour with it
        /// off is not delegated to.
        /// </summary>
        [SerializeField]
        private bool _canScrolling;
        /// <summary>
        /// Duration in seconds of every move and fade tween this strip starts.
        /// </summary>
        [SerializeField]
        private float _speedSrolling = .1f;
        /// <summary>
        /// Read from Screen.width once, when the component is created, so a later resolution change
        /// is not reflected; for example 1920 gives 960. World x positions are compared against it
        /// to decide which side of the middle a strip is on.
        /// </summary>
        private readonly float _centrX = Screen.width / 2f;


        /// <summary>
        /// Empty virtual hook; nothing in this class calls it.
        /// </summary>
        public virtual void Init()
        {
        }

        public override void Start()
        {
            base.Start();

            // Neighbour lookup is deferred to the end of the frame, so that positions set by other
            // Start methods in this frame, such as Panels.RebuildPanel, are in place before x
            // values are compared.
            StartCoroutine(InitPanel());
            // Without an event source the strip still links to its neighbours, but it ignores
            // pointer-up and drag.
            if (!_eventSystemsAction)
            {
                return;
            }

            _eventSystemsAction.PointerUp += OnPointerUp;
            _eventSystemsAction.BeginDrag += OnBeginDrag;
        }

        private IEnumerator InitPanel()
        {
            yield return new WaitForEndOfFrame();

            var panels = transform.parent;
            // GetComponentsInChildren also returns this strip and the parent's own PanelScroll if
            // it has one. The parent is removed next; this strip stays in the list but never
            // matches, because every comparison below is strict.
            var blokes = panels.GetComponentsInChildren<PanelScroll>().ToList();

            blokes.Remove(panels.GetComponent<PanelScroll>());

            foreach (var bloke in blokes)
            {
                // The first sibling found on the left is taken as a starting guess, so the line
                // below always has a non-null left block to compare with.
                if (!_leftBlock)
                {
                    if (bloke.transform.position.x < transform.position.x)
                    {
                        _leftBlock = bloke;
                    }
                }

                // Any later sibling that is still left of this strip but further right than the
                // current guess replaces it. For example, with this strip at x 300 and siblings at
                // 100 and 200, the left block ends as the one at 200.
                if (transform.position.x > bloke.transform.position.x)
                {
                    if (bloke.transform.position.x > _leftBlock.transform.position.x)
                    {
                        _leftBlock = bloke;
                    }
                }

                if (!_rightBlock)
                {
                    if (bloke.transform.position.x > transform.position.x)
                    {
                        _rightBlock = bloke;
                    }
                }

                // The mirror image of the left search: the right block ends as the sibling with
                // the smallest x greater than this strip's.
                if (transform.position.x < bloke.transform.position.x)
                {
                    if (bloke.transform.position.x < _rightBlock.transform.position.x)
                    {
                        _rightBlock = bloke;
                    }
                }
            }
        }

        /// <summary>
        /// A ClothPanel left of the middle ignores the tap. Otherwise a strip left of the middle
        /// scrolls to the right, and one right of the middle scrolls to the left.
        /// </summary>
        public void OpenPanel()
        {
            if (this is ClothPanel)
            {
                if (transform.position.x < _centrX)
                {
                    return;
                }
            }
            var toRight = transform.position.x < _centrX;

            RecursiveScrollTap(this, this, toRight);
        }

        /// <summary>
        /// Picks the first strip of the type matching the object's type among the parent's
        /// children. It does nothing if there is no match or if the match has the same name as this
        /// strip. Otherwise it scrolls to that strip and passes the object to it.
        /// </summary>
        protected void OpenPanel(MovableObject mo)
        {
            PanelScroll panel = null;

            if (mo is CharacterMovableObject)
            {
                panel = transform.parent.GetComponentInChildren<CharacterPanel>();
            }
            else if (mo is ClothMovableObject)
            {
                panel = transform.parent.GetComponentInChildren<ClothPanel>();
            }
            else if (mo is ArMovableObject)
            {
                panel = transform.parent.GetComponentInChildren<ArPanel>();
            }

            if (panel == null)
            {
                return;
            }

            if (name == panel.name)
            {
                return;
            }

            var toRight = panel.transform.position.x < _centrX;

            RecursiveScrollTap(panel, panel, toRight);
            panel.TryToTransmitMovableObjectFromGame(mo, true);
        }

        /// <summary>
        /// A release over an object whose name contains "Collision" counts as a tap that scrolls
        /// this strip. Any other release is handled as a drop.
        /// </summary>
        private void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject.name.Contains("Collision"))
            {
                OnScroll();
            }
            else
            {
                OnDrop(eventData);
            }
        }

        private void OnScroll()
        {
            Sound.CharPanelShow.Play();
            var toRight = transform.position.x < _centrX;

            RecursiveScrollTap(this, this, toRight);
        }

        public virtual void OnScrollIcon()
        {
        }

        /// <summary>
        /// Opens the strip by scrolling to the left and waits for that move to finish. It then
        /// shifts the icon group so the target icon sits at its left edge. The wait is skipped when
        /// the walk returns null, for example after handing the move to a neighbour.
        /// </summary>
        public virtual IEnumerator ScrollTo(PanelIcon targetIcon)
        {
            var tween = RecursiveScrollTap(this, this, false);

            while (tween != null && (!tween.IsComplete() && tween.IsPlaying()))
            {
                yield return new WaitForEndOfFrame();
            }

            var group = _group.GetComponent<RectTransform>();

            var countIcon = Icons.FindAll(i => i.gameObject.activeInHierarchy).Count;
            // Each active icon gets an equal share of the group width. The group's new x is the
            // old x minus (old x + share × SortIndex), which is simply -share × SortIndex. For
            // example, a width of 1000 with 5 active icons gives 200 each, so SortIndex 3 puts the
            // group at -600.
            var widthScroll = group.sizeDelta.x / countIcon;

            var scrollPos = widthScroll * targetIcon.SortIndex;

            var delta = group.anchoredPosition.x + scrollPos;

            group.anchoredPosition = group.anchoredPosition - new Vector2(delta, 0);
        }

        /// <summary>
        /// Returns the tween of the first move it starts, or null when it moves nothing itself or
        /// only hands the move to a neighbour.
        /// </summary>
        protected virtual Tween RecursiveScrollTap(PanelScroll tapPanel, PanelScroll panel, bool toRight)
        {
            if (!panel)
            {
                return null;
            }

            // Sizes come from the strip that began the call (its own rect and its event source),
            // not from the panel being moved.
            var thisRect = transform.GetComponent<RectTransform>();

            if (!panel._rightBlock && !panel._leftBlock)
            {
                return null;
            }

            // A strip at an end has no neighbour on that side, so there is nothing to recurse into.
            var scrollPanel = toRight ? panel._rightBlock : panel._leftBlock;
            if (scrollPanel)
            {
                // A neighbour in the scroll direction that is still on the wrong side of the
                // middle, and can scroll, takes over the call. The walk therefore begins at the
                // farthest such strip and works back toward the tapped one.
                if (toRight && scrollPanel.transform.position.x < _centrX
                    || !toRight && scrollPanel.transform.position.x > _centrX)
                {
                    if (scrollPanel._canScrolling)
                    {
                        RecursiveScrollTap(tapPanel, scrollPanel, toRight);
                        return null;
                    }
                }
            }

            if (!panel._canScrolling)
            {
                return null;
            }

            var eventSystemTransform = _eventSystemsAction.GetComponent<RectTransform>();

            // posNumber counts the strips to the left of the panel; two strips on its left give 2.
            var currentPanel = panel._leftBlock;
            var posNumber = 0;
            while (currentPanel != null)
            {
                posNumber++;
                currentPanel = currentPanel._leftBlock;
            }

            // Moving right puts the panel at its right neighbour's anchored x, minus this strip's
            // width plus |sizeDelta.x|, minus the event source width. Moving left uses -(width +
            // |sizeDelta.x|) + (event source width + 5) × posNumber. For example, 800 + 200 =
            // 1000, a width of 100 and posNumber 2 give -1000 + 210 = -790.
            var moveXValue = toRight
                ? panel._rightBlock.GetComponent<RectTransform>().anchoredPosition.x - (thisRect.rect.width + Math.Abs(thisRect.sizeDelta.x)) - eventSystemTransform.rect.width
                : -(thisRect.rect.width + Math.Abs(thisRect.sizeDelta.x)) + (eventSystemTransform.rect.width + 5f) * posNumber;

            // Passes true when the panel moves left and false when it moves right.
            panel.SetGroupActive(!toRight);
            Tweener moveTween = panel.GetComponent<RectTransform>().DOLocalMoveX(moveXValue, _speedSrolling);
            moveTween.OnComplete(() =>
            {
                // Null for a strip at an end; the recursive call then returns at once.
                var nextPanel = toRight ? panel._leftBlock : panel._rightBlock;
                // To the right, the chain goes on leftward while the next strip can scroll and
                // neither this strip nor the next one is the tapped one. To the left, it goes on
                // rightward until the tapped strip itself has moved.
                if (toRight && (tapPanel != panel && tapPanel != nextPanel && nextPanel._canScrolling) || !toRight && tapPanel != panel && panel._canScrolling)
                {
                    RecursiveScrollTap(tapPanel, nextPanel, toRight);
                }
            });
            // The fade starts together with the move, not after it.
            ChangeAlpha(panel, toRight);

            return moveTween;
        }

        /// <summary>
        /// Fades the panel's "Viewport" image to transparent when moving right and to opaque when
        /// moving left. The left neighbour gets the opposite alpha. Both strips need a direct child
        /// named "Viewport" that has an Image.
        /// </summary>
        private void ChangeAlpha(PanelScroll panel, bool toRight)
        {
            var targetColor = toRight
                ? new Color(1f, 1f, 1f, 0f)
                : new Color(1f, 1f, 1f, 1f);

            panel.transform.Find("Viewport").GetComponent<Image>().DOColor(targetColor, _speedSrolling);

            if (panel._leftBlock)
            {
                panel._leftBlock.transform.Find("Viewport").GetComponent<Image>().DOColor(toRight
                    ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0f), _speedSrolling);
            }
        }

        /// <summary>
        /// The object goes to the strip under the pointer, found from the raycast hit's parents,
        /// which can be a different strip from the one receiving the drop. Drops without a
        /// MovableObject stop after the base handling.
        /// </summary>
        public override void OnDrop(PointerEventData eventData)
        {
            base.OnDrop(eventData);
            var mo = eventData.pointerDrag.GetComponent<MovableObject>();

            if (mo == null)
            {
                return;
            }

            var scrollPanel = eventData.pointerCurrentRaycast.gameObject.GetComponentInParent<PanelScroll>();
            scrollPanel.TryToTransmitMovableObjectFromGame(mo, true);
            Debug.Log("OnDrop " + name);
        }

        /// <summary>
        /// Only drags that start on an object whose name contains "Back" scroll the strips, and
        /// only on a scrollable strip with both neighbours. A positive horizontal delta, such as
        /// 12, scrolls to the right.
        /// </summary>
        private void OnBeginDrag(PointerEventData eventData)
        {
            if (!eventData.pointerDrag.name.Contains("Back"))
            {
                return;
            }

            if (!_canScrolling || !_leftBlock || !_rightBlock)
            {
                return;
            }

            var toRight = eventData.delta.x > 0f;

            RecursiveScrollDrag(this, this, toRight);
        }

        /// <summary>
        /// Walks the row the same way as the tap scroll, but returns nothing. It reads both
        /// neighbours of each panel it reaches, which is why the entry check and the delegation
        /// check both require them.
        /// </summary>
        private void RecursiveScrollDrag(PanelScroll tapPanel, PanelScroll panel, bool toRight)
        {
            var thisRect = transform.GetComponent<RectTransform>();
            var scrollPanel = toRight ? panel._rightBlock.GetComponent<PanelScroll>() : panel._leftBlock.GetComponent<PanelScroll>();
            if (scrollPanel)
            {
                if (toRight && scrollPanel.transform.position.x < _centrX
                    || !toRight && scrollPanel.transform.position.x > _centrX)
                {

                    // Like the dragged strip, a strip at an end is not drag-scrolled, because the
                    // move needs both its neighbours.
                    if (scrollPanel._canScrolling && scrollPanel._leftBlock && scrollPanel._rightBlock)
                    {
                        RecursiveScrollDrag(tapPanel, scrollPanel, toRight);
                        return;
                    }
                }
            }

            if (!panel._canScrolling)
            {
                return;
            }

            var eventSystemTransform = _eventSystemsAction.GetComponent<RectTransform>();
            // The neighbour's world x divided by its lossy scale gives unscaled units; for
            // example, x 960 at scale 0.5 gives 1920. The widths are then subtracted, and the
            // event source width is taken off when moving right or added when moving left.
            var moveXValue = toRight
                ? panel._rightBlock.transform.position.x / panel._rightBlock.transform.lossyScale.x - (thisRect.rect.width + Math.Abs(thisRect.sizeDelta.x)) - eventSystemTransform.rect.width
                : panel._leftBlock.transform.position.x / panel._leftBlock.transform.lossyScale.x - (thisRect.rect.width + Math.Abs(thisRect.sizeDelta.x)) + eventSystemTransform.rect.width;

            Tweener moveTween = panel.GetComponent<RectTransform>().DOLocalMoveX(moveXValue, _speedSrolling);
            // The chain ends once the tapped strip's own move completes. Until then it steps to
            // the left neighbour when moving right, and to the right neighbour when moving left.
            moveTween.OnComplete(() =>
            {
                if (tapPanel == panel)
                {
                    return;
                }

                var nextPanel = toRight ? panel._leftBlock.GetComponent<PanelScroll>() : panel._rightBlock.GetComponent<PanelScroll>();
                RecursiveScrollDrag(tapPanel, nextPanel, toRight);
            });
            ChangeAlpha(panel, toRight);
        }

        /// <summary>
        /// Unsubscribing keeps the event source from calling into a destroyed strip.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!_eventSystemsAction)
            {
                return;
            }

            _eventSystemsAction.PointerUp -= OnPointerUp;
            _eventSystemsAction.BeginDrag -= OnBeginDrag;
        }
    }
}
