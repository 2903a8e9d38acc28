using System.IO;
using DRARITEC.Generic;
using UnityEngine;

namespace DRARITEC.Unity
{
	/// <summary>
	/// Reads text files from the game's resources, by path without extension
	/// (e.g. "Config/MainConfig").
	/// </summary>
	public class ResourceReader : IFileReader
	{
		public TextReader OpenFile(string filename)
		{
			var reader = TryOpenFile(filename);
			if (reader == null)
			{
				throw new FileNotFoundException("No resource file " + filename, filename);
			}
			return reader;
		}

		/// <summary>
		/// Null when there is no such file.
		/// </summary>
		public TextReader TryOpenFile(string filename)
		{
			var textAsset = Resources.Load<TextAsset>(filename);
			return textAsset == null ? null : new StringReader(textAsset.text);
		}
	}
}
