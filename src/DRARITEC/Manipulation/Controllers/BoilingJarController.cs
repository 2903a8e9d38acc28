/*
 * Heating shows the boiling effect only when the jar's liquid container holds some state, and
 * plays the animation either way; cooling hides the effect and stops the animation.
 */
using DRARITEC.Animation;
using DRARITEC.Manipulation.Interfaces;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	public class BoilingJarController : JarController, IHeatable
	{
		[SerializeField]
		private GameObject _boilingEffect;
		[SerializeField]
		private SingleActionAnimationController _ctrl;

		public void OnHeatUp()
		{
			_boilingEffect.SetActive(_liquidContainer.IsAnyState);
			_ctrl.Play();
		}

		public void OnHeatDown()
		{
			_boilingEffect.SetActive(false);
			_ctrl.Stop();
		}
	}
}
