using DRARITEC.Manipulation.ObjectDetector;
using UnityEngine;

namespace DRARITEC.Manipulation.Interfaces
{
	/// <summary>
	/// The liquid is passed as a plain string, so its spelling must match the one the caller uses.
	/// </summary>
	public interface IReactWithWater
	{
		/// <summary>
		/// Ons the react with water.
		/// </summary>
		/// <param name="liquid">Liquid - "water", or "milk" or "juice".</param>
		/// <returns>true if liquid is seemed to </returns>
		bool OnReactWithWater(string liquid);
	}
}
