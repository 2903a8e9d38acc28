/*
 * Serializable pair of float bounds that Unity can save and show as one field.
 */
using System;
using UnityEngine;

namespace DRARITEC.Bears3.Location
{
	[Serializable]
	public struct MinMaxParams
	{
		public float Min;
		public float Max;
	}
}
