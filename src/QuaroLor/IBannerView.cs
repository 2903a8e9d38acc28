/*
 * Banner that shows a texture, hides, and reports banner and close clicks.
 */
using System;
using UnityEngine;

namespace QuaroLor
{
	public interface IBannerView
	{
		void Show(Texture2D texture);
		void Hide();
		event Action BannerClicked;
		event Action CloseClicked;
	}
}
