/*
 * Callback for an object after its dependencies are injected.
 */
using UnityEngine;
using UnityDI;

namespace UnityDI
{
	public interface IDependent
	{
		void OnInjected();
	}
}
