/*
 * Routes each frame's touches either to a MovableObject under the finger or to camera scrolling.
 * Touches over UI are skipped, and all touches are skipped while the static IsDragObject or
 * IsSelectObject flag is set. A single touch starts scrolling once it has moved _scrollThreshold
 * pixels from where it was first seen. Scrolling then blocks object pickup until every finger
 * lifts, which also clears both static flags.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using QuabeVia.Controller.Camera;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuabeVia.UserInput
{
	public class TouchController : SceneObject
	{
		[SerializeField]
		private int _scrollThreshold = 1;
        [SerializeField]
		private EventSystem _eventSystem;
	    [SerializeField]
	    private StandaloneInputModuleCustom _standaloneInputModuleCustom;

        /// <summary>
        /// These are shared across all instances; this class only reads them and clears them once
        /// no touches remain.
        /// </summary>
        public static bool IsDragObject;
		public static bool IsSelectObject;
		
		private readonly PointerEventData _pointerData = new PointerEventData(EventSystem.current);

		private Vector2 _startPointDown;
		private bool _isScrollCamera;
		
		private InputController _inputController;
		private BaseScrollController _scrollController;

		public int TouchesCount => InputController.Touches.Count;
		public InputController InputController
		{
			get
			{
				if (!_inputController)
				{
					_inputController = GetComponent<InputController>();
				}
				return _inputController;
			}
		}
		
		public BaseScrollController ScrollController
		{
			get
			{
				if (!_scrollController)
				{
					_scrollController = FindObjectOfType<BaseScrollController>();
				}
				return _scrollController;
			}
		}


		private void Update()
		{
			foreach (var inputTouch in InputController.Touches)
			{
				var tempResults = new List<RaycastResult>();
				// IsTouchUi also fills tempResults, which is then searched for movable objects;
				// without a current EventSystem it stays empty.
				if (!IsDragObject && !IsSelectObject && !IsTouchUi(inputTouch.position, tempResults))
				{
					MovableObject objectUnderTouch = null;
					if (!_isScrollCamera)
					{
						foreach (var raycastResult in tempResults)
						{
							// Results come in the EventSystem's sorted order, so the first
							// blocking hit hides any object behind it.
							if (raycastResult.gameObject.layer == Layers.Tap.LayerIndex ||			// Lots of this checks is needed to remove annoying rotation/dragging
								raycastResult.gameObject.tag == "CantBePlaced" ||					// when we tap on some non important element.
								raycastResult.gameObject.tag == "Wall"								// The only reason that this class exists.
							)
							{
								break;
							}
							objectUnderTouch = raycastResult.gameObject.GetComponentInParent<MovableObject>();
							if (objectUnderTouch)
							{
								break;
							}
						}		
					}

					if (objectUnderTouch)
					{
						objectUnderTouch.OnPointerDownStart(GetPointerData(inputTouch));
					}
					else if (InputController.Touches.Count == 1 && ScrollController)
					{
						// A zero start point means none is recorded yet; it is reset whenever the
						// touch count is not 1.
						if (_startPointDown == Vector2.zero) _startPointDown = inputTouch.position;
						// Example: with threshold 1 and start (100,200), at (100,200.5) the
						// distance is 0.5 and nothing scrolls; at (101,200) it is 1 and the scroll
						// uses that frame's delta.
						if (Mathf.Abs(Vector2.Distance(_startPointDown, inputTouch.position)) >= _scrollThreshold)
						{
							_isScrollCamera = true;
							ScrollController.Scroll(inputTouch.deltaPosition, inputTouch.position);
						}
					}
				}
			}

			if (InputController.Touches.Count != 1) _startPointDown = Vector2.zero;
			if (InputController.Touches.Count == 0)
			{
			    if (_isScrollCamera)
			        _isScrollCamera = false;
			    
				if (IsDragObject)
					IsDragObject = false;

				if (IsSelectObject)
					IsSelectObject = false;
			}
		}

		private bool IsTouchUi(Vector2 position, List<RaycastResult> results)
		{
			if (!EventSystem.current) return false;

			_pointerData.position = position;
			EventSystem.current.RaycastAll(_pointerData, results);
			return results.Count > 0 && results.Any(res => res.gameObject.layer == Layers.UI.LayerIndex);
		}

	    public void EnableTouch(bool isEnable)
	    {
	        _eventSystem.enabled = isEnable;
	        _standaloneInputModuleCustom.enabled = isEnable;
	    }

		private PointerEventData GetPointerData(Touch touch)
		{
		    // Pointer data comes from the module on the current EventSystem's object, looked up by
		    // fingerId, not from the serialized field.
		    return EventSystem.current.gameObject.GetComponent<StandaloneInputModuleCustom>().GetLastPointerEventDataPublic(touch.fingerId);
        }

		public void EndDrag()
		{
			foreach (var inputTouch in InputController.Touches)
			{
				var pointerData = GetPointerData(inputTouch);

				var tempResults = new List<RaycastResult>();
				// Unlike Update, every movable hit under a non-UI touch gets OnPointerUp, ignoring
				// the blocking layer and tags.
				if (!IsTouchUi(inputTouch.position, tempResults))
				{
					foreach (var raycastResult in tempResults)
					{
						var objectUnderTouch = raycastResult.gameObject.GetComponentInParent<MovableObject>();
						if (objectUnderTouch)
						{
							objectUnderTouch.OnPointerUp(pointerData);
						}
					}
				}
			}
		}
	}
}
