/*
 * Per-scene state save and load, set up with all scene names; raises Saving, resets, and reports
 * clear state.
 */
using System;
using System.Collections.Generic;

namespace DRARITEC.State
{
	public interface IStateSerializer
	{
		event Action Saving;
		void Init(List<string> allScenes);
		void Save(string currentScene);
		void Load(string currentScene);
		void Reset();
		bool IsClear { get; }
		bool IsSceneClear(string sceneName);
	}
}
