using DRARITEC.Manipulation.Interfaces;
using UnityEngine;

/// <summary>
/// This is a switch toggle for something that activate and inactivate a characters or animations.
/// </summary>
public class Tumbler : MonoBehaviour, IActivatable {
	/// <summary>
	/// Stores toggle condition. If true, items are active, false otherwyse.
	/// </summary>
	private bool _active;

	/// <summary>
	/// Play animations with target animator and local trigger's name.
	/// </summary>
	[SerializeField]
	private AnimationTrigger[] animators_triggers;
	/// <summary>
	/// An array of IActivatable items.
	/// </summary>
	[SerializeField]
	private GameObject[] activatable_items;

	/// <summary>
	/// Toogle using the IsActive method.
	/// </summary>
	public void Toggle() {
		Activate(!IsActive());
	}

	/// <summary>
	/// The method returns the current state.
	/// </summary>
	public bool IsActive() {
		return _active;
	}

	/// <summary>
	/// Activates animations and items with same activation parameters.
	/// </summary>
	public void Activate(bool active) {
		// Every trigger fires on each call, whether it activates or deactivates, so the animations
		// just flip each time.
		_active = active;
		foreach (var item in animators_triggers) {
			item.Trigger();
		}

		foreach (var item in activatable_items) {
			// Items without an IActivatable component are skipped without an error.
			var activatable = item.GetComponent<IActivatable>();
			if (activatable != null) {
				activatable.Activate(active);
			}
		}
	}

	/// <summary>
	/// Set all items inactive.
	/// </summary>
	public void Deactivate() {
		Activate(false);
	}

	/// <summary>
	/// Set all items active.
	/// </summary>
	public void Activate() {
		Activate(true);
	}

	/// <summary>
	/// Animator and trigger name pair stored in the triggers array.
	/// </summary>
	[System.Serializable]
	private class AnimationTrigger {
		/// <summary>
		/// Target animator for flip.
		/// </summary>
		[SerializeField]
		private Animator _animator;
		/// <summary>
		/// Name of the trigger.
		/// <para> Trigger needs an animation with settings. Trigger names must be the same as _trigger_name. </para>
		/// </summary>
		[SerializeField]
		private string _trigger_name;

		/// <summary>
		/// This method plays an animation with target animator and trigger name.
		/// </summary>
		public void Trigger() {
			// The trigger name must exist on the target animator's controller.
			_animator.SetTrigger(_trigger_name);
		}
	}
}
