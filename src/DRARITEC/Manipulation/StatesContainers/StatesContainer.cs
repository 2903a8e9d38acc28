using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.State;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.StatesContainers
{
	/// <summary>
	/// Holds one named state of an item (raw or cooked, a colour, dirty, the liquid inside...)
	/// and shows it by switching on that state's views. An empty state means the container holds
	/// nothing; the default state is the one it starts with. The state is saved with the item.
	/// </summary>
	public class StatesContainer : SceneObject, IStateSerializable
	{
		[Serializable]
		public class StateView
		{
			public string State;
			public GameObject[] Views;
		}

		[SerializeField]
		private string _containerGroup;
		[SerializeField, EnumFlag("Container Type")]
		private StatesContainerType _containerType;
		[SerializeField]
		private string _defaultState;
		[SerializeField]
		private List<StateView> _states = new List<StateView>();
		[SerializeField]
		private UniqueId _uniqueId;

		private bool _isSet;

		/// <summary>
		/// Raised after every change of the current state, restores included.
		/// </summary>
		public event Action StateChanged;

		public string ContainerGroup
		{
			get { return _containerGroup; }
		}

		public StatesContainerType ContainerType
		{
			get { return _containerType; }
		}

		public string CurrentState { get; private set; }

		/// <summary>
		/// The state before the last change; null until the state first changes.
		/// </summary>
		public string PreviousState { get; private set; }

		/// <summary>
		/// True when the container holds some state, the default one included.
		/// </summary>
		public bool IsAnyState
		{
			get { return !string.IsNullOrEmpty(CurrentState); }
		}

		public bool IsEmptyOrDefault
		{
			get { return !IsAnyState || CurrentState == _defaultState; }
		}

		public override void Awake()
		{
			base.Awake();
			// A state restored before Awake is kept.
			if (!_isSet)
			{
				SetState(_defaultState);
			}
		}

		protected void Start()
		{
			// The vessels hear the starting state, the default or a restored one, as they hear a
			// change.
			RaiseStateChanged();
		}

		public bool IsPossibleState(string state)
		{
			return state == _defaultState || _states.Any(view => view.State == state);
		}

		/// <summary>
		/// True when the current state is the condition or one of a comma list, e.g. "Raw,Wet".
		/// An empty condition matches an empty container.
		/// </summary>
		public bool CheckCondition(string condition)
		{
			var current = CurrentState ?? string.Empty;
			return (condition ?? string.Empty).Split(',').Any(state => state.Trim() == current);
		}

		public void ChangeState(string state)
		{
			PreviousState = CurrentState;
			SetState(state);
			RaiseStateChanged();
		}

		/// <summary>
		/// Empties the container.
		/// </summary>
		public void ClearState()
		{
			ChangeState(string.Empty);
		}

		/// <summary>
		/// Takes the state of the other item's container of the same group, if it has one this
		/// container can hold; the other item keeps its state.
		/// </summary>
		public void CopyState(MovableObject mo)
		{
			var source = FindSource(mo, true);
			if (source != null)
			{
				ChangeState(source.CurrentState);
			}
		}

		/// <summary>
		/// Moves the state of the other item's container of the same group here and empties that
		/// container. With onlyPossible a state this container cannot hold is left where it is.
		/// </summary>
		public void MoveState(MovableObject mo, bool onlyPossible)
		{
			var source = FindSource(mo, onlyPossible);
			if (source != null)
			{
				ChangeState(source.CurrentState);
				source.ClearState();
			}
		}

		private StatesContainer FindSource(MovableObject mo, bool onlyPossible)
		{
			return mo.GetComponentsInChildren<StatesContainer>().FirstOrDefault(container =>
				container != this &&
				container.ContainerGroup == ContainerGroup &&
				container.IsAnyState &&
				(!onlyPossible || IsPossibleState(container.CurrentState)));
		}

		private void SetState(string state)
		{
			_isSet = true;
			CurrentState = state;
			foreach (var view in _states)
			{
				if (view.Views == null)
				{
					continue;
				}
				foreach (var viewObject in view.Views)
				{
					if (viewObject != null)
					{
						viewObject.SetActive(view.State == state);
					}
				}
			}
		}

		private void RaiseStateChanged()
		{
			if (StateChanged != null)
			{
				StateChanged();
			}
		}

		#region IStateSerializable implementation

		public UniqueId UniqueId
		{
			get { return _uniqueId; }
			set { _uniqueId = value; }
		}

		public ObjectState State
		{
			get
			{
				var state = new ObjectState();
				state.Add("State", CurrentState ?? string.Empty);
				return state;
			}
			set
			{
				if (value.ContainsKey("State"))
				{
					SetState(Convert.ToString(value["State"]));
					RaiseStateChanged();
				}
			}
		}

		#endregion
	}
}
