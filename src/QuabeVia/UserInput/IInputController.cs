/*
 * Exposes a list of Unity Touch structs as input.
 */
using System.Collections.Generic;

using UnityEngine;

namespace QuabeVia.UserInput 
{
	public interface IInputController
	{   
		List<Touch> Touches { get; }
	}
}
