/*
 * Serializable holder for two strings, PurchaseObj and PurchaseIdendificator, with no behavior.
 */
using System;

namespace DRARITEC.InApp
{
	[Serializable]
	public class InAppInfo
	{
		public string PurchaseObj;
		public string PurchaseIdendificator;
	}
}
