using System;

namespace UnityDI
{
	/// <summary>
	/// Marks a property that the container sets when it builds the object up.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class Dependency : Attribute
	{
	}
}
