
/*
 * Internal generator that builds a MovableObject from an item string and reports whether it
 * IsFree.
 */
using DRARITEC.Manipulation.Controllers;

using UnityEngine;

namespace DRARITEC.Manipulation.Generators
{
	internal interface IItemGenerator
	{
		MovableObject Generate(string item);
		bool IsFree { get; }
	}
}
