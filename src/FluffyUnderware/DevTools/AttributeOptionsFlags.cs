using System;
 
namespace FluffyUnderware.DevTools
{
	/// <summary>
	/// Flags for attribute outputs
	/// </summary>
	public enum AttributeOptionsFlags
	{
		/// <summary>
		/// No Options
		/// </summary>
		None = 0,

		/// <summary>
		/// Compact display (no description) 
		/// </summary>
		Compact = 1,

		/// <summary>
		/// Paste from clipboard allowed;
		/// </summary>
		Clipboard = 128,

		/// <summary>
		/// Button to set the value to 0 
		/// </summary>
		Zero = 256,

		/// <summary>
		/// Button to set the value to 1
		/// </summary>
		One = 512,

		/// <summary>
		/// Button to negate the value (only valid for numeric types)
		/// </summary>
		Negate = 1024,

		/// <summary>
		/// All options enabled
		/// </summary>
		Full = Clipboard  | Zero | One | Negate,

		/// <summary>
		/// All options enabled in the compact view
		/// </summary>
		FullCompact = Compact | Clipboard  | Zero | One | Negate
	}
}
