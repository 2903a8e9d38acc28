/*
 * Adds a shader to the stored texture asset; each LoadMaterial call builds a new Material around a
 * newly decoded texture.
 */
using UnityEngine;

namespace DRARITEC.Unity
{
	public class CompactMaterial : CompactTexture
	{
		[SerializeField]
		private Shader _shader;

		public Shader Shader
		{
			get { return _shader; }
			set { _shader = value; }
		}

		public Material LoadMaterial()
		{
			return new Material(_shader) {mainTexture = LoadTexture()};
		}
	}
}
