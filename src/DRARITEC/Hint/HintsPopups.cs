/*
 * Drives the hint popup around a Hint. Start shows the new-hint button and asks HintManager to
 * load hints, except in the LOC_ARKIT scene. ShowPupop subscribes to the hint's HideHint event and
 * sets both icons. It then shrinks the button, re-allows NewHint and slides the character icon in
 * with a sound. HidePopup undoes this by sliding the icon back and regrowing the button.
 * FocusObject moves the scroll camera through the comma-separated focus names for the current
 * scene, one name per call.
 */
using System;
using DG.Tweening;
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DRARITEC.Hint
{
	/// <summary>
	/// Popup for random hints: slides the character icon in and out, and hides the new-hint button
	/// while a hint shows and shows it otherwise.
	/// </summary>
	public class HintsPopups : SceneObject
	{
		[Dependency]
		public SceneController SceneController { get; set; }

		[SerializeField]
		private Image _iconeCharImage;

		[SerializeField]
		private Image _iconHintImage;

		[SerializeField]
		private float _startPosCharX;

		[SerializeField]
		private float _endPosCharX;

		[SerializeField]
		private RectTransform _changeHint;

		[SerializeField]
		private float _deltaChangeState;

		[SerializeField]
		private HintManager _hintManager;

		/// <summary>
		/// Found lazily in the scene on first use and cached.
		/// </summary>
		private QuabeVia.Controller.Camera.BaseScrollController _scrollController;
		public QuabeVia.Controller.Camera.BaseScrollController ScrollController
		{
			get
			{
				if (!_scrollController)
				{
					_scrollController = FindObjectOfType<QuabeVia.Controller.Camera.BaseScrollController>();
				}
				return _scrollController;
			}
		}

		private Hint _hint;

		private bool _isHidePopup;
		private bool _canNewHint = true;

		private void Start()
		{
			if(SceneController.CurrentScene == Bears3.Scenes.LOC_ARKIT.ToString())
			{
				return;
			}
			// Passing false scales the button to 1, so it is visible from the start.
			ChangeVisibleNewHint(false);

			_hintManager.LoadHints();
		}

		/// <summary>
		/// Scales the button to 0 or 1 over _deltaChangeState seconds and returns the tween so
		/// callers can chain OnComplete.
		/// </summary>
		private Tweener ChangeVisibleNewHint(bool hide)
		{

			return _changeHint.DOScale(hide ? 0 : 1, _deltaChangeState);
		}

		public void NewHint()
		{
			if(!_canNewHint)
			{
				return;
			}
			// Repeated taps are ignored until the next ShowPupop finishes its button tween, which
			// sets _canNewHint back to true.
			_canNewHint = false;
			_hintManager.LastShowHint = float.MaxValue;
		}

		public void ShowPupop(Hint hint)
		{
			// Each new hint starts its focus cycle at the first name.
			_focusIndex = 0;
			_isHidePopup = false;
			_hint = hint;
			// HidePopup removes this handler, so a hint is subscribed at most once per show.
			_hint.HideHint += HidePopup;

			_iconeCharImage.overrideSprite = _hint.Owner.SpriteHintChar;

			_iconHintImage.overrideSprite = _hint.Icon.overrideSprite;

			// _isHidePopup was just set false, so this hides the new-hint button while the hint shows.
			ChangeVisibleNewHint(!_isHidePopup)
				.OnComplete(() =>
				{
					_canNewHint = true;
					_iconeCharImage.GetComponent<RectTransform>()
						.DOAnchorPosX(_endPosCharX, _deltaChangeState).OnComplete(() =>
						{
							SoundExtensions.Play(Sound.hint_appear_01);
						});
				});
		}

		private void HidePopup()
		{
			_isHidePopup = true;
			_hint.HideHint -= HidePopup;

			_iconeCharImage.GetComponent<RectTransform>()
				.DOAnchorPosX(_startPosCharX, _deltaChangeState).OnComplete(() => ChangeVisibleNewHint(!_isHidePopup));

		}

		private int _focusIndex;

		public void FocusObject()
		{
			if (_hint.Data.FocusObject.Count == 0 ||
				string.IsNullOrEmpty(_hint.Data.FocusObject[SceneController.CurrentScene]))
				return;
			Transform focusObject = null;
			var names = _hint.Data.FocusObject[SceneController.CurrentScene].Split(',');
			string focusName = names[_focusIndex];
			// "CHA_" targets the hint's owner character; once it has been dropped to the panel,
			// the early return leaves _focusIndex unchanged.
			if (focusName == "CHA_")
			{
				if (!_hint.Data.Owner.WasDroppedToPanel)
				{
					focusObject = _hint.Data.Owner.transform;
				}
				else
				{
					return;
				}
			}
			else
			{
				// Tracked movable objects are searched first; a scene-wide GameObject.Find is the
				// fallback.
				var obj = HintManager.MovableObjects.Find(mo => mo.name.Equals(focusName));
				if (obj)
				{
					focusObject = obj.transform;
				}
				if (!focusObject)
				{
					var go = GameObject.Find(focusName);
					if (go)
					{
						focusObject = go.transform;
					}
				}
			}
			// The index advances even when no object was found; with names "A,B,C" and index 2 the
			// next call uses index 0.
			_focusIndex = (_focusIndex + 1) % names.Length;
			if (focusObject)
			{
				ScrollController.FollowGameObject(focusObject.position);
			}
		}

		private void NullHint()
		{
			_hint = null;
		}
	}
}
