using UnityEngine;

namespace DRARITEC
{
	/// <summary>
	/// Marks a [Flags] enum field to be edited as a set of flags under the given label.
	/// </summary>
	public class EnumFlagAttribute : PropertyAttribute
	{
		public readonly string Label;

		public EnumFlagAttribute(string label)
		{
			Label = label;
		}
	}
}
