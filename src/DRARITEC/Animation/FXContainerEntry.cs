/*
 * Pairs a name with the PrefabFX that FXContainer plays for it.
 */
using System;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Animation
{
	[Serializable]
	public class FXContainerEntry
	{
		[SerializeField]
		public PrefabFX   PrefabFX;
		[SerializeField]
		public string     EntryName;
	}
}
