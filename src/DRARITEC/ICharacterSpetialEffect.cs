/*
 * Applies a character effect to the GameObject passed in.
 */
using UnityEngine;

namespace DRARITEC
{
	public interface ICharacterSpetialEffect
	{
		void ApplyEffect(GameObject gameObject);
	}
}
