/*
 * Shows one persistent hint pinned to a target object. ShowHint creates the hint prefab once under
 * GameplayInterface, applies the icon for the given index and shows it. Update then moves it each
 * frame to the target's screen position plus _offsetHintPos. HideHint destroys the hint, stores
 * index -1 and disables the component. The index round-trips through State, so Start can show the
 * same hint again when _isEnableShowHint is set.
 */
using DRARITEC.State;
using DRARITEC.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Hint
{
	public class StaticHint : SceneObject, IStateSerializable
	{
		[SerializeField]
		private Hint _hintPrefab;
		[SerializeField]
		private GameObject _targetGO;
		[SerializeField]
		private Vector2 _offsetHintPos;
		[SerializeField]
		private bool _isEnableShowHint;
		[SerializeField]
		[Header("По количеству иконок будет определяться индексы подсказок (начинается с 0)")]
		private List<Sprite> _iconHints;

		private Hint _currentHint;
		private int _currentIndexHint;
		private GameplayInterface _gameplayInterface;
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

		[SerializeField]
		private UniqueId _uniqueId;

		public ObjectState State
		{
			get
			{
				var state = new ObjectState();
				state.Add("IndexHint", _currentIndexHint);
				return state;
			}
			set
			{
				// The index is read back through ToString and parsed; -1 means hidden, and Start
				// skips it.
				_currentIndexHint = int.Parse(value["IndexHint"].ToString());
			}
		}

		public UniqueId UniqueId
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

		private void Start()
		{
			if (_isEnableShowHint && _currentIndexHint >= 0)
			{
				ShowHint(_currentIndexHint);
			}
		}

		public void ShowHint(int index)
		{
			if (!_currentHint)
			{
				// Created only when no hint instance exists; later calls reuse it.
				_currentHint = Instantiate(_hintPrefab);
				_currentHint.transform.SetParent(GameplayInterface.transform);
			}

			_currentIndexHint = index;
			// Re-enables Update, which HideHint turns off.
			enabled = true;

			// An index past the icon list leaves the hint's previous id and icon in place.
			if (index < _iconHints.Count)
			{
				_currentHint.SetId("static", _iconHints[index]);
			}
			_currentHint.ShowStaticHint();
		}

		public void Update()
		{
			if (_currentHint)
			{
				// WorldToScreenPoint gives pixel coordinates, so the offset is in screen pixels.
				_currentHint.transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, _targetGO.transform.position) + _offsetHintPos;
			}
		}

		public void HideHint()
		{
			_currentIndexHint = -1;
			if (_currentHint)
			{
				_currentHint.Hide();
				Destroy(_currentHint.gameObject);
			}
			enabled = false;
		}
	}
}
