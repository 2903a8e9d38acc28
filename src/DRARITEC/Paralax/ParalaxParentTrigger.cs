/*
 * Raises OnDisableElement whenever this component is disabled, including when its object becomes
 * inactive.
 */
using System;
using UnityEngine;

namespace DRARITEC.Paralax
{
	public class ParalaxParentTrigger : MonoBehaviour {

		public event Action OnDisableElement;

		private void OnDisable()
		{
			OnDisableElement?.Invoke();
		}
	}
}
