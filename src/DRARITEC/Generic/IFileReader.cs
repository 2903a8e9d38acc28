/*
 * Opens a file by name as a TextReader, with a separate try-style open method.
 */
using System.IO;
using UnityEngine;

namespace DRARITEC.Generic
{
	public interface IFileReader
	{
		TextReader OpenFile(string filename);
		TextReader TryOpenFile(string filename);
	}
}
