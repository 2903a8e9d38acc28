/*
 * A table of string cells loaded from a jagged array, with optional source file names; it offers
 * validation, processing, dropping its data, a validation-failure event and typed reads by row and
 * column.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.Generic.Config
{
	public interface IConfigTable
	{
		string Type { get; }
		string ReadableName { get; }
		IEnumerable<string[]> Rows { get; }
		string[] Header { get; }
		IEnumerable<string> SourceFiles { get; }
		
		event Action<IConfigTable, int, int, string> ValidationFailed;
		void LoadData(string[][] stringTable, IEnumerable<string> sourceFiles);
		void LoadData(string[][] stringTable);
		bool Validate();
		void Process();
		void DropData();
		int GetInt(int row, int column);
		float GetFloat(int row, int column);
		string GetString(int row, int column);
		bool CheckCell(int row, int column);
	}
}
