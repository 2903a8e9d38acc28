/*
 * Gets config tables by type or by name, loads them all or one from a stream, and validates with
 * an error callback.
 */
using System;
using System.IO;
using UnityEngine;

namespace DRARITEC.Generic.Config
{
	public interface IConfig
	{
		T GetTable<T>() where T : class, IConfigTable;
		T GetTable<T>(string name) where T : class, INamedConfigTable;
		void LoadAll();
		bool ValidateAll(Action<string> errorHandler);
		T LoadTable<T>(StreamReader reader) where T : class, IConfigTable, new();
	}
}
