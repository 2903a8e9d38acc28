/*
 * Single Initialize call for objects that need a setup step.
 */
using UnityEngine;

namespace UnityDI
{
	public interface IInitializable
	{
		void Initialize();
	}
}
